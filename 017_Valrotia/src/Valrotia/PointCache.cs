using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// Keyed store of data points, one per PointName. Add and LookupOrCreate lock on the cache
    /// instance.
    /// </summary>
    public class PointCache<T> : IEnumerable<T>
        where T : DataPoint, new()
    {
        private Dictionary<string, T> points;

        public PointCache()
        {
            points = new Dictionary<string, T>();
        }

        /// <summary>
        /// Enumerates the live dictionary values. Adding a new name during enumeration makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return points.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return points.Values.GetEnumerator();
        }

        /// <summary>
        /// Takes no lock. It returns null for an unknown name, and a null name throws
        /// ArgumentNullException.
        /// </summary>
        public T Lookup(string name)
        {
            if (points.ContainsKey(name)) {
                return points[name];
            }

            return null;
        }

        /// <summary>
        /// The lookup and the insert run under one lock, so concurrent callers with the same name
        /// get the same instance.
        /// </summary>
        public T LookupOrCreate(string name)
        {
            lock (this)
            {
                if (points.ContainsKey(name)) {
                    return points[name];
                }

                T dp = new T();
                dp.PointName = name;
                Add(dp);

                return dp;
            }
        }

        /// <summary>
        /// As LookupOrCreate(name); a given referencePoints map also records the point under its
        /// name.
        /// </summary>
        public T LookupOrCreate(string name, Dictionary<string, DataPoint> referencePoints)
        {
            T dp = LookupOrCreate(name);
            if (referencePoints != null) {
                referencePoints[name] = dp;
            }
            return dp;
        }

        public Dictionary<string, T>.ValueCollection GetPoints()
        {
            return points.Values;
        }

        /// <summary>
        /// A point with a PointName already present replaces the stored one. The point passed in is
        /// returned.
        /// </summary>
        public T Add(T point)
        {
            lock (this)
            {
                if(points.ContainsKey(point.PointName)){
                    points[point.PointName] = point;
                }
                else {
                    points.Add(point.PointName, point);
                }
                return point;
            }
        }
    }
}
