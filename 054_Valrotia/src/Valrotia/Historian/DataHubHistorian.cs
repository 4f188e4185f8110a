/*
 * A historian that neither reads nor writes: its static flags report false, Write reports false
 * without storing anything, and Query returns an empty HistoryBuffer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valrotia.Historian
{
    public class DataHubHistorian : Historian, IHistorian
    {
        public static bool CanRead => false;

        public static bool CanWrite => false;

        public DataHubHistorian() : base()
        {

        }

        public override void Initialize(HistorianThread owner, HistorianSettings settings)
        {
            // Only the base class setup runs; no connection is made.
            base.Initialize(owner, settings);
        }

        /// <summary>
        /// Neither a read nor a write target: nothing is created, written or found.
        /// </summary>
        public Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
        {
            return Task.FromResult(false);
        }

        public Task<bool> Write(IEnumerable<PointVQT> points)
        {
            return Task.FromResult(false);
        }

        public HistoryBuffer Query(string[] args)
        {
            return new HistoryBuffer();
        }

        public virtual IHistorianConnection Copy()
        {
            // Builds a HistorianConnection and fills it through CopyFrom, passing this object
            // viewed as an IHistorianConnection.
            var retVal = new HistorianConnection();

            retVal.CopyFrom(this as IHistorianConnection);

            return retVal;
        }
    }
}
