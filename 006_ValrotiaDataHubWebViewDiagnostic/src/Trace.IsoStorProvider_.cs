/*
 * Exposes the auto-purge switch that the flush path reads, and a snapshot of the in-memory trace
 * list.
 */
using System.Collections.Generic;

namespace Valrotia.DataHubWebView.Diagnostics
{
    public static partial class Trace
    {
        public static bool AutoPurgeLogFiles
        {
            get
            {
                return autoPurgeLogFiles;
            }
            set
            {
                autoPurgeLogFiles = value;
            }
        }


        public static IList<TraceMessageEventArgs> GetTraceLog()
        {
            if (traceLogList != null)
            {
                // The caller gets a separate list, so later adds and archive swaps do not change
                // what it holds.
                return new List<TraceMessageEventArgs>(traceLogList);
            }

            return null;
        }
    }
}
