using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;


namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Data model for one entry returned when browsing a historical data source. Only DataMember
    /// members are serialized, and setters raise PropertyChanged only when the value changes.
    /// </summary>
    [DataContract]
    public class ClassicHdaBrowseItem : IEquatable<ClassicHdaBrowseItem>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaBrowseItem" /> class.
        /// </summary>
        public ClassicHdaBrowseItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaBrowseItem" /> class.
        /// </summary>
        public ClassicHdaBrowseItem(bool? HasChildren = default(bool?), bool? IsItem = default(bool?), string ItemName = null, string ItemPath = null, string Name = null)
        {
            this.HasChildren = HasChildren;
            this.IsItem = IsItem;
            this.ItemName = ItemName;
            this.ItemPath = ItemPath;
            this.Name = Name;
        }

        bool? hasChildren;
        /// <summary>
        /// Gets or Sets HasChildren
        /// </summary>
        [DataMember(Name="HasChildren", EmitDefaultValue=false)]
        public bool? HasChildren
        {
            get { return hasChildren; }
            set
            {
                // Nullable.Equals treats null and false as different, so a change between them
                // raises the event. This applies to both flags.
                if (Nullable.Equals(hasChildren,value)) return;
                hasChildren = value;
                OnPropertyChanged("HasChildren");
            }
        }

        bool? isItem;
        /// <summary>
        /// Gets or Sets IsItem
        /// </summary>
        [DataMember(Name="IsItem", EmitDefaultValue=false)]
        public bool? IsItem
        {
            get { return isItem; }
            set
            {
                if (Nullable.Equals(isItem,value)) return;
                isItem = value;
                OnPropertyChanged("IsItem");
            }
        }

        string itemName;
        /// <summary>
        /// Gets or Sets ItemName
        /// </summary>
        [DataMember(Name="ItemName", EmitDefaultValue=false)]
        public string ItemName
        {
            get { return itemName; }
            set
            {
                // The comparison is ordinal, so a difference only in letter case still counts as a
                // change. The same holds for ItemPath and Name.
                if (string.Equals(itemName,value,StringComparison.Ordinal)) return;
                itemName = value;
                OnPropertyChanged("ItemName");
            }
        }

        string itemPath;
        /// <summary>
        /// Gets or Sets ItemPath
        /// </summary>
        [DataMember(Name="ItemPath", EmitDefaultValue=false)]
        public string ItemPath
        {
            get { return itemPath; }
            set
            {
                if (string.Equals(itemPath,value,StringComparison.Ordinal)) return;
                itemPath = value;
                OnPropertyChanged("ItemPath");
            }
        }

        string name;
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name,value,StringComparison.Ordinal)) return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            // Null members append nothing after their label.
            var sb = new StringBuilder();
            sb.Append("class ClassicHdaBrowseItem {\n");
            
            sb.Append("  HasChildren: ").Append(HasChildren).Append("\n");
            sb.Append("  IsItem: ").Append(IsItem).Append("\n");
            sb.Append("  ItemName: ").Append(ItemName).Append("\n");
            sb.Append("  ItemPath: ").Append(ItemPath).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Serializes through Newtonsoft, which follows the DataMember names and omits null
            // members.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return Equals(obj as ClassicHdaBrowseItem);
        }

        /// <summary>
        /// Returns true if ClassicHdaBrowseItem instances are equal
        /// </summary>
        /// <param name="other">Instance of ClassicHdaBrowseItem to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ClassicHdaBrowseItem other) {
            if (other == null)
                return false;

            // Equality is reference identity. Two items with identical fields, or an item and its
            // Copy(), compare as unequal.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            // The hash code matches the reference-based Equals, so it does not change when
            // properties are modified.
            return base.GetHashCode();
        }

        /// <summary>
        /// All members here are strings or bool?, which are returned as they are. The dynamic
        /// Copy() path would be reached only by a member of another reference type.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            Type otherType = other.GetType();
            if (Nullable.GetUnderlyingType(otherType) != null)
                otherType = Nullable.GetUnderlyingType(otherType);
            if (otherType.IsPrimitive || otherType.IsEnum || otherType == typeof(string))
                return other;
            dynamic val = other;
            return val.Copy();
        }

        /// <summary>
        /// Throws NullReferenceException when other is null. Raises PropertyChanged once for each
        /// property that differs, in declaration order.
        /// </summary>
        public virtual void CopyFrom(ClassicHdaBrowseItem other)
        {
            HasChildren = CopyProperty(other.HasChildren);
            IsItem = CopyProperty(other.IsItem);
            ItemName = CopyProperty(other.ItemName);
            ItemPath = CopyProperty(other.ItemPath);
            Name = CopyProperty(other.Name);
        }

        /// <summary>
        /// The new instance has no subscribers, so populating it raises events to no one.
        /// </summary>
        public virtual ClassicHdaBrowseItem Copy()
        {
            var clone = new ClassicHdaBrowseItem();
            clone.CopyFrom(this);
            return clone;
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName) {
            // A local copy of the delegate guards against the last handler unsubscribing between
            // the check and the call.
            var handler = PropertyChanged;
                        if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
            // Nothing is validated. The result is always empty, which means the item is always
            // valid.
            yield break;
        }
    }
}
