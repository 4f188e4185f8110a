/*
 * Carries a service's name, address, availability and a reason to event handlers in public mutable
 * fields.
 */
using System;

namespace Valrotia.DataHub
{
    public class ServiceAvailabilityEventArgs : EventArgs
    {
        public string ServiceName;
        public bool IsAvailable;
        public string ServiceUri;
        public string Reason;

        /// <summary>
        /// Every shorter constructor chains to the four-argument one, filling gaps with null and
        /// false. None of them sets ServiceUri, which only the full constructor accepts.
        /// </summary>
        public ServiceAvailabilityEventArgs() : this(null, null, false, null) { }
        public ServiceAvailabilityEventArgs(string serviceName) : this(serviceName, null, false, null) { }
        public ServiceAvailabilityEventArgs(string serviceName, bool isAvailable) : this(serviceName, null, isAvailable, null) { }
        public ServiceAvailabilityEventArgs(string serviceName, bool isAvailable, string reason) : this(serviceName, null, isAvailable, reason) { }
        public ServiceAvailabilityEventArgs(string serviceName, string serviceUri, bool isAvailable, string reason)
        {
            this.ServiceName = serviceName;
            this.ServiceUri = serviceUri;
            this.IsAvailable = isAvailable;
            this.Reason = reason;
        }
    }
}
