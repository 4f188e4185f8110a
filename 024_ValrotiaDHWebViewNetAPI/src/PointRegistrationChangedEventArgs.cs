using System;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// Contains information for the PointRegistrationChanged event
    /// </summary>
    public class PointRegistrationChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The point that was registered or unregistered
        /// </summary>
        public DataHubPoint Point { get; private set; }
        
        /// <summary>
        /// Whether the point was registered or unregistered
        /// </summary>
        public bool IsRegistered {get; private set;}

        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="point">The point that was registered or unregistered</param>
        /// <param name="isRegistered">Whether the point was registered or unregistered</param>
        public PointRegistrationChangedEventArgs(DataHubPoint point, bool isRegistered)
        {
            Point = point;
            IsRegistered = isRegistered;
        }
    }
}
