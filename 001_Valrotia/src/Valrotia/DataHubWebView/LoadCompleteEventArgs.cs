using System;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Raised by a DynamicElement when its control has been loaded; Data is the loaded control.
    /// </summary>
    public class LoadCompleteEventArgs : EventArgs
    {
        public object Data { get; private set; }

        public LoadCompleteEventArgs(object data)
        {
            Data = data;
        }
    }
}
