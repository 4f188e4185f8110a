using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Valrotia
{
    /// <summary>
    /// A thread's own model of the hub's points: one T per point name, made on first use and
    /// tied to this model, so that the changes the thread receives reach the model's listeners.
    /// </summary>
    public class DataModel<T> : DataModelBase, IDisposable
        where T : DataPoint, new()
    {
        /// <summary>
        /// The thread whose hub the model reads.
        /// </summary>
        public ThreadClass m_Thread;

        public PointCache<T> Points { get; private set; }

        /// <summary>
        /// The domains in the order they were added, for binding.
        /// </summary>
        public ObservableCollection<DataDomain> BindableDomains { get; private set; }

        public DataModel(ThreadClass thread)
        {
            m_Thread = thread;
            Points = new PointCache<T>();
            BindableDomains = new ObservableCollection<DataDomain>();
            OnDomainAdded += domain => BindableDomains.Add(domain);
        }

        /// <summary>
        /// Returns null for an unknown name and never creates a point.
        /// </summary>
        public T LookupPoint(string name)
        {
            return Points.Lookup(name);
        }

        /// <summary>
        /// An existing point is returned unchanged; a new one is tied to this model and its
        /// domain, and OnPointCreated is raised for it. A given referencePoints map also records
        /// the point under its name.
        /// </summary>
        public T LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            T point = Points.Lookup(name);
            if (point == null) {
                point = Points.LookupOrCreate(name);
                point.m_Model = this;
                point.Domain = LookupDomain(point.DomainName);
                FireOnPointCreated(point);
            }
            if (referencePoints != null) {
                referencePoints[name] = point;
            }
            return point;
        }

        /// <summary>
        /// Reads every point of the domain from the hub into the model, with its current value,
        /// quality and time.
        /// </summary>
        public void LoadDataModelFromDataHub(string domainName)
        {
            DataPoint[] points = m_Thread.GetChildren(domainName + ":", "*", true);
            if (points == null) {
                return;
            }
            foreach (DataPoint source in points) {
                T point = LookupOrCreatePoint(source.Name);
                if (point != source) {
                    point.Value = source.Value;
                    point.Quality = source.Quality;
                    point.Timestamp = source.Timestamp;
                }
            }
        }

        /// <summary>
        /// Unties the points from the model, so their later changes no longer reach its
        /// listeners.
        /// </summary>
        public void Dispose()
        {
            foreach (T point in Points) {
                point.m_Model = null;
            }
        }
    }
}
