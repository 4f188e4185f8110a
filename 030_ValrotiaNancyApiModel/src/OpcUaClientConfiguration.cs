using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{ 
    /// <summary>
    /// The DataMember names keep PascalCase, so the JSON reads "IsEnabled" and "Connections",
    /// unlike the lowercase names in the certificate store response.
    /// </summary>
    [DataContract]
    public class OpcUaClientConfiguration : IEquatable<OpcUaClientConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        private bool? _IsEnabled;

        private ObservableCollection<OpcUaConnection> _Connections;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaClientConfiguration" /> class.
        /// </summary>
        public OpcUaClientConfiguration() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcUaClientConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Connections">Connections.</param>
        public OpcUaClientConfiguration(bool? IsEnabled = null, ObservableCollection<OpcUaConnection> Connections = null)
        {
            this.IsEnabled = IsEnabled;
            this.Connections = Connections;

        }

        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            // With EmitDefaultValue=false, a null IsEnabled is left out of the output, while false
            // is still written, because the default of bool? is null.
            get{ return _IsEnabled;}
            set
            {
                // Nullable.Equals treats null and false as different values, so moving between
                // them raises the event.
                if (!Nullable.Equals(_IsEnabled, value))
                {
                    _IsEnabled = value;

                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// Gets or Sets Connections
        /// </summary>
        [DataMember(Name="Connections", EmitDefaultValue=false)]
        public ObservableCollection<OpcUaConnection> Connections
        {
            get{ return _Connections;}
            set
            {
                if (!object.Equals(_Connections, value))
                {
                    _Connections = value;
                    
                    OnPropertyChanged("Connections");
                }
            }
        }
  
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcUaClientConfiguration {\n");
            // A null IsEnabled prints nothing after the label, and true prints "True".
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Connections: ").Append(Connections).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as OpcUaClientConfiguration);
        }

        /// <summary>
        /// Returns true if OpcUaClientConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of OpcUaClientConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(OpcUaClientConfiguration other)
        {
            if (other == null)
                return false;

            return 
                base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                var hashCode = base.GetHashCode();
                
                return hashCode;
            }
        }

        /// <summary>
        /// Primitives, enums and strings come back unchanged. Anything else is copied through a
        /// public Copy() method found at run time, and the call throws if there is none.
        /// </summary>
        T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            Type t = other.GetType();
            if (Nullable.GetUnderlyingType(t) != null)
                t = Nullable.GetUnderlyingType(t);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
                return other;
            return (T)((dynamic)other).Copy();
        }
        #region <INotifyPropertyChanged> implementation

        /// <summary>
        /// Event is raised when PropertyValue has been changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Relay the changes between <NotifyPropertyChanged> and <INotifyPropertyChanged>
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        #endregion

        /// <summary>
        /// Sync properties of <OpcUaClientConfiguration> <paramref name="other"/> to local variables
        /// </summary>
        /// <param name="other"><OpcUaClientConfiguration> Instance</param>
        public virtual void CopyFrom(OpcUaClientConfiguration other)
        {
            // other must not be null. A bool? value is returned as it is, with no copy.
            IsEnabled = CopyProperty(other.IsEnabled);
            // The same collection instance is kept and refilled, so handlers on its
            // CollectionChanged stay attached. Connections ends up empty rather than null when
            // other.Connections is null.
            if(Connections == null) 
                Connections = new ObservableCollection<OpcUaConnection>();
            Connections.Clear();
            if (other.Connections != null)
            	foreach (OpcUaConnection item in other.Connections)
            	{
                    // Each connection is copied, so the two configurations share no connection
                    // objects. A null entry would throw here.
                    Connections.Add(item.Copy());
	            }
        }
        
        /// <summary>
        /// To make a copy of <OpcUaClientConfiguration>
        /// </summary>
        /// <returns>OpcUaClientConfiguration</returns>
        public virtual OpcUaClientConfiguration Copy()
        {
            var other = new OpcUaClientConfiguration();
            other.CopyFrom(this);

            return other;
        }
        /// <summary>
        /// Validate of <OpcUaClientConfiguration>
        /// </summary>
        /// <param name="validationContext">Context to be validated</param>
        /// <returns>
        /// A sequence of validation results.
        /// </returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No results are yielded, so this level of validation always passes.
            yield break;
        }
    }

}
