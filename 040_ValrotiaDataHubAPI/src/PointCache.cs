/*
 * Keeps at most one point per name in a dictionary. LookupOrCreate and Add either store a new
 * point or merge into the one already held, so references that callers already have stay valid.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    #region Point Cache

    /// <summary>
    /// Container mapping domain.name to Value & Properties
    /// </summary>
    public class PointCache<T> : IEnumerable<T> where T : DataPoint, new()
    {
        private Dictionary<string, T> m_Hash;
        /// <summary>
        /// Constructs a data point cache in dictionary with no entries.
        /// </summary>
        public PointCache()
        {
            m_Hash = new Dictionary<string, T>();
        }

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            // Enumerates the stored points, not their names.
            return (IEnumerator<T>)m_Hash.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Hash.Values.GetEnumerator();
        }

        #endregion

        public void Clear()
        {
            m_Hash.Clear();
        }
        public T Lookup(string name)
        {
            T dp = default(T);
            // A missing name yields default(T), which is null for a class type.
            m_Hash.TryGetValue(name, out dp);
            return dp;
        }
        public T LookupOrCreate(string name)
        {
            T dp;
            if (!m_Hash.TryGetValue(name, out dp))
            {
                dp = new T();
                // A fresh point gets its name through Init before it is stored.
                dp.Init(name);
                return Add(dp);
            }
            return dp;
        }
        public Dictionary<string, T>.ValueCollection GetPoints()
        {
            return m_Hash.Values;
        }
        public T Add(T point)
        {
            T current;
            // Returns the instance actually kept: the argument when the name is new, otherwise the
            // existing point after copy has taken the argument's data.
            if ((current = Lookup(point.Name)) == null)
                m_Hash.Add(point.Name, current = point);
            else
                current.copy(point);
            return current;
        }
    }
    #endregion
}
