using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Valrotia.NancyApi.Client;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Object representing an Azure Security Rule.
    /// </summary>
    [DataContract]
    public class AzureSecurityRule :  IEquatable<AzureSecurityRule>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AzureSecurityRule" /> class.
        /// </summary>
        public AzureSecurityRule() 
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AzureSecurityRule" /> class.
        /// </summary>
        /// <param name="Name">Name.</param>
        /// <param name="Priority">Priority.</param>
        /// <param name="Protocol">Protocol.</param>
        /// <param name="Description">Description.</param>
        /// <param name="Direction">Direction.</param>
        /// <param name="Access">Access.</param>
        /// <param name="DestinationPortRanges">DestinationPortRanges.</param>
        /// <param name="DestinationAddressPrefixes">DestinationAddressPrefixes.</param>
        /// <param name="SourcePortRanges">SourcePortRanges.</param>
        /// <param name="SourceAddressPrefixes">SourceAddressPrefixes.</param>
        /// <param name="EditFlags">EditFlags.</param>
        public AzureSecurityRule(string Name = null, int? Priority = null, string Protocol = null, string Description = null, string Direction = null, string Access = null, ObservableCollection<string> DestinationPortRanges = null, ObservableCollection<string> DestinationAddressPrefixes = null, ObservableCollection<string> SourcePortRanges = null, ObservableCollection<string> SourceAddressPrefixes = null, int? EditFlags = null)
        {
            // Collections are stored by reference, not copied, so later changes the caller makes
            // to a passed collection show up in this rule.
            this.Name = Name;
            this.Priority = Priority;
            this.Protocol = Protocol;
            this.Description = Description;
            this.Direction = Direction;
            this.Access = Access;
            this.DestinationPortRanges = DestinationPortRanges;
            this.DestinationAddressPrefixes = DestinationAddressPrefixes;
            this.SourcePortRanges = SourcePortRanges;
            this.SourceAddressPrefixes = SourceAddressPrefixes;
            this.EditFlags = EditFlags;
        }
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
          get {
            return this._Name;
          } 
          set {
            // Ordinal comparison means a change in letter case alone, such as "Tcp" to "TCP",
            // counts as a change and raises PropertyChanged.
            if (string.Equals(this._Name, value, StringComparison.Ordinal))
                return;
            this._Name = value;
            // Raised only after the field holds the new value, so a handler reading Name sees the
            // updated value.
            OnPropertyChanged("Name");
          }
        }
        private string _Name;

        /// <summary>
        /// Gets or Sets Priority
        /// </summary>
        [DataMember(Name="Priority", EmitDefaultValue=false)]
        public int? Priority
        {
          get {
            return this._Priority;
          } 
          set {
            // Null and null compare equal, so setting null twice raises nothing. Null to 0 is a
            // change.
            if (Nullable<int>.Equals(this._Priority, value))
                return;
            this._Priority = value;
            OnPropertyChanged("Priority");
          }
        }
        private int? _Priority;

        /// <summary>
        /// Gets or Sets Protocol
        /// </summary>
        [DataMember(Name="Protocol", EmitDefaultValue=false)]
        public string Protocol
        {
          get {
            return this._Protocol;
          } 
          set {
            if (string.Equals(this._Protocol, value, StringComparison.Ordinal))
                return;
            this._Protocol = value;
            OnPropertyChanged("Protocol");
          }
        }
        private string _Protocol;

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description
        {
          get {
            return this._Description;
          } 
          set {
            if (string.Equals(this._Description, value, StringComparison.Ordinal))
                return;
            this._Description = value;
            OnPropertyChanged("Description");
          }
        }
        private string _Description;

        /// <summary>
        /// Gets or Sets Direction
        /// </summary>
        [DataMember(Name="Direction", EmitDefaultValue=false)]
        public string Direction
        {
          get {
            return this._Direction;
          } 
          set {
            if (string.Equals(this._Direction, value, StringComparison.Ordinal))
                return;
            this._Direction = value;
            OnPropertyChanged("Direction");
          }
        }
        private string _Direction;

        /// <summary>
        /// Gets or Sets Access
        /// </summary>
        [DataMember(Name="Access", EmitDefaultValue=false)]
        public string Access
        {
          get {
            return this._Access;
          } 
          set {
            if (string.Equals(this._Access, value, StringComparison.Ordinal))
                return;
            this._Access = value;
            OnPropertyChanged("Access");
          }
        }
        private string _Access;

        /// <summary>
        /// Gets or Sets DestinationPortRanges
        /// </summary>
        [DataMember(Name="DestinationPortRanges", EmitDefaultValue=false)]
        public ObservableCollection<string> DestinationPortRanges
        {
           
          get {
            return this._DestinationPortRanges;
          } 
          set {
            // Object.Equals on a collection compares references. Assigning the same instance again
            // raises nothing, and a new instance with identical items still raises. Adding or
            // removing items never raises this class's PropertyChanged; listeners must subscribe
            // to the collection's own events.
            if (Object.Equals(this._DestinationPortRanges, value))
                return;
            this._DestinationPortRanges = value;
            OnPropertyChanged("DestinationPortRanges");
          }
        }
        private ObservableCollection<string> _DestinationPortRanges;

        /// <summary>
        /// Gets or Sets DestinationAddressPrefixes
        /// </summary>
        [DataMember(Name="DestinationAddressPrefixes", EmitDefaultValue=false)]
        public ObservableCollection<string> DestinationAddressPrefixes
        {
           
          get {
            return this._DestinationAddressPrefixes;
          } 
          set {
            if (Object.Equals(this._DestinationAddressPrefixes, value))
                return;
            this._DestinationAddressPrefixes = value;
            OnPropertyChanged("DestinationAddressPrefixes");
          }
        }
        private ObservableCollection<string> _DestinationAddressPrefixes;

        /// <summary>
        /// Gets or Sets SourcePortRanges
        /// </summary>
        [DataMember(Name="SourcePortRanges", EmitDefaultValue=false)]
        public ObservableCollection<string> SourcePortRanges
        {
           
          get {
            return this._SourcePortRanges;
          } 
          set {
            if (Object.Equals(this._SourcePortRanges, value))
                return;
            this._SourcePortRanges = value;
            OnPropertyChanged("SourcePortRanges");
          }
        }
        private ObservableCollection<string> _SourcePortRanges;

        /// <summary>
        /// Gets or Sets SourceAddressPrefixes
        /// </summary>
        [DataMember(Name="SourceAddressPrefixes", EmitDefaultValue=false)]
        public ObservableCollection<string> SourceAddressPrefixes
        {
           
          get {
            return this._SourceAddressPrefixes;
          } 
          set {
            if (Object.Equals(this._SourceAddressPrefixes, value))
                return;
            this._SourceAddressPrefixes = value;
            OnPropertyChanged("SourceAddressPrefixes");
          }
        }
        private ObservableCollection<string> _SourceAddressPrefixes;

        /// <summary>
        /// Gets or Sets EditFlags
        /// </summary>
        [DataMember(Name="EditFlags", EmitDefaultValue=false)]
        public int? EditFlags
        {
          get {
            return this._EditFlags;
          } 
          set {
            if (Nullable<int>.Equals(this._EditFlags, value))
                return;
            this._EditFlags = value;
            OnPropertyChanged("EditFlags");
          }
        }
        private int? _EditFlags;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class AzureSecurityRule {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Priority: ").Append(Priority).Append("\n");
            sb.Append("  Protocol: ").Append(Protocol).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  Direction: ").Append(Direction).Append("\n");
            sb.Append("  Access: ").Append(Access).Append("\n");
            // StringBuilder.Append(object) calls the collection's ToString, which prints its type
            // name, not its items. A null collection appends nothing.
            sb.Append("  DestinationPortRanges: ").Append(DestinationPortRanges).Append("\n");
            sb.Append("  DestinationAddressPrefixes: ").Append(DestinationAddressPrefixes).Append("\n");
            sb.Append("  SourcePortRanges: ").Append(SourcePortRanges).Append("\n");
            sb.Append("  SourceAddressPrefixes: ").Append(SourceAddressPrefixes).Append("\n");
            sb.Append("  EditFlags: ").Append(EditFlags).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract and DataMember attributes, so only the
            // marked properties are written, under their DataMember names. Null values are still
            // written unless the serializer settings drop them.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // A null or any non-AzureSecurityRule argument becomes null here and so compares
            // unequal.
            return this.Equals(obj as AzureSecurityRule);
        }

        /// <summary>
        /// Returns true if AzureSecurityRule instances are equal
        /// </summary>
        /// <param name="other">Instance of AzureSecurityRule to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(AzureSecurityRule other)
        {
            if (other == null)
                return false;

            // This is object.Equals, so two rules are equal only when they are the same instance.
            // Property values play no part.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Kept consistent with the reference equality above. Equal rules share a hash, and
            // identical field values do not make hashes match.
            return base.GetHashCode();
        }

        /// <summary>
        /// Copies property or returns original value if the original value is null, enum or primitive.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <typeparam name="T">The type of property to copy. CopyProperty&lt;string&gt;/CopyProperty&lt;int?&gt;, et al.</typeparam>
        /// <param name="other">Value to be copied. </param>
        /// <returns>Memberwise copy of a value</returns>
        private T CopyProperty<T>(T other)
        {
            // For a Nullable<T> with no value, boxing yields null, so a missing Priority or
            // EditFlags returns here.
            if (other == null)
                return other;

            var type = other.GetType();
            // GetType on a boxed int? already reports Int32, so this unwrap is only reached for
            // non-nullable boxes and changes nothing then.
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Strings are immutable and primitives and enums are copied by value, so returning the
            // same value is enough for them.
            if (type.IsPrimitive || type.IsEnum || type == typeof(String)) {
                //The difference between copying a reference and copying a value
                return other;
            }
            
            // Any other type must expose a public Copy() method. Otherwise the dynamic call fails
            // at run time with a binder exception.
            return ((dynamic)other).Copy();
        
        }

        /// <summary>
        /// Copies an instance into the current object. ONLY copies values for documented properties.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <param name="other">The instance to copy.</param>
        public virtual void CopyFrom(AzureSecurityRule other)
        {   
            // other must not be null. The first member access here throws NullReferenceException
            // otherwise.
            this.Name = CopyProperty<string>(other.Name);
       
            this.Priority = CopyProperty<int?>(other.Priority);
       
            this.Protocol = CopyProperty<string>(other.Protocol);
       
            this.Description = CopyProperty<string>(other.Description);
       
            this.Direction = CopyProperty<string>(other.Direction);
       
            this.Access = CopyProperty<string>(other.Access);
       
            // The existing collection is reused and refilled rather than replaced. Views bound to
            // it see Reset and Add events and keep their binding. PropertyChanged fires only when
            // a new collection has to be created.
            var vDestinationPortRanges = this.DestinationPortRanges;
            if (vDestinationPortRanges == null)
                this.DestinationPortRanges = vDestinationPortRanges = new ObservableCollection<string>();
            // Clearing first means the result holds exactly other's items, in the same order. A
            // null source leaves an empty collection, never null.
            vDestinationPortRanges.Clear();
            if (other.DestinationPortRanges != null)
            {
              // The strings are shared, not cloned, which is enough because strings are immutable.
              foreach(var item in other.DestinationPortRanges)
                vDestinationPortRanges.Add(item);
            }
        
            // Same refill pattern as DestinationPortRanges: keep the instance, clear it, copy
            // items in order.
            var vDestinationAddressPrefixes = this.DestinationAddressPrefixes;
            if (vDestinationAddressPrefixes == null)
                this.DestinationAddressPrefixes = vDestinationAddressPrefixes = new ObservableCollection<string>();
            vDestinationAddressPrefixes.Clear();
            if (other.DestinationAddressPrefixes != null)
            {
              foreach(var item in other.DestinationAddressPrefixes)
                vDestinationAddressPrefixes.Add(item);
            }
        
            // Same refill pattern as DestinationPortRanges: keep the instance, clear it, copy
            // items in order.
            var vSourcePortRanges = this.SourcePortRanges;
            if (vSourcePortRanges == null)
                this.SourcePortRanges = vSourcePortRanges = new ObservableCollection<string>();
            vSourcePortRanges.Clear();
            if (other.SourcePortRanges != null)
            {
              foreach(var item in other.SourcePortRanges)
                vSourcePortRanges.Add(item);
            }
        
            // Same refill pattern as DestinationPortRanges: keep the instance, clear it, copy
            // items in order.
            var vSourceAddressPrefixes = this.SourceAddressPrefixes;
            if (vSourceAddressPrefixes == null)
                this.SourceAddressPrefixes = vSourceAddressPrefixes = new ObservableCollection<string>();
            vSourceAddressPrefixes.Clear();
            if (other.SourceAddressPrefixes != null)
            {
              foreach(var item in other.SourceAddressPrefixes)
                vSourceAddressPrefixes.Add(item);
            }
        
            this.EditFlags = CopyProperty<int?>(other.EditFlags);
        }

        /// <summary>
        /// Returns a new object initialized with this instance's properties. ONLY copies values for documented properties.
        /// ===============================================
        /// BEWARE this is an approximation! don't rely on memberwise copies produced by this function to be timely accurate.
        /// ===============================================
        /// </summary>
        /// <returns>An instance copied from this object.</returns>
        public virtual AzureSecurityRule Copy()
        {
            // The clone starts with null collections, so CopyFrom creates fresh ones. The clone
            // never shares a collection with this instance, and it starts with no PropertyChanged
            // subscribers.
            var clone = new AzureSecurityRule();
            clone.CopyFrom(this);
            return clone;
        }

        /// <summary>
        /// Implementing INotifyPropertyChanged interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires when any property of this instance changes.
        /// </summary>
        /// <param name="propertyName">The name of the property which changed.</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Taking a local copy means a handler removed on another thread between the check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds for any combination of values,
            // including all nulls.
            yield break;
        }
    }
}
