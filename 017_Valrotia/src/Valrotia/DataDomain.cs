/*
 * Describes one named domain: its name, a set of counts that callers fill in, its top-level points
 * keyed by name, and a tick state that raises PropertyChanged for bindings. DataModelBase keeps
 * one instance per name. It stores a clone of each new domain and calls CopyFrom on later updates,
 * so the counts change in place while Points and IsChecked are left as they are.
 */
using System;

namespace Valrotia
{
    public class DataDomain : MarshalByRefObject, ICloneable, System.ComponentModel.INotifyPropertyChanged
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
            m_name = name;
        }

        public String Name
        {get { return m_name; } set { m_name = value; }}
        /// <summary>
        /// The points at the top of the domain's tree in a model, by name.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, DataPointBase> Points { get; } = new System.Collections.Generic.Dictionary<string, DataPointBase>();
        /// <summary>
        /// Built anew on every read from the current Points values, so adding to the returned
        /// collection does not reach Points, and later changes to Points need a fresh read.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<DataPointBase> BindablePoints
        {get { return new System.Collections.ObjectModel.ObservableCollection<DataPointBase>(Points.Values); }}
        public int NPoints
        {get { return m_npoints; } set { m_npoints = value; }}
        public int NAssemblies
        {get { return m_nassemblies; } set { m_nassemblies = value; }}
        public int NAttributes
        {get { return m_nattributes; } set { m_nattributes = value; }}
        public int AutoCreated
        {get { return m_autocreated; } set { m_autocreated = value; }}
        public int NBridges
        {get { return m_nbridges; } set { m_nbridges = value; }}

        bool m_ischecked;
        /// <summary>
        /// Whether the whole domain is ticked in a point selection tree.
        /// </summary>
        public bool IsChecked
        {
            get { return m_ischecked; }
            // Raises the event only when the value really changes, so setting the same value twice
            // notifies once.
            set { if (m_ischecked != value) { m_ischecked = value; PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsChecked")); } }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public object Clone()
        {
            // A shallow copy: the clone shares this instance's Points dictionary and its
            // PropertyChanged subscribers.
            return MemberwiseClone();
        }

        public void CopyFrom(DataDomain d)
        {
            m_name = d.m_name;
            m_npoints = d.m_npoints;
            m_nassemblies = d.m_nassemblies;
            m_nattributes = d.m_nattributes;
            m_autocreated = d.m_autocreated;
            m_nbridges = d.m_nbridges;
        }
   }
}
