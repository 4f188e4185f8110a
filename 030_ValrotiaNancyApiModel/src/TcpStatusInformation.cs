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
    /// TcpStatusInformation
    /// </summary>
    [DataContract]
    public class TcpStatusInformation : IEquatable<TcpStatusInformation>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcpStatusInformation" /> class.
        /// </summary>
        public TcpStatusInformation() {}
        /// <summary>
        /// Initializes a new instance of the <see cref="TcpStatusInformation" /> class.
        /// </summary>
        /// <param name="PlainConnectionCount">PlainConnectionCount.</param>
        /// <param name="SslConnectionCount">SslConnectionCount.</param>
        /// <param name="ClientStatusList">ClientStatusList.</param>
        public TcpStatusInformation(int? PlainConnectionCount = default(int?), int? SslConnectionCount = default(int?), ObservableCollection<ClientConnectionStatus> ClientStatusList = default(ObservableCollection<ClientConnectionStatus>))
        {
            // Assigning through the setters keeps one path for storing values. No handler can be
            // attached during construction, so nothing is raised here, and a null argument matches
            // the null field and is skipped.
            this.PlainConnectionCount = PlainConnectionCount;
            this.SslConnectionCount = SslConnectionCount;
            this.ClientStatusList = ClientStatusList;
        }

        /// <summary>
        /// Gets or Sets PlainConnectionCount
        /// </summary>
        [DataMember(Name="PlainConnectionCount", EmitDefaultValue=false)]
        public int? PlainConnectionCount
        {
            get
            {
                return _PlainConnectionCount;
            }
            set
            {
                // Equals on boxed int? compares values, so assigning 5 over 5 raises no
                // PropertyChanged, while null over 5 does.
                if (Equals(_PlainConnectionCount, value))
                {
                    return;
                }
                _PlainConnectionCount = value;
                OnPropertyChanged("PlainConnectionCount");
            }
        }
        private int? _PlainConnectionCount;

        /// <summary>
        /// Gets or Sets SslConnectionCount
        /// </summary>
        [DataMember(Name="SslConnectionCount", EmitDefaultValue=false)]
        public int? SslConnectionCount
        {
            get
            {
                return _SslConnectionCount;
            }
            set
            {
                if (Equals(_SslConnectionCount, value))
                {
                    return;
                }
                _SslConnectionCount = value;
                OnPropertyChanged("SslConnectionCount");
            }
        }
        private int? _SslConnectionCount;

        /// <summary>
        /// Gets or Sets ClientStatusList
        /// </summary>
        [DataMember(Name="ClientStatusList", EmitDefaultValue=false)]
        public ObservableCollection<ClientConnectionStatus> ClientStatusList
        {
            get
            {
                return _ClientStatusList;
            }
            set
            {
                // ObservableCollection does not override Equals, so this checks reference
                // identity. A different list with the same items still raises, and adding to or
                // removing from the current list raises nothing here; that is only seen through
                // the list's own CollectionChanged.
                if (Equals(_ClientStatusList, value))
                {
                    return;
                }
                _ClientStatusList = value;
                OnPropertyChanged("ClientStatusList");
            }
        }
        private ObservableCollection<ClientConnectionStatus> _ClientStatusList;

        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class TcpStatusInformation {\n");
            sb.Append("  PlainConnectionCount: ").Append(PlainConnectionCount).Append("\n");
            sb.Append("  SslConnectionCount: ").Append(SslConnectionCount).Append("\n");
            // Appending a collection writes its type name, not its items. A null count appends
            // nothing, giving "  PlainConnectionCount: " followed by the newline.
            sb.Append("  ClientStatusList: ").Append(ClientStatusList).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Newtonsoft.Json honours the DataContract attributes. Only DataMember properties are
            // written, so the event is left out, and EmitDefaultValue=false drops null values
            // rather than writing null.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as TcpStatusInformation);
        }

        /// <summary>
        /// Returns true if TcpStatusInformation instances are equal
        /// </summary>
        /// <param name="other">Instance of TcpStatusInformation to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(TcpStatusInformation other)
        {
            // Equality is reference identity inherited from object, so two instances holding the
            // same counts and list are not equal. GetHashCode below matches this, which keeps the
            // pair consistent for dictionaries and sets.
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

            // int? and string values are returned as they are. Any other type must expose a Copy()
            // reachable at run time, or the dynamic call throws RuntimeBinderException; that call
            // needs Microsoft.CSharp.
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
        /// <param name="other">Instance of TcpStatusInformation to be copied.</param>
        public virtual void CopyFrom(TcpStatusInformation other)
        {
            // other must not be null; this first read throws NullReferenceException.
            PlainConnectionCount = CopyProperty(other.PlainConnectionCount);
            SslConnectionCount = CopyProperty(other.SslConnectionCount);
            
            // The existing list is reused and refilled, so handlers on its CollectionChanged see
            // one Reset and then one Add per item. ClientStatusList raises PropertyChanged only
            // when it was null. If other's list is null, this one ends empty rather than null.
            var clientStatusList = ClientStatusList;
            if (clientStatusList == null)
                ClientStatusList = clientStatusList = new ObservableCollection<ClientConnectionStatus>();
            // Each item is copied through its own Copy(), and a null element in the source list
            // throws NullReferenceException.
            clientStatusList.Clear();
            if(other.ClientStatusList != null)
                foreach (var _item in other.ClientStatusList)
                    clientStatusList.Add(_item.Copy());
        }

        /// <summary>
        /// Returns a deep copy of this instance
        /// </summary>
        /// <returns>Deep copy of this instance</returns>
        public virtual TcpStatusInformation Copy()
        {
            // CopyFrom always leaves a list in place, so copying an instance whose
            // ClientStatusList is null gives an empty list, not null.
            var copy = new TcpStatusInformation();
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
            // Reading the handler into a local first means a handler removed on another thread
            // between the check and the call cannot cause a null reference.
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
            // No rules are checked, so validating this model always succeeds.
            yield break;
        }
    }

}
