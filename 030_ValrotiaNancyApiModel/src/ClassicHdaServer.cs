using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using OpenAPIDateConverter = Valrotia.NancyApi.Client.OpenAPIDateConverter;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Model of one history server. Its four members are plain strings, and each setter raises
    /// PropertyChanged only on an actual ordinal change.
    /// </summary>
    [DataContract]
    public class ClassicHdaServer :  IEquatable<ClassicHdaServer>, IValidatableObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // probably better to use default INotifyPropertyChange implementation 
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call working on the
            // same list of subscribers, even if one unsubscribes concurrently.
            PropertyChangedEventHandler handler = this.PropertyChanged; 
            if(handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaServer" /> class.
        /// </summary>
        public ClassicHdaServer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicHdaServer" /> class.
        /// </summary>
        /// <param name="Appid">Appid.</param>
        /// <param name="Url">Url.</param>
        /// <param name="Name">Name.</param>
        /// <param name="Guid">Guid.</param>
        public ClassicHdaServer(string Appid = default(string), string Url = default(string), string Name = default(string), string Guid = default(string))
        {
            // These assignments run through the setters. Passing null leaves the field null and
            // raises nothing, because null equals the initial null.
            this.Appid = Appid;
            this.Url = Url;
            this.Name = Name;
            this.Guid = Guid;
        }

        /// <summary>
        /// Gets or Sets Appid
        /// </summary>
        [DataMember(Name="Appid", EmitDefaultValue=false)]
        public string Appid {
            get { return _Appid;}
            set
            {
                // Ordinal comparison counts a change of letter case as a change. "abc" replaced by
                // "ABC" raises "Appid".
                if (!string.Equals(_Appid, value, StringComparison.Ordinal))
                {
        		    _Appid = value;
        		    OnPropertyChanged("Appid");
                }
            }
        }
        private string _Appid;

        /// <summary>
        /// Gets or Sets Url
        /// </summary>
        [DataMember(Name="Url", EmitDefaultValue=false)]
        public string Url {
            get { return _Url;}
            set
            {
                if (!string.Equals(_Url, value, StringComparison.Ordinal))
                {
        		    _Url = value;
        		    OnPropertyChanged("Url");
                }
            }
        }
        private string _Url;

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name {
            get { return _Name;}
            set
            {
                if (!string.Equals(_Name, value, StringComparison.Ordinal))
                {
        		    _Name = value;
        		    OnPropertyChanged("Name");
                }
            }
        }
        private string _Name;

        /// <summary>
        /// Gets or Sets Guid
        /// </summary>
        [DataMember(Name="Guid", EmitDefaultValue=false)]
        public string Guid {
            get { return _Guid;}
            set
            {
                // Guid is held as a string, not a System.Guid, so the value is stored and compared
                // as given and its format is never checked.
                if (!string.Equals(_Guid, value, StringComparison.Ordinal))
                {
        		    _Guid = value;
        		    OnPropertyChanged("Guid");
                }
            }
        }
        private string _Guid;

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ClassicHdaServer {\n");
            sb.Append("  Appid: ").Append(Appid).Append("\n");
            sb.Append("  Url: ").Append(Url).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Guid: ").Append(Guid).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Null members are omitted because of EmitDefaultValue=false. A server with only Name
            // set produces a JSON object with just that field.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as ClassicHdaServer);
        }

        /// <summary>
        /// Returns true if ClassicHdaServer instances are equal
        /// </summary>
        /// <param name="other">Instance of ClassicHdaServer to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ClassicHdaServer other)
        {
            if (other == null)
                return false;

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
        /// All members of this class are strings, so in practice this returns its argument
        /// unchanged. The Copy branch is reached only if a non-primitive type is passed.
        /// </summary>
        private T CopyProperty<T>(T other)
        {
            if(other == null)
            {
                return other;
            }
            // The type is taken from the runtime value, not from T, so the branch chosen depends
            // on the actual object passed in.
            Type propType = other.GetType();
            if(Nullable.GetUnderlyingType(propType) != null)
            {
                propType = Nullable.GetUnderlyingType(propType);
            }

            if(propType.IsPrimitive || propType.IsEnum || propType == typeof(string))
            {
                return other;
            }
            else
            {
                return (T)((dynamic)other).Copy();
            }
        }

        /// <summary>
        /// Validate the properties based on DataAnnotations in the Swagger/OpenAPI specification
        /// </summary>
        /// <param name="validationContext"></param>
        /// <returns></returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
             yield break;
        }

        /// <summary>
        /// A function to copy the values from one object to another
        /// </summary>
        /// <param name="other">Object being copied from</param>
        public virtual void CopyFrom(ClassicHdaServer other)
        {
            // Setters decide the events. Copying from an instance with identical values raises no
            // PropertyChanged. A null other throws before any field is copied.
            Appid = this.CopyProperty(other.Appid);
            Url = this.CopyProperty(other.Url);
            Name = this.CopyProperty(other.Name);
            Guid = this.CopyProperty(other.Guid);
        }

        /// <summary>
        /// A function to create a copy of an object
        /// </summary>
        public virtual ClassicHdaServer Copy()
        {
            // The fresh instance has no subscribers, so copying into it raises no events. It
            // shares the same immutable string values as the source.
            ClassicHdaServer copiedThing = new ClassicHdaServer();
            copiedThing.CopyFrom(this);
            return copiedThing;
        }
    }
}
