using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Serialization;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// A tag browse element, i.e. an object that can be browsed
    /// </summary>
    [DataContract]
    public class BrowseElement : IEquatable<BrowseElement>, IValidatableObject, INotifyPropertyChanged
    {
        private string _Name;
        private bool? _IsItem;
        private bool? _HasChildren;
        private string _ItemName;
        private string _ItemPath;
        private Object _ClientHandle;
        private Object _ServerHandle;
        private string _Key;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseElement" /> class.
        /// </summary>
        public BrowseElement()
        { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseElement" /> class.
        /// </summary>
        /// <param name="Name">The Display Name for the Object That Can Be Browsed.</param>
        /// <param name="IsItem">Is this Object a Browsable Item.</param>
        /// <param name="HasChildren">Can this Object be Expanded.</param>
        /// <param name="ItemName">What is the Name of this Browse Element.</param>
        /// <param name="ItemPath">What is the full path of this Browse Element.</param>
        /// <param name="ClientHandle">What is the Client Handle for this Browse Element.</param>
        /// <param name="ServerHandle">What is the Server Handle for this Browse Element.</param>
        /// <param name="Key">What is the Internal Key for this Browse Element.</param>
        public BrowseElement(string Name = null, bool? IsItem = null, bool? HasChildren = null, string ItemName = null, string ItemPath = null, Object ClientHandle = null, Object ServerHandle = null, string Key = null)
        {
            // Assigning through the properties raises PropertyChanged, but no handler can be
            // attached yet during construction.
            this.Name = Name;
            this.IsItem = IsItem;
            this.HasChildren = HasChildren;
            this.ItemName = ItemName;
            this.ItemPath = ItemPath;
            this.ClientHandle = ClientHandle;
            this.ServerHandle = ServerHandle;
            this.Key = Key;
        }
        
        /// <summary>
        /// The Display Name for the Object That Can Be Browsed
        /// </summary>
        /// <value>The Display Name for the Object That Can Be Browsed</value>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get
            {
                return _Name;
            }
            
            set
            {
                // Ordinal comparison means a change of letter case alone counts as a change and
                // raises the event; setting the same value again raises nothing.
                if (!String.Equals(_Name, value, StringComparison.Ordinal))
                {
                    _Name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Is this Object a Browsable Item
        /// </summary>
        /// <value>Is this Object a Browsable Item</value>
        [DataMember(Name="IsItem", EmitDefaultValue=false)]
        public bool? IsItem
        {
            get
            {
                return _IsItem;
            }
            
            set
            {
                // Nullable.Equals treats two nulls as equal, so setting null over null raises no
                // event.
                if (!Nullable.Equals(_IsItem, value))
                {
                    _IsItem = value;
                    OnPropertyChanged("IsItem");
                }
            }
        }
        
        /// <summary>
        /// Can this Object be Expanded
        /// </summary>
        /// <value>Can this Object be Expanded</value>
        [DataMember(Name="HasChildren", EmitDefaultValue=false)]
        public bool? HasChildren
        {
            get
            {
                return _HasChildren;
            }
            
            set
            {
                if (!Nullable.Equals(_HasChildren, value))
                {
                    _HasChildren = value;
                    OnPropertyChanged("HasChildren");
                }
            }
        }
        
        /// <summary>
        /// What is the Name of this Browse Element
        /// </summary>
        /// <value>What is the Name of this Browse Element</value>
        [DataMember(Name="ItemName", EmitDefaultValue=false)]
        public string ItemName
        {
            get
            {
                return _ItemName;
            }
            
            set
            {
                if (!String.Equals(_ItemName, value, StringComparison.Ordinal))
                {
                    _ItemName = value;
                    OnPropertyChanged("ItemName");
                }
            }
        }
        
        /// <summary>
        /// What is the full path of this Browse Element
        /// </summary>
        /// <value>What is the full path of this Browse Element</value>
        [DataMember(Name="ItemPath", EmitDefaultValue=false)]
        public string ItemPath
        {
            get
            {
                return _ItemPath;
            }
            
            set
            {
                if (!String.Equals(_ItemPath, value, StringComparison.Ordinal))
                {
                    _ItemPath = value;
                    OnPropertyChanged("ItemPath");
                }
            }
        }
        
        /// <summary>
        /// What is the Client Handle for this Browse Element
        /// </summary>
        /// <value>What is the Client Handle for this Browse Element</value>
        [DataMember(Name="ClientHandle", EmitDefaultValue=false)]
        public Object ClientHandle
        {
            get
            {
                return _ClientHandle;
            }
            
            set
            {
                // Object.Equals compares boxed values by value, so assigning a new box holding the
                // same number raises no event.
                if (!Object.Equals(_ClientHandle, value))
                {
                    _ClientHandle = value;
                    OnPropertyChanged("ClientHandle");
                }
            }
        }
        
        /// <summary>
        /// What is the Server Handle for this Browse Element
        /// </summary>
        /// <value>What is the Server Handle for this Browse Element</value>
        [DataMember(Name="ServerHandle", EmitDefaultValue=false)]
        public Object ServerHandle
        {
            get
            {
                return _ServerHandle;
            }
            
            set
            {
                if (!Object.Equals(_ServerHandle, value))
                {
                    _ServerHandle = value;
                    OnPropertyChanged("ServerHandle");
                }
            }
        }
        
        /// <summary>
        /// What is the Internal Key for this Browse Element
        /// </summary>
        /// <value>What is the Internal Key for this Browse Element</value>
        [DataMember(Name="Key", EmitDefaultValue=false)]
        public string Key
        {
            get
            {
                return _Key;
            }
            
            set
            {
                if (!String.Equals(_Key, value, StringComparison.Ordinal))
                {
                    _Key = value;
                    OnPropertyChanged("Key");
                }
            }
        }
        
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class BrowseElement {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  IsItem: ").Append(IsItem).Append("\n");
            sb.Append("  HasChildren: ").Append(HasChildren).Append("\n");
            sb.Append("  ItemName: ").Append(ItemName).Append("\n");
            sb.Append("  ItemPath: ").Append(ItemPath).Append("\n");
            // A handle is printed through its own ToString; a null handle leaves the value after
            // the label empty.
            sb.Append("  ClientHandle: ").Append(ClientHandle).Append("\n");
            sb.Append("  ServerHandle: ").Append(ServerHandle).Append("\n");
            sb.Append("  Key: ").Append(Key).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // The DataMember settings with EmitDefaultValue false mean null properties are left
            // out of the JSON rather than written as null.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Any object that is not a BrowseElement becomes null here and so compares unequal.
            return this.Equals(obj as BrowseElement);
        }

        /// <summary>
        /// Returns true if BrowseElement instances are equal
        /// </summary>
        /// <param name="other">Instance of BrowseElement to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(BrowseElement other)
        {
            if (other == null)
                return false;

            // This defers to object equality, so two elements with identical property values still
            // compare unequal unless they are the same instance.
            return 
                base.Equals(other);
        }

        
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash code must stay consistent with Equals, which also relies on the base object
            // behaviour.
            return base.GetHashCode();
        }
        
        private T CopyProperty<T>(T other)
        {
            // A null value is returned unchanged, so empty properties stay null in the copy.
            if (other == null)
            {
                return other;
            }
            
            // GetType on a boxed value returns the underlying type, so a boxed int handle such as
            // 42 is treated as a primitive and returned as is.
            Type type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }
            // Primitives, enums and strings are immutable here and are shared rather than
            // duplicated.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
            // Any handle that is not a primitive, enum or string is copied through a runtime-bound
            // Copy() call, so its type must have a public parameterless Copy method whose result
            // casts to T, or this throws at runtime.
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Other must not be null; the first property read would throw. Each assignment goes
        /// through its setter, so listeners on this instance are notified once per property whose
        /// value actually changes.
        /// </summary>
        public virtual void CopyFrom(BrowseElement other)
        {
            Name = CopyProperty(other.Name);
            IsItem = CopyProperty(other.IsItem);
            HasChildren = CopyProperty(other.HasChildren);
            ItemName = CopyProperty(other.ItemName);
            ItemPath = CopyProperty(other.ItemPath);
            ClientHandle = CopyProperty(other.ClientHandle);
            ServerHandle = CopyProperty(other.ServerHandle);
            Key = CopyProperty(other.Key);
        }

        /// <summary>
        /// The new instance starts with no PropertyChanged subscribers, so CopyFrom raises no
        /// events here.
        /// </summary>
        public virtual BrowseElement Copy()
        {
            BrowseElement copy = new BrowseElement();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (null != propertyChanged)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds for any combination of values.
            yield break;
        }
    }

}
