using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// Variant of PointCache that requires explicit point addition
    /// </summary>
    public class ExplicitPointCache<T> : PointCache<T>
        where T:DataPoint, new()
    {
        public ExplicitPointCache()
        {
            // This class has its points added in code
            this.IsExplicitAdd = true;
        }

        /// <summary>
        /// Looks up and removes the entry by Name, not by reference. The cached instance is
        /// returned, or null if no point had that name.
        /// </summary>
        public T Remove(T point)
        {
            T result = Lookup(point.Name);
            if (result != null)
            {
                m_Hash.Remove(point.Name);
            }
            return result;
        }
    }
}
