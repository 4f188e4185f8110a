using System;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Raised when a DataPoint finds the hub point for its name; OldName is the name it had before.
    /// </summary>
    public class DataPointConnectedArgs : EventArgs
    {
        public DataHubPoint Point { get; private set; }
        public string OldName { get; private set; }

        public DataPointConnectedArgs(DataHubPoint point, string oldName)
        {
            Point = point;
            OldName = oldName;
        }
    }
}
