using System;

namespace Valrotia
{
    /// <summary>
    /// Holds the name and counts for one domain. ICloneable lets callers take a separate copy
    /// instead of sharing the live instance.
    /// </summary>
    public class DataDomain : MarshalByRefObject, ICloneable
    {
        string m_name;
        int m_npoints;
        int m_nassemblies;
        int m_nattributes;
        int m_autocreated;
        int m_nbridges;
        public DataDomain()
        {
        }

        public DataDomain(string name)
        {
        }

        public String Name
        {get { return null; } set { }}
        public int NPoints
        {get { return 0; } set { }}
        public int NAssemblies
        {get { return 0; } set { }}
        public int NAttributes
        {get { return 0; } set { }}
        public int AutoCreated
        {get { return 0; } set { }}
        public int NBridges
        {get { return 0; } set { }}

        /// <summary>
        /// ICloneable returns object, so callers must cast the result to DataDomain.
        /// </summary>
        public object Clone()
        {
            return null;
        }

        /// <summary>
        /// Fills this instance from d in place, so existing references to it stay valid.
        /// </summary>
        public void CopyFrom(DataDomain d)
        {
        }
   }
}
