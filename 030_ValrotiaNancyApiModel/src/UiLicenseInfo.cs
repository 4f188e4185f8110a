/* 
 * Dynamic Node
 *
 * Dynamic Node API
 *
 * OpenAPI spec version: 1.0.0
 */

using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// UiLicenseInfo
    /// </summary>
    [DataContract]
    public class UiLicenseInfo : IEquatable<UiLicenseInfo>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UiLicenseInfo" /> class.
        /// </summary>
        public UiLicenseInfo() {}
        /// <summary>
        /// Initializes a new instance of the <see cref="UiLicenseInfo" /> class.
        /// </summary>
        /// <param name="OsType">OsType.</param>
        /// <param name="Suffix">Suffix.</param>
        /// <param name="Types">Types.</param>
        /// <param name="Keys">Keys.</param>
        public UiLicenseInfo(int? OsType = default(int?), string Suffix = default(string), ObservableCollection<UiLicenseType> Types = default(ObservableCollection<UiLicenseType>), ObservableCollection<UiLicenseKey> Keys = default(ObservableCollection<UiLicenseKey>))
        {
            // No handler can be attached yet, so these assignments raise nothing, and null
            // arguments leave the fields untouched.
            this.OsType = OsType;
            this.Suffix = Suffix;
            this.Types = Types;
            this.Keys = Keys;
        }

        /// <summary>
        /// Gets or Sets OsType
        /// </summary>
        [DataMember(Name="OsType", EmitDefaultValue=false)]
        public int? OsType
        {
            get
            {
                return _OsType;
            }
            set
            {
                // Boxed int? values compare by value, so assigning 2 over 2 raises nothing.
                if (Equals(_OsType, value))
                {
                    return;
                }
                _OsType = value;
                OnPropertyChanged("OsType");
            }
        }
        private int? _OsType;

        /// <summary>
        /// Gets or Sets Suffix
        /// </summary>
        [DataMember(Name="Suffix", EmitDefaultValue=false)]
        public string Suffix
        {
            get
            {
                return _Suffix;
            }
            set
            {
                // The comparison is ordinal and case-sensitive, so "X" over "x" raises
                // PropertyChanged.
                if (string.Equals(_Suffix, value, StringComparison.Ordinal))
                {
                    return;
                }
                _Suffix = value;
                OnPropertyChanged("Suffix");
            }
        }
        private string _Suffix;

        /// <summary>
        /// Gets or Sets Types
        /// </summary>
        [DataMember(Name="Types", EmitDefaultValue=false)]
        public ObservableCollection<UiLicenseType> Types
        {
            get
            {
                return _Types;
            }
            set
            {
                // This is reference identity. An equal but distinct list still raises, and
                // in-place edits to the current list raise nothing here.
                if (Equals(_Types, value))
                {
                    return;
                }
                _Types = value;
                OnPropertyChanged("Types");
            }
        }
        private ObservableCollection<UiLicenseType> _Types;

        /// <summary>
        /// Gets or Sets Keys
        /// </summary>
        [DataMember(Name="Keys", EmitDefaultValue=false)]
        public ObservableCollection<UiLicenseKey> Keys
        {
            get
            {
                return _Keys;
            }
            set
            {
                // This follows the same reference rule as Types.
                if (Equals(_Keys, value))
                {
                    return;
                }
                _Keys = value;
                OnPropertyChanged("Keys");
            }
        }
        private ObservableCollection<UiLicenseKey> _Keys;

        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class UiLicenseInfo {\n");
            sb.Append("  OsType: ").Append(OsType).Append("\n");
            sb.Append("  Suffix: ").Append(Suffix).Append("\n");
            // Collections append their type name, not their elements.
            sb.Append("  Types: ").Append(Types).Append("\n");
            sb.Append("  Keys: ").Append(Keys).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted from the JSON because EmitDefaultValue is false, and the
            // event is not written because it has no DataMember.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as UiLicenseInfo);
        }

        /// <summary>
        /// Returns true if UiLicenseInfo instances are equal
        /// </summary>
        /// <param name="other">Instance of UiLicenseInfo to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(UiLicenseInfo other)
        {
            // Equality and GetHashCode are reference identity from object. Instances with
            // identical fields are unequal.
            if (other == null)
            {
                return false;
            }

            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a deep copy of the given object or value
        /// Simple properties are copied over, but nested properties are only
        /// copied over if they are of object type that has a Copy() method.
        /// </summary>
        /// <param name="other">Any type of value or object</param>
        /// <returns>Deep copy of the given instance</returns>
        private T CopyProperty<T>(T other)
        {
            // pass through primitive types
            if (other == null)
            {
                return other;
            }

            var type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // OsType and Suffix are returned unchanged. Any other type needs a Copy() resolved at
            // run time, or RuntimeBinderException is thrown.
            if (type.IsPrimitive || type.IsEnum || type == typeof (string))
            {
                return other;
            }
            
            return (T)((dynamic) other).Copy();
        }

        /// <summary>
        /// Sets all properties to be deep copies of another instance of object of same type,
        /// if the properties have a Copy() method defined, and are not primitive types.
        /// Properties without a Copy() are not touched.
        /// </summary>
        /// <param name="other">Instance of UiLicenseInfo to be copied.</param>
        public virtual void CopyFrom(UiLicenseInfo other)
        {
            // other must not be null. OsType and Suffix are set before the lists, so a failure
            // while copying a list leaves them already overwritten.
            OsType = CopyProperty(other.OsType);
            Suffix = CopyProperty(other.Suffix);
            
            // Types is refilled before Keys. If a Keys element is null, the NullReferenceException
            // leaves Types holding the new copies and Keys only partly filled.
            var types = Types;
            if (types == null)
                Types = types = new ObservableCollection<UiLicenseType>();
            types.Clear();
            if(other.Types != null)
                foreach (var _item in other.Types)
                    types.Add(_item.Copy());
            
            // Keys follows the same rules as Types. The existing list is reused, with a Reset and
            // then one Add per key. A null source list gives an empty list, and a null element
            // throws.
            var keys = Keys;
            if (keys == null)
                Keys = keys = new ObservableCollection<UiLicenseKey>();
            keys.Clear();
            if(other.Keys != null)
                foreach (var _item in other.Keys)
                    keys.Add(_item.Copy());
        }

        /// <summary>
        /// Returns a deep copy of this instance
        /// </summary>
        /// <returns>Deep copy of this instance</returns>
        public virtual UiLicenseInfo Copy()
        {
            // The copy always has non-null Types and Keys lists, even when this instance's are
            // null.
            var copy = new UiLicenseInfo();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Event fires whenever a property changes on this object.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call the PropertyChangedEventHandler with given propertyName
        /// </summary>
        /// <param name="propertyName">Name of updated property</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy avoids a null reference if the last handler is removed between the
            // check and the call.
            var propertyChanged = PropertyChanged;
            if(propertyChanged != null)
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
            // No rules are checked, so validation always succeeds.
            yield break;
        }
    }

}
