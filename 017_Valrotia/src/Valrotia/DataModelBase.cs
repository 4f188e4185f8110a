using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    public partial class DataModelBase
    {
        // model is similar to previous concept of a hierarchy - it is a library/database of 
        // point specifications obtained from an Omnibus server or from an XML file
        Dictionary<string, DataDomain> m_domains;

        public event OnPointCreatedDelegate OnPointCreated
        {
            add { }
            remove { }
        }
        public event OnPointChangeDelegate OnPointChanged
        {
            add { }
            remove { }
        }
        public event OnDomainAddedDelegate OnDomainAdded
        {
            add { }
            remove { }
        }
        /// <summary>
        /// These backing delegates sit behind the public events, which use explicit add and remove
        /// accessors.
        /// </summary>
        DataModelBase.OnPointCreatedDelegate m_onPointCreated;
        DataModelBase.OnPointHierarchyChangedDelegate m_onPointHierarchyChanged;
        DataModelBase.OnPointChangeDelegate m_onPointChanged;
        DataModelBase.OnDomainAddedDelegate m_onDomainAdded;

        public event OnPointHierarchyChangedDelegate OnPointHierarchyChanged
        {
            add { }
            remove { }
        }
        protected DataModelBase()
        {
        }

        /// <summary>
        /// Takes the whole array of domains in one call.
        /// </summary>
        public void UpdateDomains(DataDomain[] domains)
        {
        }

        /// <summary>
        /// Looks a domain up by name in m_domains.
        /// </summary>
        public DataDomain LookupDomain(String name)
        {
            return null;
        }

        /// <summary>
        /// Takes a DataPoint, not a DataPointBase, so only real points raise value changes here.
        /// </summary>
        public void FireOnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
        }

        /// <summary>
        /// oldparent lets listeners remove the point from where it used to sit in the hierarchy.
        /// </summary>
        public void FireOnHierarchyChange(DataPointBase point, DataPointBase oldparent)
        {
        }

        public void FireOnPointCreated(DataPoint point)
        {
        }

    }
}
