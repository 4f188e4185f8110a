/*
 * Describes a group with an id, a name, an access value, a browse flag and a collection of allowed
 * data-domain entries, as a serializable model that signals changes. The setters raise
 * PropertyChanged only when a value really differs. Names are compared ordinally, and the
 * collection is compared by reference. CopyFrom copies the scalar values through those setters but
 * reuses and refills this instance's own collection with copies of the source items. Copy relies
 * on that path to produce a separate instance whose collection and items are independent of the
 * source. Equality is reference identity.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {

	[DataContract]
    public class OpcUaUserGroup : IEquatable<OpcUaUserGroup>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaUserGroup" /> class.
        /// </summary>
        public OpcUaUserGroup()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaUserGroup" /> class.
        /// </summary>
        public OpcUaUserGroup(int? Id = default(int?), string GroupName = null, int? AccessLevels = default(int?), bool? AllBrowse = default(bool?), ObservableCollection<OpcUaAllowedDataDomain> AllowedDataDomains = null)
        {
            this.Id = Id;
            this.GroupName = GroupName;
            this.AccessLevels = AccessLevels;
            this.AllBrowse = AllBrowse;
            this.AllowedDataDomains = AllowedDataDomains;
        }

        // Private backing field
        private int? _id;
        [DataMember(Name="Id", EmitDefaultValue=false)]
        public int? Id {
            get { return this._id;}
            set {
                if(Nullable.Equals(this._id, value)) 
                        return;
                    this._id = value;
                        OnPropertyChanged("Id");
            }
        }
        // Private backing field
        private string _groupName;
        [DataMember(Name="GroupName", EmitDefaultValue=false)]
        public string GroupName {
            get { return this._groupName;}
            set {
                // The comparison is ordinal and case-sensitive, so changing "Admin" to "admin"
                // raises PropertyChanged, while two nulls count as equal.
                if(string.Equals(this._groupName, value, StringComparison.Ordinal)) 
                        return;
                    this._groupName = value;
                        OnPropertyChanged("GroupName");
            }
        }
        // Private backing field
        private int? _accessLevels;
        [DataMember(Name="AccessLevels", EmitDefaultValue=false)]
        public int? AccessLevels {
            get { return this._accessLevels;}
            set {
                if(Nullable.Equals(this._accessLevels, value)) 
                        return;
                    this._accessLevels = value;
                        OnPropertyChanged("AccessLevels");
            }
        }
        // Private backing field
        private bool? _allBrowse;
        [DataMember(Name="AllBrowse", EmitDefaultValue=false)]
        public bool? AllBrowse {
            get { return this._allBrowse;}
            set {
                if(Nullable.Equals(this._allBrowse, value)) 
                        return;
                    this._allBrowse = value;
                        OnPropertyChanged("AllBrowse");
            }
        }
        // Private backing field
        private ObservableCollection<OpcUaAllowedDataDomain> _allowedDataDomains;
        [DataMember(Name="AllowedDataDomains", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaAllowedDataDomain> AllowedDataDomains {
            get { return this._allowedDataDomains;}
            set {
                // ObservableCollection does not override Equals, so this is a reference check.
                // Assigning a different collection with the same items still raises the event,
                // while adding to or removing from the current collection raises none here.
                if(object.Equals(this._allowedDataDomains, value)) 
                        return;
                    this._allowedDataDomains = value;
                        OnPropertyChanged("AllowedDataDomains");
            }
        }
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class OpcUaUserGroup {\n");
            sb.Append("  Id: ").Append(Id).Append("\n");
            sb.Append("  GroupName: ").Append(GroupName).Append("\n");
            sb.Append("  AccessLevels: ").Append(AccessLevels).Append("\n");
            sb.Append("  AllBrowse: ").Append(AllBrowse).Append("\n");
            // Append calls the collection's ToString, which gives its type name rather than its
            // items, and a null collection appends nothing.
            sb.Append("  AllowedDataDomains: ").Append(AllowedDataDomains).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as OpcUaUserGroup);
        }

        /// <summary>
        /// Returns true if OpcUaUserGroup instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaUserGroup to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaUserGroup other) {
            if (other == null)
                return false;

            // This is reference identity, so two groups with the same Id and name are not equal
            // unless they are one object.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            // Value types and strings are returned as they are, so only non-primitive values would
            // reach this dynamic Copy call.
            return (T)((dynamic)other).Copy();
        }
        public virtual void CopyFrom(OpcUaUserGroup other)
        {
            // A null other throws at this first read. The scalar values go through the setters and
            // raise events only when they change.
            this.Id = CopyProperty(other.Id);
            this.GroupName = CopyProperty(other.GroupName);
            this.AccessLevels = CopyProperty(other.AccessLevels);
            this.AllBrowse = CopyProperty(other.AllBrowse);
            // This instance's existing collection object is kept, so anyone holding or observing
            // it keeps the same reference. A new one is created only when none exists yet.
            var list = this.AllowedDataDomains;
            if (list == null)
                this.AllowedDataDomains = list = new ObservableCollection<OpcUaAllowedDataDomain>();
            // After the clear, a null source collection leaves this group with an empty
            // collection, not null. If this and other share the same collection object, the clear
            // also empties the source, and nothing is added back.
            list.Clear();
            if(other.AllowedDataDomains != null) {
                foreach (var item in other.AllowedDataDomains)
                {
                    // Each entry is copied with its own Copy, so edits to the copy's items do not
                    // reach the source. A null entry in the source throws here.
                    list.Add(item.Copy());
                }
            }
        }
        public virtual OpcUaUserGroup Copy()
        {
            var other = new OpcUaUserGroup();
            // The fresh instance starts with a null collection, so CopyFrom creates a new one for
            // it and the copy never shares a list with the source.
            other.CopyFrom(this);
            return other;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            var ev = PropertyChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
