// Stand-in for the native bridge's making of a plugin thread's point objects: the points that the
// hub hands a thread (registered points, children) are the thread's own objects from its point
// cache (ThreadClass.LookupOrCreatePoint), the same objects that its point changes reach.
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        /// <summary>
        /// The thread's own object for a point that the hub hands to it, holding the hub's value,
        /// quality and time, as the native bridge made it through the thread's point cache.
        /// </summary>
        public DataPoint OwnPoint(HostThread thread, DataPoint point)
        {
            if (point == null) {
                return null;
            }
            DataPoint own = thread.Thread.LookupOrCreatePoint(point.Name);
            if (own == null) {
                return point;
            }
            own.copy(point);
            return own;
        }
    }
}
