using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Use to represent an OPC item (leaf node) in the OPC namespace tree. 
    /// </summary>
    [DataContract]
    public class OpcDaBrowseItem :  IEquatable<OpcDaBrowseItem>, IValidatableObject, INotifyPropertyChanged 
    {
        public OpcDaBrowseItem() {}
        /// <summary>
        /// Every argument defaults to null, so an omitted value stays unset and is left out of the
        /// JSON. Values are assigned through the setters, but nothing can be subscribed yet, so no
        /// change event is seen.
        /// </summary>
        public OpcDaBrowseItem(bool? HasChildren = default(bool? ), bool? IsItem = default(bool? ), string ItemName = default(string), string ItemPath = default(string), string Name = default(string))
        {
            this.HasChildren = HasChildren;
            this.IsItem = IsItem;
            this.ItemName = ItemName;
            this.ItemPath = ItemPath;
            this.Name = Name;
            
        }

        /// <summary>
        /// True if the structure node has children.
        /// </summary>
        /// <value>True if the structure node has children.</value>
        [DataMember(Name="HasChildren", EmitDefaultValue=false)]
        public bool? HasChildren
        {
            get { return _HasChildren;}
            set
            {
                // Nullable.Equals treats two nulls as equal and null as different from false. Only
                // a real change raises PropertyChanged, and that includes null to false.
                if (Nullable.Equals(_HasChildren, value)) 
                {
                    return;
                }
                _HasChildren = value;
                OnPropertyChanged("HasChildren");
            }
        }
        private bool? _HasChildren;
        /// <summary>
        /// True if this is item (leaf) node
        /// </summary>
        /// <value>True if this is item (leaf) node</value>
        [DataMember(Name="IsItem", EmitDefaultValue=false)]
        public bool? IsItem
        {
            get { return _IsItem;}
            set
            {
                if (Nullable.Equals(_IsItem, value)) 
                {
                    return;
                }
                _IsItem = value;
                OnPropertyChanged("IsItem");
            }
        }
        private bool? _IsItem;
        /// <summary>
        /// The fully qualified item name portion (not including path) of the OPC item (node) as used internally by the OPC server.
        /// </summary>
        /// <value>The fully qualified item name portion (not including path) of the OPC item (node) as used internally by the OPC server.</value>
        [DataMember(Name="ItemName", EmitDefaultValue=false)]
        public string ItemName
        {
            get { return _ItemName;}
            set
            {
                // The comparison is ordinal, so names that differ only in case count as a change
                // and raise a notification.
                if (string.Equals(_ItemName, value, StringComparison.Ordinal)) 
                {
                    return;
                }
                _ItemName = value;
                OnPropertyChanged("ItemName");
            }
        }
        private string _ItemName;
        /// <summary>
        /// The item path to fully qualify the item name  if needed.
        /// </summary>
        /// <value>The item path to fully qualify the item name  if needed.</value>
        [DataMember(Name="ItemPath", EmitDefaultValue=false)]
        public string ItemPath
        {
            get { return _ItemPath;}
            set
            {
                if (string.Equals(_ItemPath, value, StringComparison.Ordinal)) 
                {
                    return;
                }
                _ItemPath = value;
                OnPropertyChanged("ItemPath");
            }
        }
        private string _ItemPath;
        /// <summary>
        /// A simple name of the item or node that is suitable for display.
        /// </summary>
        /// <value>A simple name of the item or node that is suitable for display.</value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get { return _Name;}
            set
            {
                if (string.Equals(_Name, value, StringComparison.Ordinal)) 
                {
                    return;
                }
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
        private string _Name;
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string  ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcDaBrowseItem {\n");
            sb.Append("  HasChildren: ").Append(HasChildren).Append("\n");
            sb.Append("  IsItem: ").Append(IsItem).Append("\n");
            sb.Append("  ItemName: ").Append(ItemName).Append("\n");
            sb.Append("  ItemPath: ").Append(ItemPath).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Gets the object in JSON format
        /// </summary>
        /// <returns>The object in JSON format</returns>
        public string ToJson()
        { 
              // Because of EmitDefaultValue=false, null members are omitted. False is still
              // written, since the default of bool? is null.
              return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented); 
        }
        /// <summary>
        /// Gets a value indicating where this object equals another object
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>True if objects are equal</returns>
        public override bool Equals(object obj) 
        {
            return Equals(obj as OpcDaBrowseItem);
        }
        /// <summary>
        /// Gets a value indicating where this object equals another OpcDaBrowseItem
        /// </summary>
        /// <param name="other">The OpcDaBrowseItem to compare to</param>
        /// <returns>True if objects are equal</returns>
        public virtual bool Equals (OpcDaBrowseItem other)
        {
            if ((object)other == null)
            {
                return false;
            }
            // Equality is reference identity, so a Copy with identical values is not equal to its
            // source.
            return base.Equals(other);  
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() 
        {
            unchecked 
            {
                // The hash is reference-based, which matches Equals and stays stable while
                // properties change.
                return base.GetHashCode();
            }
        }
    
        /// <summary>
        /// Null, primitives, enums and strings are returned as they are; strings are immutable, so
        /// sharing them is harmless. Any other type is bound at runtime and must have a public Copy
        /// method, otherwise the dynamic call throws.
        /// </summary>
        T CopyProperty<T> (T other)
        {
            if ((object)other == null)
            {
                return other;
            }
    
            Type t = other.GetType();
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) t = u;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return other;
            return ((dynamic) other).Copy();
        }

        /// <summary>
        /// other must not be null, or the first read throws. Each setter notifies only for a value
        /// that differs, in the order listed here.
        /// </summary>
        public virtual void CopyFrom(OpcDaBrowseItem other)
        {
            HasChildren = CopyProperty(other.HasChildren);
            
            IsItem = CopyProperty(other.IsItem);
            
            ItemName = CopyProperty(other.ItemName);
            
            ItemPath = CopyProperty(other.ItemPath);
            
            Name = CopyProperty(other.Name);
            
        }

        /// <summary>
        /// The parameterless constructor leaves every field null before CopyFrom fills it.
        /// </summary>
        public virtual OpcDaBrowseItem Copy()
        {
            var inst = new OpcDaBrowseItem();
            inst.CopyFrom(this);
            return inst;
        }

    
       
         public event PropertyChangedEventHandler PropertyChanged;
         /// <summary>
         /// OnPropertyChanged
         /// </summary>
         /// <param name='propertyName'></param>
         public virtual void OnPropertyChanged(string propertyName)
         {
            // Reading the delegate into a local keeps it from turning null between the check and
            // the call when a handler unsubscribes on another thread.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validating this object always succeeds.
            yield break;
        }
    }
}
