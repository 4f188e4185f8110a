/*
 * Keeps a model's domains by name and relays point and domain notifications to subscribers.
 * UpdateDomains merges incoming domain descriptions into the dictionary and raises OnDomainAdded
 * only for names not seen before. Points call the Fire methods (RunOnChange and Reparent do so
 * through their m_Model field), so one subscription on the model hears about every point. Each
 * Fire method does nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    public partial class DataModelBase
    {
        // model is similar to previous concept of a hierarchy - it is a library/database of 
        // point specifications obtained from an Omnibus server or from an XML file
        Dictionary<string, DataDomain> m_domains = new Dictionary<string, DataDomain>();

        public delegate void OnPointCreatedDelegate(DataPoint point);
        public delegate void OnPointChangeDelegate(DataPoint point, PointVQT previous, ChangeFlags flags);
        public delegate void OnDomainAddedDelegate(DataDomain domain);
        public delegate void OnPointHierarchyChangedDelegate(DataPointBase point, DataPointBase oldparent);
        public delegate void OnPointMetadataChangedDelegate(DataPoint point, bool emitEvents);

        /// <summary>
        /// Raised when a point of the model takes new metadata.
        /// </summary>
        public event OnPointMetadataChangedDelegate OnPointMetadataChanged;

        /// <summary>
        /// Handlers are stored in the private delegate fields below, which the Fire methods invoke;
        /// OnPointMetadataChanged instead uses a field-like event.
        /// </summary>
        public event OnPointCreatedDelegate OnPointCreated
        {
            add { m_onPointCreated += value; }
            remove { m_onPointCreated -= value; }
        }
        public event OnPointChangeDelegate OnPointChanged
        {
            add { m_onPointChanged += value; }
            remove { m_onPointChanged -= value; }
        }
        public event OnDomainAddedDelegate OnDomainAdded
        {
            add { m_onDomainAdded += value; }
            remove { m_onDomainAdded -= value; }
        }
        DataModelBase.OnPointCreatedDelegate m_onPointCreated;
        DataModelBase.OnPointHierarchyChangedDelegate m_onPointHierarchyChanged;
        DataModelBase.OnPointChangeDelegate m_onPointChanged;
        DataModelBase.OnDomainAddedDelegate m_onDomainAdded;

        public event OnPointHierarchyChangedDelegate OnPointHierarchyChanged
        {
            add { m_onPointHierarchyChanged += value; }
            remove { m_onPointHierarchyChanged -= value; }
        }
        protected DataModelBase()
        {
        }

        /// <summary>
        /// A name already present copies the incoming counts onto the existing instance, keeping
        /// its identity, Points and tick state. A new name stores a clone rather than the caller's
        /// object and then announces the stored clone. A name repeated within the array is added on
        /// its first occurrence and copied onto on the next, so OnDomainAdded fires once for it.
        /// </summary>
        public void UpdateDomains(DataDomain[] domains)
        {
            foreach (DataDomain domain in domains) {
                DataDomain existing = LookupDomain(domain.Name);
                if (existing != null) {
                    existing.CopyFrom(domain);
                }
                else {
                    m_domains.Add(domain.Name, (DataDomain)domain.Clone());
                    m_onDomainAdded?.Invoke(m_domains[domain.Name]);
                }
            }
        }

        /// <summary>
        /// The model's domains by name.
        /// </summary>
        public Dictionary<string, DataDomain> Domains
        {
            get { return m_domains; }
        }

        public DataDomain LookupDomain(String name)
        {
            DataDomain domain;
            // A null name makes TryGetValue throw ArgumentNullException rather than return null.
            return m_domains.TryGetValue(name, out domain) ? domain : null;
        }

        public void FireOnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
            m_onPointChanged?.Invoke(point, previous, flags);
        }

        public void FireOnHierarchyChange(DataPointBase point, DataPointBase oldparent)
        {
            m_onPointHierarchyChanged?.Invoke(point, oldparent);
        }

        public void FireOnPointMetadataChanged(DataPoint point, bool emitEvents)
        {
            OnPointMetadataChanged?.Invoke(point, emitEvents);
        }

        public void FireOnPointCreated(DataPoint point)
        {
            m_onPointCreated?.Invoke(point);
        }

    }
}
