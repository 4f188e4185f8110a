using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// Keyed store of data points, one per PointName. Lookup, Add and LookupOrCreate lock on the
    /// cache instance.
    /// </summary>
    public class PointCache<T> : IEnumerable<T>
        where T : DataPoint, new()
    {
        protected Dictionary<string, T> m_Hash;

        /// <summary>
        /// An explicit cache holds only the points added to it: LookupOrCreate makes a new point
        /// without keeping it.
        /// </summary>
        protected bool IsExplicitAdd { get; set; }

        public PointCache()
        {
            m_Hash = new Dictionary<string, T>();
        }

        /// <summary>
        /// Enumerates the live dictionary values. Adding a new name during enumeration makes the
        /// enumerator throw.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return m_Hash.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_Hash.Values.GetEnumerator();
        }

        /// <summary>
        /// It returns null for an unknown name, and a null name throws ArgumentNullException.
        /// </summary>
        public T Lookup(string name)
        {
            lock (this)
            {
                if (m_Hash.ContainsKey(name)) {
                    return m_Hash[name];
                }

                return null;
            }
        }

        /// <summary>
        /// The lookup and the insert run under one lock, so concurrent callers with the same name
        /// get the same instance.
        /// </summary>
        public T LookupOrCreate(string name)
        {
            lock (this)
            {
                if (m_Hash.ContainsKey(name)) {
                    return m_Hash[name];
                }
                T dp = new T();
                dp.PointName = name;
                if (!IsExplicitAdd) {
                    Add(dp);
                }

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
            return m_Hash.Values;
        }

        /// <summary>
        /// A point with a PointName already present replaces the stored one. The point passed in is
        /// returned.
        /// </summary>
        public T Add(T point)
        {
            lock (this)
            {
                if(m_Hash.ContainsKey(point.PointName)){
                    m_Hash[point.PointName] = point;
                }
                else {
                    m_Hash.Add(point.PointName, point);
                }
                return point;
            }
        }
    }
}
