/*
 * Describes one permission definition as a data-contract model with eight string properties: an
 * id, category id and name, permission name, combine type, data type, value and description. Each
 * setter notifies PropertyChanged listeners only on a real change. An instance is filled by the
 * constructor, by the setters or by a serializer, and is read back as debug text, indented JSON or
 * a separate copy. Copy creates an empty object and runs CopyFrom, which routes each value through
 * CopyProperty. Since every field is a string, each value is taken over as is.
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
    /// Only DataMember-marked properties are serialized. With EmitDefaultValue false, data-contract
    /// output omits properties that are still null.
    /// </summary>
    [DataContract]
    public class SecurityPermission : IEquatable<SecurityPermission>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        private string _ID;
        private string _CategoryID;
        private string _CatName;
        private string _PermName;
        private string _CombineType;
        private string _DataType;
        private string _Value;
        private string _Description;

        public SecurityPermission() { }
        /// <summary>
        /// All parameters are optional and default to null. For example, new SecurityPermission(ID:
        /// "p7", PermName: "Read") sets two properties and leaves six null.
        /// </summary>
        public SecurityPermission(string ID = default(string), string CategoryID = default(string), string CatName = default(string), string PermName = default(string), string CombineType = default(string), string DataType = default(string), string Value = default(string), string Description = default(string))
        {
            this.ID = ID;
            this.CategoryID = CategoryID;
            this.CatName = CatName;
            this.PermName = PermName;
            this.CombineType = CombineType;
            this.DataType = DataType;
            this.Value = Value;
            this.Description = Description;
        }
        
        [DataMember(Name="ID", EmitDefaultValue=false)]
        public string ID
        {
            get { return _ID; }
            set
            {
                // Comparison is ordinal and case-sensitive, and a repeated value or null over null
                // returns early without an event.
                if (string.Equals(_ID, value, StringComparison.Ordinal))
                    return;
                _ID = value;
                OnPropertyChanged("ID");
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
        /// Nulls append nothing, so an unset property shows as "  CatName: " followed directly by
        /// the newline.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class SecurityPermission {\n");
            sb.Append("  ID: ").Append(ID).Append("\n");
            sb.Append("  CategoryID: ").Append(CategoryID).Append("\n");
            sb.Append("  CatName: ").Append(CatName).Append("\n");
            sb.Append("  PermName: ").Append(PermName).Append("\n");
            sb.Append("  CombineType: ").Append(CombineType).Append("\n");
            sb.Append("  DataType: ").Append(DataType).Append("\n");
            sb.Append("  Value: ").Append(Value).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Json.NET uses the DataContract and DataMember attributes here, so the JSON names match
        /// the DataMember names.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityPermission);
        }

        /// <summary>
        /// Falls through to object.Equals, so two instances with identical values compare unequal
        /// unless they are the same object.
        /// </summary>
        public virtual bool Equals(SecurityPermission other)
        {
            if (other == null) { return false; }
            return base.Equals(other);
        }

        /// <summary>
        /// The reference-based hash agrees with the reference-based Equals above.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// For this type every argument is a string or null, so the early returns always apply and
        /// the dynamic Copy branch is not reached from CopyFrom.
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
        /// Each differing value raises its own PropertyChanged on this instance. A null other
        /// throws a NullReferenceException before anything is assigned.
        /// </summary>
        public virtual void CopyFrom(SecurityPermission other)
        {
            ID = CopyProperty(other.ID);
            CategoryID = CopyProperty(other.CategoryID);
            CatName = CopyProperty(other.CatName);
            PermName = CopyProperty(other.PermName);
            CombineType = CopyProperty(other.CombineType);
            DataType = CopyProperty(other.DataType);
            Value = CopyProperty(other.Value);
            Description = CopyProperty(other.Description);
        }

        /// <summary>
        /// The new instance starts empty, so every non-null value in this instance counts as a
        /// change during CopyFrom. No listener is attached yet to observe those changes.
        /// </summary>
        public virtual SecurityPermission Copy()
        {
            var copy = new SecurityPermission();
            copy.CopyFrom(this);
            return copy;
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the delegate to a local guards against the last subscriber leaving between the
        /// check and the call.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null) { handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName)); }
        }
        /// <summary>
        /// Yields nothing, so validation always succeeds for this type.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
