using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Valrotia.NancyApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Valrotia.NancyApi.Model{
	/// <summary>
	/// Tree node that links to both its parent and its children. Every property raises
	/// PropertyChanged when its value changes.
	/// </summary>
	[DataContract]
	public class GenericTreeItem : IEquatable<GenericTreeItem>, IValidatableObject, INotifyPropertyChanged {

		private string _FullPath;
		private string _DisplayName;
		private string _NodeClass;
		private bool? _IsSelected;
		private bool? _ChildIsSelected;
		private bool? _IsExpanded;
		private bool? _IsLeaf;
		private bool? _IsBranch;
		private GenericTreeItem _Parent;
		private ObservableCollection<GenericTreeItem> _Children;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericTreeItem" /> class.
		/// </summary>
		public GenericTreeItem() {}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="GenericTreeItem" />class.
		/// </summary>
		/// <param name="FullPath">FullPath.</param>
		/// <param name="DisplayName">DisplayName.</param>
		/// <param name="NodeClass">NodeClass.</param>
		/// <param name="IsSelected">IsSelected.</param>
		/// <param name="ChildIsSelected">ChildIsSelected.</param>
		/// <param name="IsExpanded">IsExpanded.</param>
		/// <param name="IsLeaf">IsLeaf.</param>
		/// <param name="IsBranch">IsBranch.</param>
		/// <param name="Parent">Parent.</param>
		/// <param name="Children">Children.</param>
		public GenericTreeItem(string FullPath = null, string DisplayName = null, string NodeClass = null, bool? IsSelected = null, bool? ChildIsSelected = null, bool? IsExpanded = null, bool? IsLeaf = null, bool? IsBranch = null, GenericTreeItem Parent = null, ObservableCollection<GenericTreeItem> Children = null) {
			this.FullPath = FullPath;
			this.DisplayName = DisplayName;
			this.NodeClass = NodeClass;
			this.IsSelected = IsSelected;
			this.ChildIsSelected = ChildIsSelected;
			this.IsExpanded = IsExpanded;
			this.IsLeaf = IsLeaf;
			this.IsBranch = IsBranch;
			this.Parent = Parent;
			this.Children = Children;
		}
		
		/// <summary>
		/// Gets or Sets FullPath
		/// </summary>
		[DataMember(Name="FullPath", EmitDefaultValue=false)]
		public string FullPath {
			get {return _FullPath;}
			set {
				// string.Equals compares ordinally and treats two nulls as equal. A repeated value
				// returns before the event, so it raises no PropertyChanged.
				if (string.Equals(_FullPath,value)) return;
				_FullPath = value;
				OnPropertyChanged("FullPath");
			}
		}
		
		/// <summary>
		/// Gets or Sets DisplayName
		/// </summary>
		[DataMember(Name="DisplayName", EmitDefaultValue=false)]
		public string DisplayName {
			get {return _DisplayName;}
			set {
				if (string.Equals(_DisplayName,value)) return;
				_DisplayName = value;
				OnPropertyChanged("DisplayName");
			}
		}
		
		/// <summary>
		/// Gets or Sets NodeClass
		/// </summary>
		[DataMember(Name="NodeClass", EmitDefaultValue=false)]
		public string NodeClass {
			get {return _NodeClass;}
			set {
				if (string.Equals(_NodeClass,value)) return;
				_NodeClass = value;
				OnPropertyChanged("NodeClass");
			}
		}
		
		/// <summary>
		/// Gets or Sets IsSelected
		/// </summary>
		[DataMember(Name="IsSelected", EmitDefaultValue=false)]
		public bool? IsSelected {
			get {return _IsSelected;}
			set {
				// Two nulls compare equal, so only a change between true, false and null raises
				// the event.
				if (Equals(_IsSelected,value)) return;
				_IsSelected = value;
				OnPropertyChanged("IsSelected");
			}
		}
		
		/// <summary>
		/// Gets or Sets ChildIsSelected
		/// </summary>
		[DataMember(Name="ChildIsSelected", EmitDefaultValue=false)]
		public bool? ChildIsSelected {
			get {return _ChildIsSelected;}
			set {
				if (Equals(_ChildIsSelected,value)) return;
				_ChildIsSelected = value;
				OnPropertyChanged("ChildIsSelected");
			}
		}
		
		/// <summary>
		/// Gets or Sets IsExpanded
		/// </summary>
		[DataMember(Name="IsExpanded", EmitDefaultValue=false)]
		public bool? IsExpanded {
			get {return _IsExpanded;}
			set {
				if (Equals(_IsExpanded,value)) return;
				_IsExpanded = value;
				OnPropertyChanged("IsExpanded");
			}
		}
		
		/// <summary>
		/// Gets or Sets IsLeaf
		/// </summary>
		[DataMember(Name="IsLeaf", EmitDefaultValue=false)]
		public bool? IsLeaf {
			get {return _IsLeaf;}
			set {
				if (Equals(_IsLeaf,value)) return;
				_IsLeaf = value;
				OnPropertyChanged("IsLeaf");
			}
		}
		
		/// <summary>
		/// Gets or Sets IsBranch
		/// </summary>
		[DataMember(Name="IsBranch", EmitDefaultValue=false)]
		public bool? IsBranch {
			get {return _IsBranch;}
			set {
				if (Equals(_IsBranch,value)) return;
				_IsBranch = value;
				OnPropertyChanged("IsBranch");
			}
		}
		
		/// <summary>
		/// Gets or Sets Parent
		/// </summary>
		[DataMember(Name="Parent", EmitDefaultValue=false)]
		public GenericTreeItem Parent {
			get {return _Parent;}
			set {
				// This call reaches the overridden Equals, so only a different instance raises the
				// event.
				if (Equals(_Parent,value)) return;
				_Parent = value;
				OnPropertyChanged("Parent");
			}
		}
		
		/// <summary>
		/// Gets or Sets Children
		/// </summary>
		[DataMember(Name="Children", EmitDefaultValue=false)]
		public ObservableCollection<GenericTreeItem> Children {
			get {return _Children;}
			set {
				if (Equals(_Children,value)) return;
				_Children = value;
				OnPropertyChanged("Children");
			}
		}

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString() {
			var sb = new StringBuilder();
			sb.Append("class GenericTreeItem {\n");
			sb.Append("  FullPath: ").Append(FullPath).Append("\n");
			sb.Append("  DisplayName: ").Append(DisplayName).Append("\n");
			sb.Append("  NodeClass: ").Append(NodeClass).Append("\n");
			sb.Append("  IsSelected: ").Append(IsSelected).Append("\n");
			sb.Append("  ChildIsSelected: ").Append(ChildIsSelected).Append("\n");
			sb.Append("  IsExpanded: ").Append(IsExpanded).Append("\n");
			sb.Append("  IsLeaf: ").Append(IsLeaf).Append("\n");
			sb.Append("  IsBranch: ").Append(IsBranch).Append("\n");
			sb.Append("  Parent: ").Append(Parent).Append("\n");
			// A collection prints as its type name, not its items.
			sb.Append("  Children: ").Append(Children).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the JSON string presentation of the object
		/// </summary>
		/// <returns>JSON string presentation of the object</returns>
		public string ToJson() {
			// Newtonsoft honours the DataContract and DataMember attributes. Only marked members
			// are written, under their Name, and null values are left out because EmitDefaultValue
			// is false.
			return JsonConvert.SerializeObject(this, Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
		}

		/// <summary>
		/// Returns true if objects are equal
		/// </summary>
		/// <param name="obj">Object to be compared</param>
		/// <returns>Boolean</returns>
		public override bool Equals(object obj) {
			return this.Equals(obj as GenericTreeItem);
		}

		/// <summary>
		/// Returns true if GenericTreeItem instances are equal
		/// </summary>
		/// <param name="other">Instance of GenericTreeItem to be compared</param>
		/// <returns>Boolean</returns>
		public virtual bool Equals(GenericTreeItem other) {
			if (other == null)
				return false;

			// object.Equals compares references, so two items with the same values are equal only
			// when they are the same instance.
			return base.Equals(other);
		}

		/// <summary>
		/// Gets the hash code
		/// </summary>
		/// <returns>Hash code</returns>
		public override int GetHashCode() {
			// This matches the reference equality above, so the hash stays the same while
			// properties change.
			return base.GetHashCode();
		}
		/// <summary>
		/// Null comes back as is. Primitives, enums and strings are returned unchanged because they
		/// are values or immutable. Any other type is copied by calling its Copy method through
		/// dynamic, which throws at run time if the type has none.
		/// </summary>
		private T CopyProperty<T>(T other) {
			if (other == null)
				return other;
            Type copyType = other.GetType();
            if (Nullable.GetUnderlyingType(copyType) != null)
                copyType = Nullable.GetUnderlyingType(copyType);
            if (copyType.IsPrimitive || copyType.IsEnum || copyType == typeof(string))
				return other;
			return ((dynamic)other).Copy();
		}
        /// <summary>
        /// Copy the values of the GenericTreeItem to this instance
        /// </summary>
        /// <param name="other">GenericTreeItem to be copied</param>
        public virtual void CopyFrom(GenericTreeItem other) {
            // other must not be null. Each assignment goes through its setter, so PropertyChanged
            // fires for every value that differs.
            this.FullPath = CopyProperty(other.FullPath);
            this.DisplayName = CopyProperty(other.DisplayName);
            this.NodeClass = CopyProperty(other.NodeClass);
            this.IsSelected = CopyProperty(other.IsSelected);
            this.ChildIsSelected = CopyProperty(other.ChildIsSelected);
            this.IsExpanded = CopyProperty(other.IsExpanded);
            this.IsLeaf = CopyProperty(other.IsLeaf);
            this.IsBranch = CopyProperty(other.IsBranch);
            // Parent is shared rather than copied, so the copy points to the same parent object
            // as other's.
            this.Parent = other.Parent;
            // The existing collection is kept and cleared rather than replaced, so handlers on its
            // CollectionChanged see the reset and the new items. The setter raises nothing when
            // the instance is unchanged. It raises once when Children was null and a new
            // collection is created here.
            this.Children = (Children ?? new ObservableCollection<GenericTreeItem>());
            this.Children.Clear();
            if (other.Children != null) {
                foreach (GenericTreeItem item in other.Children) {
                    // Each child is copied through its Copy. A null entry in other.Children throws
                    // here.
                    this.Children.Add(item.Copy());
                }
            }
        }

        /// <summary>
        /// Returns a copy of the current object
        /// </summary>
        /// <returns>GenericTreeItem</returns>
        public virtual GenericTreeItem Copy() {
            // The new instance has no PropertyChanged handlers yet, so the events raised while
            // copying reach no one.
            var result = new GenericTreeItem();
            result.CopyFrom(this);
            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invoke Property Change event for the given property
        /// </summary>
        /// <param name="propertyName">Name of property that was changed</param>
        public virtual void OnPropertyChanged(string propertyName) {
            // Nothing is raised when no handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
	    /// <returns>Validation Result</returns>
	    IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
	        // No rules are checked, so validation always succeeds.
	        yield break;
	    }
		
	}
}
