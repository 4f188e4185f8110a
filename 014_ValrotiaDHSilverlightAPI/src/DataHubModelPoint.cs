using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.ComponentModel;

using System.Windows.Browser;

using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// A tree node whose dictionaries index children by ShortName. The Bindable lists split those
    /// children into branches and leaves for a hierarchical view.
    /// </summary>
    public class DataHubModelPoint : DataHubModelInstance, INotifyPropertyChanged
    {
        #region "Enums"

        public enum AccessType
        {
            /// <summary>
            /// These are flag values: READWRITE is READ | WRITE (1 | 2 = 3).
            /// </summary>
            READ = 1,
            WRITE = 2,
            READWRITE = 3
        }
        #endregion

        #region "Properties"
        
        bool _is_point = true;
        public override bool IsPoint { get { return _is_point; } }

        /// <summary>
        /// Held as an untyped object. This class never reads it.
        /// </summary>
        private object _live_point;
        public object LivePoint { get { return _live_point; } set { _live_point = value; } }
        

        private string _full_name;
        public string FullName { get { return _full_name; } set { _full_name = value; } }

        private string _short_name;
        public string ShortName { get { return _short_name; } set { _short_name = value; } }

        private string _unq_name;
        public string UnqualifiedName { get { return _unq_name; } set { _unq_name = value; } }

        private DataHubModelElement _mdl_element;
        public DataHubModelElement ModelElement { get { return _mdl_element; } set { _mdl_element = value; } }

        private DataHubModelPoint _parent;
        public DataHubModelPoint Parent { get { return _parent; } set { _parent = value; } }

        public bool IsAssembly { get { return this.ModelElement != null && this.ModelElement.IsAssembly; } }

        public bool IsAttribute { get { return this.ModelElement != null && this.ModelElement.IsAttribute; } }

        public bool IsProperty { get { return this.ModelElement != null && this.ModelElement.IsProperty; } }

        public bool IsAttributeOrProperty { get { return this.ModelElement != null && this.ModelElement.IsAttributeOrProperty; } }

        /// <summary>
        /// The three dictionaries are never created here. They must be assigned before this is read
        /// or a child is added, or it throws.
        /// </summary>
        public bool HasChildren { get { return (this.Subassemblies.Count+ this.Attributes.Count + this.Properties.Count) > 0; } }

        private Dictionary<string, DataHubModelPoint> _subassemblies;
        public Dictionary<string, DataHubModelPoint> Subassemblies { get { return _subassemblies; } set { _subassemblies = value; } }

        private Dictionary<string, DataHubModelPoint> _attributes;
        public Dictionary<string, DataHubModelPoint> Attributes { get { return _attributes; } set { _attributes = value; } }

        private Dictionary<string, DataHubModelPoint> _properties;
        public Dictionary<string, DataHubModelPoint> Properties { get { return _properties; } set { _properties = value; } }

        //HierarchicalTreeNodeItem children for use in UI: bindable Branch Nodes
        private ObservableCollection<DataHubModelPoint> _bindable_branch_children;
        /// <summary>
        /// Like the dictionaries, these lists must be set from outside before any Add method is
        /// called.
        /// </summary>
        public ObservableCollection<DataHubModelPoint> BindableChildBranches { get { return _bindable_branch_children; } set { _bindable_branch_children = value; } }  

        //HierarchicalTreeNodeItem children for use in UI: bindable Leaf nodes
        private ObservableCollection<DataHubModelPoint> _bindable_leaf_children;
        public ObservableCollection<DataHubModelPoint> BindableChildLeaves { get { return _bindable_leaf_children; } set { _bindable_leaf_children = value; } }

        private DateTime _Timestamp;
        public DateTime Timestamp { get { return _Timestamp; } set { _Timestamp = value; NotifyChange("Timestamp"); } }

        private string _Type;
        public string Type { get { return _Type; } set { _Type = value; NotifyChange("Type"); } }

        private string _DataType;
        public string DataType { get { return _DataType; } set { _DataType = value; NotifyChange("DataType"); } }

        private string _Quality;
        public string Quality { get { return _Quality; } set { _Quality = value; NotifyChange("Quality"); } }

        private object _Value;
        public object Value { get { return _Value; } set { _Value = value; NotifyChange("Value"); } }

        private void NotifyChange(string property)
        {
            // Nothing is raised when there are no subscribers. The value is stored either way.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion

        #region "Methods"

        //add a new ASSEMBLY point to this one------------------------------------------
        public void AddSubassembly(DataHubModelPoint subass)
        {
            // Children are keyed by ShortName, so a second child with the same ShortName is
            // ignored. Its Parent is still set to this point, even though it is not in the
            // collections.
            if (!this.Subassemblies.ContainsKey(subass.ShortName))
            {
                this.Subassemblies.Add(subass.ShortName, subass);
                this.BindableChildBranches.Add(subass);                
            }//if
            subass.Parent = this;
        }//AddSubassembly
        
        //add a new ATTRIBUTE point to this one
        public void AddAttribute(DataHubModelPoint attr)
        {
            if (!this.Attributes.ContainsKey(attr.ShortName))
            {             
                this.Attributes.Add(attr.ShortName, attr);

                //If this point has Properties then add it to the member tree, otherwise to the attribute tree
                if (attr.Properties.Count > 0) this.BindableChildBranches.Add(attr);
                else this.BindableChildLeaves.Add(attr);
            } // if
            attr.Parent = this;
        }

        //add a new PROPERTY point to this one
        public void AddProperty(DataHubModelPoint prop)
        {
            if (!this.Properties.ContainsKey(prop.ShortName))
            {
                //If this point has no Properties yet then add it to its parent's branch tree
                if (this.Properties.Count == 0)
                {
                    // Called when the first property arrives, so this point must already have a
                    // Parent, or this throws. If this point was first added as a leaf by
                    // AddAttribute, it is moved from the parent's leaf list to the branch list.
                    this.Parent.BindableChildLeaves.Remove(this);
                    this.Parent.BindableChildBranches.Add(this);
                }

                this.Properties.Add(prop.ShortName, prop);

                //Always add it to the properties tree as well
                this.BindableChildLeaves.Add(prop);

            } // if
            prop.Parent = this;
        }

        //update the value of this point
        public void UpdateValue(DateTime timestamp, string type, string quality, object value)
        {
            // Each setter raises its own PropertyChanged, so listeners get four separate
            // notifications in this order. They may see a new Timestamp with the old Value in
            // between.
            this.Timestamp = timestamp;
            // The type argument goes to DataType. The Type property is not changed by this method.
            this.DataType = type;
            this.Quality = quality;
            this.Value = value;
        }

        #endregion

        #region "events"
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

    }//DataHubModelPoint

}//namespace
