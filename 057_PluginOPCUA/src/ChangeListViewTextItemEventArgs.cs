using System;
using System.Diagnostics;

namespace Plugin_OPCUA
{
    /// <summary>
    /// Settings that describe what port for which protocol was changed.
    /// </summary>
    [DebuggerDisplay("Name = {Name}, OldPort = {OldPort}, NewPort = {NewPort}")]
    public class ChangeListViewTextItemEventArgs : EventArgs
    {
        /// <summary>
        /// Creates new settings.
        /// </summary>
        /// <param name="name">The name of item.</param>
        /// <param name="oldPort">The old port.</param>
        /// <param name="newPort">The new port.</param>
        public ChangeListViewTextItemEventArgs(string name, string oldPort, string newPort)
        {
            // The private setters keep name and ports fixed after construction, so every handler
            // sees the same values; null or empty strings are stored unchanged.
            Name = name;
            OldPort = oldPort;
            NewPort = newPort;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the old port.
        /// </summary>
        /// <value>The old port.</value>
        public string OldPort { get; private set; }

        /// <summary>
        /// Gets the new port.
        /// </summary>
        /// <value>The new port.</value>
        public string NewPort { get; private set; }
    }
}
