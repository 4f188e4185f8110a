/*
 * Holds one permission entry for a security group as a data-contract model. It has ten nullable
 * values exposed through properties, and their setters raise PropertyChanged only when a value
 * actually changes. Values come in through the optional-argument constructor, the setters or a
 * serializer, and go out through ToString, ToJson or Copy. Copy builds an empty instance and pulls
 * every value across with CopyFrom, which passes each one through CopyProperty. Equality and
 * hashing come from object, so two instances with identical values are equal only when they are
 * the same reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// DataContract makes only the DataMember-marked properties part of the serialized shape. Each
    /// one keeps its property name on the wire, and with EmitDefaultValue false a null value is
    /// left out of data-contract output.
    /// </summary>
    [DataContract]
    public class SecurityGroupPermission : IEquatable<SecurityGroupPermission>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// These backing fields are written only through the properties below, so every change,
        /// including those made by the constructor and CopyFrom, passes the change check and the
        /// notification.
        /// </summary>
        private string _GroupID;
        private string _PermName;
        private string _CatName;
        private string _PermissionID;
        private string _CategoryID;
        private bool? _IsSelected;
        private string _CombineType;
        private string _DataType;
        private string _Value;
        private string _Description;

        public SecurityGroupPermission() { }
        /// <summary>
        /// Every parameter defaults to null, so callers can pass any subset by name. For example,
        /// new SecurityGroupPermission(GroupID: "g1") leaves the other nine properties null. The
        /// assignments go through the setters, but the event has no subscribers yet.
        /// </summary>
        public SecurityGroupPermission(string GroupID = default(string), string PermName = default(string), string CatName = default(string), string PermissionID = default(string), string CategoryID = default(string), bool? IsSelected = default(bool?), string CombineType = default(string), string DataType = default(string), string Value = default(string), string Description = default(string))
        {
            this.GroupID = GroupID;
            this.PermName = PermName;
            this.CatName = CatName;
            this.PermissionID = PermissionID;
            this.CategoryID = CategoryID;
            this.IsSelected = IsSelected;
            this.CombineType = CombineType;
            this.DataType = DataType;
            this.Value = Value;
            this.Description = Description;
        }
        
        [DataMember(Name="GroupID", EmitDefaultValue=false)]
        public string GroupID
        {
            get { return _GroupID; }
            set
            {
                // An ordinal comparison counts "Admin" versus "admin" as a change. Null equals
                // null, so assigning null to an unset property raises nothing.
                if (string.Equals(_GroupID, value, StringComparison.Ordinal))
                    return;
                _GroupID = value;
                OnPropertyChanged("GroupID");
            }
        }
        
        [DataMember(Name="PermName", EmitDefaultValue=false)]
        public string PermName
        {
            get { return _PermName; }
            set
            {
                if (string.Equals(_PermName, value, StringComparison.Ordinal))
                    return;
                _PermName = value;
                OnPropertyChanged("PermName");
            }
        }
        
        [DataMember(Name="CatName", EmitDefaultValue=false)]
        public string CatName
        {
            get { return _CatName; }
            set
            {
                if (string.Equals(_CatName, value, StringComparison.Ordinal))
                    return;
                _CatName = value;
                OnPropertyChanged("CatName");
            }
        }
        
        [DataMember(Name="PermissionID", EmitDefaultValue=false)]
        public string PermissionID
        {
            get { return _PermissionID; }
            set
            {
                if (string.Equals(_PermissionID, value, StringComparison.Ordinal))
                    return;
                _PermissionID = value;
                OnPropertyChanged("PermissionID");
            }
        }
        
        [DataMember(Name="CategoryID", EmitDefaultValue=false)]
        public string CategoryID
        {
            get { return _CategoryID; }
            set
            {
                if (string.Equals(_CategoryID, value, StringComparison.Ordinal))
                    return;
                _CategoryID = value;
                OnPropertyChanged("CategoryID");
            }
        }
        
        [DataMember(Name="IsSelected", EmitDefaultValue=false)]
        public bool? IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // The static object.Equals compares the nullable values: null against null is no
                // change, null against false is a change, and true against true is no change.
                if (Equals(_IsSelected, value))
                    return;
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        
        [DataMember(Name="CombineType", EmitDefaultValue=false)]
        public string CombineType
        {
            get { return _CombineType; }
            set
            {
                if (string.Equals(_CombineType, value, StringComparison.Ordinal))
                    return;
                _CombineType = value;
                OnPropertyChanged("CombineType");
            }
        }
        
        [DataMember(Name="DataType", EmitDefaultValue=false)]
        public string DataType
        {
            get { return _DataType; }
            set
            {
                if (string.Equals(_DataType, value, StringComparison.Ordinal))
                    return;
                _DataType = value;
                OnPropertyChanged("DataType");
            }
        }
        
        [DataMember(Name="Value", EmitDefaultValue=false)]
        public string Value
        {
            get { return _Value; }
            set
            {
                if (string.Equals(_Value, value, StringComparison.Ordinal))
                    return;
                _Value = value;
                OnPropertyChanged("Value");
            }
        }
        
        [DataMember(Name="Description", EmitDefaultValue=false)]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (string.Equals(_Description, value, StringComparison.Ordinal))
                    return;
                _Description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Builds multi-line debug text with one "  Name: value" line per property. A null value
        /// appends nothing and leaves, for example, "  Value: \n"; IsSelected prints as True or
        /// False.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SecurityGroupPermission {\n");
            sb.Append("  GroupID: ").Append(GroupID).Append("\n");
            sb.Append("  PermName: ").Append(PermName).Append("\n");
            sb.Append("  CatName: ").Append(CatName).Append("\n");
            sb.Append("  PermissionID: ").Append(PermissionID).Append("\n");
            sb.Append("  CategoryID: ").Append(CategoryID).Append("\n");
            sb.Append("  IsSelected: ").Append(IsSelected).Append("\n");
            sb.Append("  CombineType: ").Append(CombineType).Append("\n");
            sb.Append("  DataType: ").Append(DataType).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Json.NET follows the DataContract attributes, so only the DataMember properties are
        /// written, under their DataMember names and with indentation.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityGroupPermission);
        }

        /// <summary>
        /// After the null check this defers to object.Equals, which is reference identity. So a
        /// Copy() of an instance is not equal to it, even though every value matches.
        /// </summary>
        public virtual bool Equals(SecurityGroupPermission other)
        {
            if (other == null) { return false; }
            return base.Equals(other);
        }

        /// <summary>
        /// Uses the identity-based hash to stay consistent with Equals. Instances therefore act as
        /// dictionary or set keys by reference only.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Null, strings, primitives and enums come back unchanged, and strings are immutable. Any
        /// other type must have a parameterless Copy method, which is found at run time through
        /// dynamic. A bool? that holds a value is boxed as bool, so it returns at the primitive
        /// check.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if ((object)other == null) { return other; }
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null) { type = Nullable.GetUnderlyingType(type); }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) { return other; }
            return (T)(other as dynamic).Copy();
        }

        /// <summary>
        /// Assigns through the setters, so this instance raises PropertyChanged once for each
        /// property whose value differs from other's. Passing a null other throws on the first
        /// read.
        /// </summary>
        public virtual void CopyFrom(SecurityGroupPermission other)
        {
            GroupID = CopyProperty(other.GroupID);
            PermName = CopyProperty(other.PermName);
            CatName = CopyProperty(other.CatName);
            PermissionID = CopyProperty(other.PermissionID);
            CategoryID = CopyProperty(other.CategoryID);
            IsSelected = CopyProperty(other.IsSelected);
            CombineType = CopyProperty(other.CombineType);
            DataType = CopyProperty(other.DataType);
            Value = CopyProperty(other.Value);
            Description = CopyProperty(other.Description);
        }

        /// <summary>
        /// The fresh target has no subscribers, so the copied values raise no visible events. The
        /// result shares no mutable state with the original.
        /// </summary>
        public virtual SecurityGroupPermission Copy()
        {
            var copy = new SecurityGroupPermission();
            copy.CopyFrom(this);
            return copy;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is read into a local before the null check, so a subscriber removed in
        /// between cannot cause a call through null. The method is virtual, so a subclass sees
        /// every change notification, including those raised during construction.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null) { handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        }
        /// <summary>
        /// An empty iterator, so this object itself never adds a validation error.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
