/*
 * Holds one user's membership in a security group as four optional values that serialize under
 * their own names and raise PropertyChanged whenever a setter stores a different value. Copy
 * builds a blank instance and CopyFrom fills it through the setters. Equality and hashing fall
 * back to object identity, so two instances holding the same values still compare unequal.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Runtime;
using System.Xml;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.CSharp;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.ComponentModel;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Only members marked DataMember are serialized, and with EmitDefaultValue false a null value
    /// is left out of the output rather than written as null.
    /// </summary>
    [DataContract]
    public class SecurityUserGroupMembership: IEquatable<SecurityUserGroupMembership>, IValidatableObject, INotifyPropertyChanged
    { 
        private string _GroupName;
        private string _GroupID;
        private string _UserID;
        private bool? _IsSelected;


        public SecurityUserGroupMembership() { }

        /// <summary>
        /// Assigns through the setters, so each non-null argument raises PropertyChanged, though no
        /// handler can be attached yet; a call with no arguments binds to the parameterless
        /// constructor instead.
        /// </summary>
        public SecurityUserGroupMembership(string GroupName = null, string GroupID = null, string UserID = null, bool? IsSelected = null)
        {
            this.GroupName = GroupName;
            this.GroupID = GroupID;
            this.UserID = UserID;
            this.IsSelected = IsSelected;
        }

        [DataMember(Name="GroupName", EmitDefaultValue=false)]
        public string GroupName { 
    get { return _GroupName; } 
    set {
        // Ordinal comparison treats a case change such as "admin" to "Admin" as a change that
        // raises the event, while assigning the same text, or null over null, raises nothing.
        if (!System.String.Equals(_GroupName, value, System.StringComparison.Ordinal))
        {
            _GroupName = value;
            OnPropertyChanged("GroupName");
        }
    } }
        [DataMember(Name="GroupID", EmitDefaultValue=false)]
        public string GroupID { 
    get { return _GroupID; } 
    set {
        if (!System.String.Equals(_GroupID, value, System.StringComparison.Ordinal))
        {
            _GroupID = value;
            OnPropertyChanged("GroupID");
        }
    } }
        [DataMember(Name="UserID", EmitDefaultValue=false)]
        public string UserID { 
    get { return _UserID; } 
    set {
        if (!System.String.Equals(_UserID, value, System.StringComparison.Ordinal))
        {
            _UserID = value;
            OnPropertyChanged("UserID");
        }
    } }
        [DataMember(Name="IsSelected", EmitDefaultValue=false)]
        public bool? IsSelected { 
    get { return _IsSelected; } 
    set {
        // Nullable.Equals treats two nulls as equal and otherwise compares the values, so true
        // over true raises no event but null to false does.
        if (!System.Nullable.Equals(_IsSelected, value))
        {
            _IsSelected = value;
            OnPropertyChanged("IsSelected");
        }
    } }


        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SecurityUserGroupMembership {\n");

            sb.Append("  GroupName: ").Append(GroupName).Append("\n");
            sb.Append("  GroupID: ").Append(GroupID).Append("\n");
            sb.Append("  UserID: ").Append(UserID).Append("\n");
            // A null flag appends nothing, giving "  IsSelected: " followed by the newline, while
            // true appends "True".
            sb.Append("  IsSelected: ").Append(IsSelected).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
          return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {

            return this.Equals(obj as SecurityUserGroupMembership);
        }

        /// <summary>
        /// Returns true if SecurityUserGroupMembership instances are equal
        /// </summary>
        /// <param name="other">Instance of SecurityUserGroupMembership to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(SecurityUserGroupMembership other)
        {
            if (other == null)
                return false;

            // base.Equals is reference equality here, so this is true only when other is this same
            // instance.
            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash is identity-based like Equals, so it does not change when properties are
            // set.
            return
                base.GetHashCode(); 
        }

        /// <summary>
        /// Returns null, primitives, enums and strings unchanged and, for any other type, calls
        /// that type's Copy method bound at run time through dynamic, which throws if no such
        /// method exists.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;
            Type _type = other.GetType(); 

            if (Nullable.GetUnderlyingType(_type) != null)
                _type = Nullable.GetUnderlyingType(_type);
            if (_type.IsPrimitive || _type.IsEnum || _type == typeof(string))
                return other;

            return (T) ((dynamic)other).Copy();
        }

       /// <summary>
        /// Perform a (shallow) copy of an object of type <see cref="SecurityUserGroupMembership"/> 
        /// </summary>
        public virtual void CopyFrom(SecurityUserGroupMembership other)
        {
             // other must not be null; only properties whose values differ from the source raise
             // PropertyChanged.
             GroupName = CopyProperty(other.GroupName);
             GroupID = CopyProperty(other.GroupID);
             UserID = CopyProperty(other.UserID);
             IsSelected = CopyProperty(other.IsSelected);
        }

        /// <summary>
        /// Create a (shallow) copy of this object of type <see cref="SecurityUserGroupMembership"/>.
        /// </summary>
        /// <returns>A copy of this <see cref="SecurityUserGroupMembership" /> instance.</returns>
        public virtual SecurityUserGroupMembership Copy()
        {
            var _result = new SecurityUserGroupMembership();
            _result.CopyFrom(this);
            return _result;
        }
        
        /// PROPERTY CHANGED
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When property changed, notify observers. 
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
           // Reading the event into a local keeps the null check and the call on the same delegate
           // even if a handler is removed in between.
           var handler = PropertyChanged;
           if (handler != null)
               handler(this, new PropertyChangedEventArgs(propertyName));
        }
             /// <summary>
             /// Yields no results, so validation always reports this object as valid.
             /// </summary>
             IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        { yield break; }
    }
}
