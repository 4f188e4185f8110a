using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
        
namespace Valrotia.NancyApi.Model
{ 
    [DataContract]
    public partial class ImportColumnConfig
        :  IEquatable<ImportColumnConfig>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    { 
        /// <summary>
        /// Gets or Sets ColumnName
        /// </summary>
        [DataMember(Name="ColumnName", EmitDefaultValue=false)]
        public string ColumnName { 
            get{ return _ColumnName;}
            set
            {
                // The comparison is ordinal, so "Col" and "col" count as different and a change of
                // case alone raises PropertyChanged. Null to null does not.
                if (string.Equals(_ColumnName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ColumnName = value;
                OnPropertyChanged("ColumnName");
            }
        }
        private string _ColumnName;

        /// <summary>
        /// Gets or Sets FileColumnHeader
        /// </summary>
        [DataMember(Name="FileColumnHeader", EmitDefaultValue=false)]
        public string FileColumnHeader { 
            get{ return _FileColumnHeader;}
            set
            {
                if (string.Equals(_FileColumnHeader, value, StringComparison.Ordinal))
                {
                    return;
                }
                _FileColumnHeader = value;
                OnPropertyChanged("FileColumnHeader");
            }
        }
        private string _FileColumnHeader;

        /// <summary>
        /// Gets or Sets Example
        /// </summary>
        [DataMember(Name="Example", EmitDefaultValue=false)]
        public string Example { 
            get{ return _Example;}
            set
            {
                if (string.Equals(_Example, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Example = value;
                OnPropertyChanged("Example");
            }
        }
        private string _Example;

        /// <summary>
        /// Gets or Sets ColumnNumber
        /// </summary>
        [DataMember(Name="ColumnNumber", EmitDefaultValue=false)]
        public int? ColumnNumber { 
            get{ return _ColumnNumber;}
            set
            {
                // Null and 0 are different values here, so clearing a column number of 0 to null
                // raises PropertyChanged.
                if (System.Nullable.Equals(_ColumnNumber, value))
                {
                    return;
                }
                _ColumnNumber = value;
                OnPropertyChanged("ColumnNumber");
            }
        }
        private int? _ColumnNumber;


        /// <summary>
        /// Initializes a new instance of the <see cref="ImportColumnConfig" /> class.
        /// </summary>
        public ImportColumnConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportColumnConfig" /> class.
        /// </summary>
        public ImportColumnConfig(string ColumnName = default(string), string FileColumnHeader = default(string), string Example = default(string), int? ColumnNumber = default(int?))
        {
            // No handler is attached during construction, so these assignments notify nobody.
            this.ColumnName = ColumnName;
            this.FileColumnHeader = FileColumnHeader;
            this.Example = Example;
            this.ColumnNumber = ColumnNumber;
        }
        
        
        
        
        
        

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ImportColumnConfig {\n");
            // StringBuilder.Append of a null string adds nothing, so a null property prints as its
            // label with nothing after the colon.
            sb.Append("  ColumnName: ").Append(ColumnName).Append("\n");
            sb.Append("  FileColumnHeader: ").Append(FileColumnHeader).Append("\n");
            sb.Append("  Example: ").Append(Example).Append("\n");
            sb.Append("  ColumnNumber: ").Append(ColumnNumber).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null strings and a null ColumnNumber are left out of the JSON because of
            // EmitDefaultValue=false. A ColumnNumber of 0 is still written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        // Override Equals() so we can compare objects for equality
        public override bool Equals(object obj)
        {
            return Equals(obj as ImportColumnConfig);
        }

        public virtual bool Equals(ImportColumnConfig other)
        {
            if (other == null)
            {
                return false;
            }
            // This is reference equality, so two configs naming the same column and number are
            // unequal unless they are the same object.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private T CopyProperty<T>(T other)
        {
            if (other == null)
            {
                return other;
            }
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }
            // Every property of this class is a string or an int?, so all values return here
            // unchanged. Sharing a string reference cannot let one copy alter the other, because
            // strings are immutable.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return other;
            }
            var copiedProperty = (dynamic) other;
            // since we don't know the exact type of the property we need to invoke the Copy method through the DLR dynamic
            return copiedProperty.Copy();
        }


        // Allows deep copy
        public virtual void CopyFrom(ImportColumnConfig other)
        {
            // other must not be null. The setters run, so a subscriber on this instance hears only
            // about the fields that change.
            ColumnName = CopyProperty(other.ColumnName);
            FileColumnHeader = CopyProperty(other.FileColumnHeader);
            Example = CopyProperty(other.Example);
            ColumnNumber = CopyProperty(other.ColumnNumber);
        }

        public virtual ImportColumnConfig Copy()
        {
            // The new instance starts with no PropertyChanged subscribers. Handlers on the source
            // are not carried over.
            var copiedProperty = new ImportColumnConfig();
            copiedProperty.CopyFrom(this);
            return copiedProperty;
        }

        // Event for property Changes
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local keeps the check and the call on one delegate if a
            // handler is removed concurrently.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No cross-field checks are made, so a missing ColumnName or ColumnNumber passes
            // validation.
            yield break;
        }
    }

}
