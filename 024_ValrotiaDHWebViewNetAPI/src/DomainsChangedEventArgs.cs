using System;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// Contains information for the DomainChanged event
    /// </summary>
    public class DomainsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The Domain that changed
        /// </summary>
        public string Domain { get; private set; }

        /// <summary>
        /// The nature of the change
        /// </summary>
        public DomainChangeAction Action { get; private set; }

        /// <summary>
        /// Both values are fixed at construction and cannot be changed afterwards.
        /// </summary>
        public DomainsChangedEventArgs(string domain, DomainChangeAction action)
        {
            Domain = domain;
            // Action tells handlers what kind of change happened to the domain.
            Action = action;
        }
    }
}
