using System.ComponentModel;

namespace RemoteConfig
{
    /// <summary>
    /// A selection change that its handler may cancel (the OPC UA node tree's Selecting handler).
    /// </summary>
    public class SelectionChangedCancelEventArgs : CancelEventArgs
    {
    }
}
