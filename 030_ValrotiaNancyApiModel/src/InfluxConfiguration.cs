using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Data Model for InfluxConfiguration Configuration
    /// </summary>
    [DataContract]
    public class InfluxConfiguration : IEquatable<InfluxConfiguration>, IValidatableObject, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InfluxConfiguration" /> class.
        /// </summary>
        public InfluxConfiguration()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfluxConfiguration" /> class.
        /// </summary>
        /// <param name="IsEnabled">IsEnabled.</param>
        /// <param name="Connections">Connections.</param>
        /// <param name="Servers">Servers.</param>
        /// <param name="InfluxServer">InfluxServer.</param>
        /// <param name="GrafanaServer">GrafanaServer.</param>
        /// <param name="ChronografServer">ChronografServer.</param>
        /// <param name="KapacitorServer">KapacitorServer.</param>
        public InfluxConfiguration(bool? IsEnabled = null, ObservableCollection<InfluxConnectionConfig> Connections = null, ObservableCollection<ConsoleServer> Servers = null, InfluxDBServer InfluxServer = null, GrafanaServer GrafanaServer = null, ChronografServer ChronografServer = null, KapacitorServer KapacitorServer = null)
        {
            this.IsEnabled = IsEnabled;
            // The collection reference is stored as given; later edits through the caller's
            // reference are seen here and raise no PropertyChanged.
            this.Connections = Connections;
            this.Servers = Servers;
            this.InfluxServer = InfluxServer;
            this.GrafanaServer = GrafanaServer;
            this.ChronografServer = ChronografServer;
            this.KapacitorServer = KapacitorServer;
        }
        
        private bool? _IsEnabled;
        /// <summary>
        /// Gets or Sets IsEnabled
        /// </summary>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (Nullable.Equals(_IsEnabled, value))
                    return;

                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        private ObservableCollection<InfluxConnectionConfig> _Connections;
        /// <summary>
        /// Gets or Sets Connections
        /// </summary>
        [DataMember(Name="Connections", EmitDefaultValue=false)]
        public ObservableCollection<InfluxConnectionConfig> Connections
        {
            get { return _Connections; }
            set
            {
                // ObservableCollection does not override Equals, so only assigning the very same
                // instance is skipped; a different collection with equal items is still stored.
                if (Object.Equals(_Connections, value))
                    return;

                _Connections = value;
                OnPropertyChanged("Connections");
            }
        }
        private ObservableCollection<ConsoleServer> _Servers;
        /// <summary>
        /// Gets or Sets Servers
        /// </summary>
        [DataMember(Name="Servers", EmitDefaultValue=false)]
        public ObservableCollection<ConsoleServer> Servers
        {
            get { return _Servers; }
            set
            {
                if (Object.Equals(_Servers, value))
                    return;

                _Servers = value;
                OnPropertyChanged("Servers");
            }
        }
        private InfluxDBServer _InfluxServer;
        /// <summary>
        /// Gets or Sets InfluxServer
        /// </summary>
        [DataMember(Name="InfluxServer", EmitDefaultValue=false)]
        public InfluxDBServer InfluxServer
        {
            get { return _InfluxServer; }
            set
            {
                if (Object.Equals(_InfluxServer, value))
                    return;

                _InfluxServer = value;
                OnPropertyChanged("InfluxServer");
            }
        }
        private GrafanaServer _GrafanaServer;
        /// <summary>
        /// Gets or Sets GrafanaServer
        /// </summary>
        [DataMember(Name="GrafanaServer", EmitDefaultValue=false)]
        public GrafanaServer GrafanaServer
        {
            get { return _GrafanaServer; }
            set
            {
                if (Object.Equals(_GrafanaServer, value))
                    return;

                _GrafanaServer = value;
                OnPropertyChanged("GrafanaServer");
            }
        }
        private ChronografServer _ChronografServer;
        /// <summary>
        /// Gets or Sets ChronografServer
        /// </summary>
        [DataMember(Name="ChronografServer", EmitDefaultValue=false)]
        public ChronografServer ChronografServer
        {
            get { return _ChronografServer; }
            set
            {
                if (Object.Equals(_ChronografServer, value))
                    return;

                _ChronografServer = value;
                OnPropertyChanged("ChronografServer");
            }
        }
        private KapacitorServer _KapacitorServer;
        /// <summary>
        /// Gets or Sets KapacitorServer
        /// </summary>
        [DataMember(Name="KapacitorServer", EmitDefaultValue=false)]
        public KapacitorServer KapacitorServer
        {
            get { return _KapacitorServer; }
            set
            {
                if (Object.Equals(_KapacitorServer, value))
                    return;

                _KapacitorServer = value;
                OnPropertyChanged("KapacitorServer");
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class InfluxConfiguration {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            // Collections use the default type-name ToString, so this line shows the collection
            // type rather than its items.
            sb.Append("  Connections: ").Append(Connections).Append("\n");
            sb.Append("  Servers: ").Append(Servers).Append("\n");
            sb.Append("  InfluxServer: ").Append(InfluxServer).Append("\n");
            sb.Append("  GrafanaServer: ").Append(GrafanaServer).Append("\n");
            sb.Append("  ChronografServer: ").Append(ChronografServer).Append("\n");
            sb.Append("  KapacitorServer: ").Append(KapacitorServer).Append("\n");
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
            return Equals(obj as InfluxConfiguration);
        }

        /// <summary>
        /// Returns true if InfluxConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of InfluxConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(InfluxConfiguration other)
        {
            if (other == null)
               return false;

            // Reference equality only: two configurations with the same contents are not equal.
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

        #pragma warning disable 612, 618
        /// <summary>
        /// Gets a helper to make copies of different property types in a Copy From function/>
        /// </summary>
        /// <returns>Copied object of type T</returns>
        private T CopyProperty<T>(T other)
        {
            if(null == other)
            {
                return other;
            }

            var type = other.GetType();

            if(Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            if(type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                // Return Primitive type
                return other;
            }
            
            // Return Copy of non-primitive
            return (T)((dynamic)other).Copy();
        }

        /// <summary>
        /// Copy all property values from parameter into the current object
        /// </summary>
        /// <returns>None</returns>
        public virtual void CopyFrom(InfluxConfiguration other)
        {
			IsEnabled = CopyProperty<bool?>(other.IsEnabled);
		
			// The target's existing collection is reused when present, so anyone holding or
			// observing it sees a Clear followed by Adds instead of a property change.
			if(Connections == null)
			{
				Connections = new ObservableCollection<InfluxConnectionConfig>();
			}
			// Clearing first means items already in the target are dropped, not merged with the
			// source's items.
			Connections.Clear();
			// A null source list leaves the target with an empty, non-null collection, so a copy
			// never has a null Connections or Servers.
			if(other.Connections != null)
			{
				foreach(var item in other.Connections)
				{
					// A null element in the source list throws here, leaving the target partly
					// filled with the items copied so far.
					Connections.Add(item.Copy());
				}
			}
		
			if(Servers == null)
			{
				Servers = new ObservableCollection<ConsoleServer>();
			}
			Servers.Clear();
			if(other.Servers != null)
			{
				foreach(var item in other.Servers)
				{
					Servers.Add(item.Copy());
				}
			}
			// Each server object is copied through its own Copy method, so the target never shares
			// these instances with the source.
			InfluxServer = CopyProperty<InfluxDBServer>(other.InfluxServer);
			GrafanaServer = CopyProperty<GrafanaServer>(other.GrafanaServer);
			ChronografServer = CopyProperty<ChronografServer>(other.ChronografServer);
			KapacitorServer = CopyProperty<KapacitorServer>(other.KapacitorServer);
        }
        #pragma warning restore 612, 618

        /// <summary>
        /// Create a copy of the current object
        /// </summary>
        /// <returns>Copy of the current object with same property values</returns>
        public virtual InfluxConfiguration Copy()
        {
            // CopyFrom on this new instance creates both collections, so a copy always has
            // non-null Connections and Servers even when the source's are null.
            var copy = new InfluxConfiguration();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Event triggered when property is changed
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires event to notify the given property has been changed
        /// </summary>
        /// <param name="propertyName">Property name</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var PropertyChanged = this.PropertyChanged;
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // No cross-property checks exist; validation always succeeds for this type.
            yield break;
        }
    }
}
