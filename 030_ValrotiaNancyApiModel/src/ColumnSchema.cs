using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;


namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Column schema Information
    /// </summary>
    [DataContract]
        public class ColumnSchema : IEquatable<ColumnSchema>, IValidatableObject, INotifyPropertyChanged
    { 
        private string _Colname;

        private int? _Coltype;

        private string _Coltypename;

        private bool? _IsKey;

        private int? _Collength;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnSchema" /> class.
        /// </summary>

        public ColumnSchema()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnSchema" /> class.
        /// </summary>

        public ColumnSchema(string Colname = null, int? Coltype = null, string Coltypename = null, bool? IsKey = null, int? Collength = null)
        {
            this.Colname = Colname;
            this.Coltype = Coltype;
            this.Coltypename = Coltypename;
            this.IsKey = IsKey;
            this.Collength = Collength;
        }
        
        /// <summary>
        /// Gets or Sets Colname
        /// </summary>
        [DataMember(Name="Colname", EmitDefaultValue=false)]
        public string Colname
        {
            get{ return _Colname;}
            set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and notifies.
                if (string.Equals(_Colname, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Colname = value;
                OnPropertyChanged("Colname");
            }
        }

        /// <summary>
        /// Gets or Sets Coltype
        /// </summary>
        [DataMember(Name="Coltype", EmitDefaultValue=false)]
        public int? Coltype
        {
            get{ return _Coltype;}
            set
            {
                // This is a lifted comparison: null equals null, but null and 0 differ, so
                // switching between them notifies.
                if (_Coltype == value)
                {
                    return;
                }
                _Coltype = value;
                OnPropertyChanged("Coltype");
            }
        }

        /// <summary>
        /// Gets or Sets Coltypename
        /// </summary>
        [DataMember(Name="Coltypename", EmitDefaultValue=false)]
        public string Coltypename
        {
            get{ return _Coltypename;}
            set
            {
                if (string.Equals(_Coltypename, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Coltypename = value;
                OnPropertyChanged("Coltypename");
            }
        }

        /// <summary>
        /// Gets or Sets IsKey
        /// </summary>
        [DataMember(Name="IsKey", EmitDefaultValue=false)]
        public bool? IsKey
        {
            get{ return _IsKey;}
            set
            {
                // bool? has three distinct states here: null, false and true. Any switch between
                // them notifies.
                if (_IsKey == value)
                {
                    return;
                }
                _IsKey = value;
                OnPropertyChanged("IsKey");
            }
        }

        /// <summary>
        /// Gets or Sets Collength
        /// </summary>
        [DataMember(Name="Collength", EmitDefaultValue=false)]
        public int? Collength
        {
            get{ return _Collength;}
            set
            {
                if (_Collength == value)
                {
                    return;
                }
                _Collength = value;
                OnPropertyChanged("Collength");
            }
        }
          
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ColumnSchema {\n");
            sb.Append("  Colname: ").Append(Colname).Append("\n");
            sb.Append("  Coltype: ").Append(Coltype).Append("\n");
            sb.Append("  Coltypename: ").Append(Coltypename).Append("\n");
            // A bool? value appends "True" or "False", and null appends nothing.
            sb.Append("  IsKey: ").Append(IsKey).Append("\n");
            sb.Append("  Collength: ").Append(Collength).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted because of EmitDefaultValue=false. The default of int? and
            // bool? is null, so Coltype 0, Collength 0 and IsKey false are still written. For
            // example, IsKey false gives "IsKey": false, while a null IsKey disappears.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as ColumnSchema);
        }

        /// <summary>
        /// Returns true if ColumnSchema instances are equal
        /// </summary>
        /// <param name="other">Instance of ColumnSchema to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ColumnSchema other)
        {
            if (other == null)
                return false;
                
            // Equality is object identity, so two schemas with identical column values are not
            // equal. The hash code follows the same rule.
            return 
                base.Equals(other);
        }


        
        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }  
        
        private T CopyProperty<T>(T other)
        {
            if (other == null)
                return other;

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // Strings, primitives and enums are returned as they are, since they are immutable or
            // copied by value.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
                return other;

            // Other types are cloned through a Copy() bound at runtime. A type lacking a public
            // parameterless Copy throws a RuntimeBinderException.
            return ((dynamic) other).Copy();
        }

        public virtual void CopyFrom(ColumnSchema other)
        {
            // other must not be null. Only values that differ raise PropertyChanged.
            Colname = CopyProperty(other.Colname);
            // A boxed int? or bool? reports its underlying primitive type, so these values return
            // before the dynamic Copy() call.
            Coltype = CopyProperty(other.Coltype);
            Coltypename = CopyProperty(other.Coltypename);
            IsKey = CopyProperty(other.IsKey);
            Collength = CopyProperty(other.Collength);
        }

        public virtual ColumnSchema Copy()
        {
            var copy = new ColumnSchema();
            copy.CopyFrom(this);
            return copy;
        }
        
        /// <summary>
        /// Property that raises notifications that a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so a concurrent unsubscribe cannot null it between
            // the check and the call.
            var propertyChanged = PropertyChanged;

            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No rules are checked, so validation always succeeds.
            yield break;
        }
    }
}
