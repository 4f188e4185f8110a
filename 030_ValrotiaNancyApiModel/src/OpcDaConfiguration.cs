/*
 * Holds the OPC DA hosting settings: ten nullable flags and a collection of server connections,
 * exposed through DataContract members for serialization and JSON output. Every property setter
 * ignores a value equal to the current one and otherwise stores it and raises PropertyChanged with
 * the property's name. Copy creates a blank instance and fills it through CopyFrom, which passes
 * the flags across and rebuilds the connection list from per-entry copies. Equality and hashing
 * fall back to object reference identity, and validation never reports a result.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// OPC DA configuration required when hosting an Server API
    /// </summary>
    [DataContract]
    public class OpcDaConfiguration :  IEquatable<OpcDaConfiguration>, IValidatableObject, INotifyPropertyChanged 
    {
        /// <summary>
        /// Leaves every flag and the connection collection null; Copy relies on this blank starting
        /// state before calling CopyFrom.
        /// </summary>
        public OpcDaConfiguration() {}
        /// <summary>
        /// Each omitted argument stays null, and the collection argument is stored as the same
        /// reference rather than copied. The assignments go through the setters, but no handler can
        /// be attached yet, so no notification is observed.
        /// </summary>
        public OpcDaConfiguration(bool? Enabled = default(bool? ), bool? AutoStart = default(bool? ), bool? EnableServer = default(bool? ), bool? EnableClient = default(bool? ), bool? MinimumSecurity = default(bool? ), bool? AllowVtEmptyDa2 = default(bool? ), bool? AllowVtEmptyDa3 = default(bool? ), bool? AllowVtEmpty64Bit = default(bool? ), bool? AllowDynamicItems = default(bool? ), bool? DoNotAdjustRegistry = default(bool? ), ObservableCollection<OpcDaServerConnection> OpcServerConnections = default(ObservableCollection<OpcDaServerConnection>))
        {
            this.Enabled = Enabled;
            this.AutoStart = AutoStart;
            this.EnableServer = EnableServer;
            this.EnableClient = EnableClient;
            this.MinimumSecurity = MinimumSecurity;
            this.AllowVtEmptyDa2 = AllowVtEmptyDa2;
            this.AllowVtEmptyDa3 = AllowVtEmptyDa3;
            this.AllowVtEmpty64Bit = AllowVtEmpty64Bit;
            this.AllowDynamicItems = AllowDynamicItems;
            this.DoNotAdjustRegistry = DoNotAdjustRegistry;
            this.OpcServerConnections = OpcServerConnections;
            
        }

        /// <summary>
        /// Gets or Sets Enabled
        /// </summary>
        [DataMember(Name="Enabled", EmitDefaultValue=false)]
        public bool? Enabled
        {
            get { return _Enabled;}
            set
            {
                // Nullable.Equals counts two nulls as equal but null and false as different.
                // Setting false while the field is null therefore stores false and raises the
                // event.
                if (Nullable.Equals(_Enabled, value)) 
                {
                    // Returning before the assignment keeps repeated sets of the same value from
                    // sending duplicate notifications.
                    return;
                }
                _Enabled = value;
                // The string passed here must match the property name exactly, because listeners
                // identify the changed property by it.
                OnPropertyChanged("Enabled");
            }
        }
        private bool? _Enabled;
        /// <summary>
        /// Gets or Sets AutoStart
        /// </summary>
        [DataMember(Name="AutoStart", EmitDefaultValue=false)]
        public bool? AutoStart
        {
            get { return _AutoStart;}
            set
            {
                if (Nullable.Equals(_AutoStart, value)) 
                {
                    return;
                }
                _AutoStart = value;
                OnPropertyChanged("AutoStart");
            }
        }
        private bool? _AutoStart;
        /// <summary>
        /// Gets or Sets EnableServer
        /// </summary>
        [DataMember(Name="EnableServer", EmitDefaultValue=false)]
        public bool? EnableServer
        {
            get { return _EnableServer;}
            set
            {
                if (Nullable.Equals(_EnableServer, value)) 
                {
                    return;
                }
                _EnableServer = value;
                OnPropertyChanged("EnableServer");
            }
        }
        private bool? _EnableServer;
        /// <summary>
        /// Gets or Sets EnableClient
        /// </summary>
        [DataMember(Name="EnableClient", EmitDefaultValue=false)]
        public bool? EnableClient
        {
            get { return _EnableClient;}
            set
            {
                if (Nullable.Equals(_EnableClient, value)) 
                {
                    return;
                }
                _EnableClient = value;
                OnPropertyChanged("EnableClient");
            }
        }
        private bool? _EnableClient;
        /// <summary>
        /// Gets or Sets MinimumSecurity
        /// </summary>
        [DataMember(Name="MinimumSecurity", EmitDefaultValue=false)]
        public bool? MinimumSecurity
        {
            get { return _MinimumSecurity;}
            set
            {
                if (Nullable.Equals(_MinimumSecurity, value)) 
                {
                    return;
                }
                _MinimumSecurity = value;
                OnPropertyChanged("MinimumSecurity");
            }
        }
        private bool? _MinimumSecurity;
        /// <summary>
        /// Gets or Sets AllowVtEmptyDa2
        /// </summary>
        [DataMember(Name="AllowVtEmptyDa2", EmitDefaultValue=false)]
        public bool? AllowVtEmptyDa2
        {
            get { return _AllowVtEmptyDa2;}
            set
            {
                if (Nullable.Equals(_AllowVtEmptyDa2, value)) 
                {
                    return;
                }
                _AllowVtEmptyDa2 = value;
                OnPropertyChanged("AllowVtEmptyDa2");
            }
        }
        private bool? _AllowVtEmptyDa2;
        /// <summary>
        /// Gets or Sets AllowVtEmptyDa3
        /// </summary>
        [DataMember(Name="AllowVtEmptyDa3", EmitDefaultValue=false)]
        public bool? AllowVtEmptyDa3
        {
            get { return _AllowVtEmptyDa3;}
            set
            {
                if (Nullable.Equals(_AllowVtEmptyDa3, value)) 
                {
                    return;
                }
                _AllowVtEmptyDa3 = value;
                OnPropertyChanged("AllowVtEmptyDa3");
            }
        }
        private bool? _AllowVtEmptyDa3;
        /// <summary>
        /// Gets or Sets AllowVtEmpty64Bit
        /// </summary>
        [DataMember(Name="AllowVtEmpty64Bit", EmitDefaultValue=false)]
        public bool? AllowVtEmpty64Bit
        {
            get { return _AllowVtEmpty64Bit;}
            set
            {
                if (Nullable.Equals(_AllowVtEmpty64Bit, value)) 
                {
                    return;
                }
                _AllowVtEmpty64Bit = value;
                OnPropertyChanged("AllowVtEmpty64Bit");
            }
        }
        private bool? _AllowVtEmpty64Bit;
        /// <summary>
        /// Gets or Sets AllowDynamicItems
        /// </summary>
        [DataMember(Name="AllowDynamicItems", EmitDefaultValue=false)]
        public bool? AllowDynamicItems
        {
            get { return _AllowDynamicItems;}
            set
            {
                if (Nullable.Equals(_AllowDynamicItems, value)) 
                {
                    return;
                }
                _AllowDynamicItems = value;
                OnPropertyChanged("AllowDynamicItems");
            }
        }
        private bool? _AllowDynamicItems;
        /// <summary>
        /// Gets or Sets DoNotAdjustRegistry
        /// </summary>
        [DataMember(Name="DoNotAdjustRegistry", EmitDefaultValue=false)]
        public bool? DoNotAdjustRegistry
        {
            get { return _DoNotAdjustRegistry;}
            set
            {
                if (Nullable.Equals(_DoNotAdjustRegistry, value)) 
                {
                    return;
                }
                _DoNotAdjustRegistry = value;
                OnPropertyChanged("DoNotAdjustRegistry");
            }
        }
        private bool? _DoNotAdjustRegistry;
        /// <summary>
        /// A list of OPC Server/Hosts to make available from the OPCAPI.
        /// </summary>
        /// <value>A list of OPC Server/Hosts to make available from the OPCAPI.</value>
        [DataMember(Name="OpcServerConnections", EmitDefaultValue=false)]
        public ObservableCollection<OpcDaServerConnection> OpcServerConnections
        {
            get { return _OpcServerConnections;}
            set
            {
                // ObservableCollection does not override Equals, so this compares references. A
                // different collection with identical contents still raises the event. Adding to
                // or removing from the current collection raises nothing here; those changes
                // surface only through the collection's own CollectionChanged.
                if (object.Equals(_OpcServerConnections, value)) 
                {
                    return;
                }
                _OpcServerConnections = value;
                OnPropertyChanged("OpcServerConnections");
            }
        }
        private ObservableCollection<OpcDaServerConnection> _OpcServerConnections;
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string  ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class OpcDaConfiguration {\n");
            // A null flag appends nothing, so an unset value prints as "  Enabled: " followed by
            // the newline.
            sb.Append("  Enabled: ").Append(Enabled).Append("\n");
            sb.Append("  AutoStart: ").Append(AutoStart).Append("\n");
            sb.Append("  EnableServer: ").Append(EnableServer).Append("\n");
            sb.Append("  EnableClient: ").Append(EnableClient).Append("\n");
            sb.Append("  MinimumSecurity: ").Append(MinimumSecurity).Append("\n");
            sb.Append("  AllowVtEmptyDa2: ").Append(AllowVtEmptyDa2).Append("\n");
            sb.Append("  AllowVtEmptyDa3: ").Append(AllowVtEmptyDa3).Append("\n");
            sb.Append("  AllowVtEmpty64Bit: ").Append(AllowVtEmpty64Bit).Append("\n");
            sb.Append("  AllowDynamicItems: ").Append(AllowDynamicItems).Append("\n");
            sb.Append("  DoNotAdjustRegistry: ").Append(DoNotAdjustRegistry).Append("\n");
            // The collection is appended through its ToString, which yields the type name rather
            // than the individual connections.
            sb.Append("  OpcServerConnections: ").Append(OpcServerConnections).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Gets the object in JSON format
        /// </summary>
        /// <returns>The object in JSON format</returns>
        public string ToJson()
        { 
              // Because the class is a DataContract, Json.NET uses the DataMember names. Members
              // marked EmitDefaultValue=false are left out of the output while they are null.
              return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented); 
        }
        /// <summary>
        /// Gets a value indicating where this object equals another object
        /// </summary>
        /// <param name="obj">The object to compare to</param>
        /// <returns>True if objects are equal</returns>
        public override bool Equals(object obj) 
        {
            // The as cast yields null for any other type, and the typed overload then returns
            // false.
            return Equals(obj as OpcDaConfiguration);
        }
        /// <summary>
        /// Gets a value indicating where this object equals another OpcDaConfiguration
        /// </summary>
        /// <param name="other">The OpcDaConfiguration to compare to</param>
        /// <returns>True if objects are equal</returns>
        public virtual bool Equals (OpcDaConfiguration other)
        {
            if ((object)other == null)
            {
                return false;
            }
            // This is object's reference comparison, so two separate instances with identical
            // settings are never equal. A result of Copy is not Equal to its source.
            return base.Equals(other);  
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() 
        {
            unchecked 
            {
                // This matches the reference-based Equals, so equal objects always share a hash
                // code.
                return base.GetHashCode();
            }
        }
    
        /// <summary>
        /// Null values, primitives, enums and strings are returned unchanged. Strings are immutable
        /// and the other values are copied by value, so no deeper copy is needed. Any other type is
        /// copied by calling its Copy method, which is bound at run time and throws if the type has
        /// none. For example, true returns at the primitive check, while null returns at the first
        /// check.
        /// </summary>
        T CopyProperty<T> (T other)
        {
            if ((object)other == null)
            {
                return other;
            }
    
            Type t = other.GetType();
            // Calling GetType on a boxed nullable reports the underlying type, so for these bool?
            // values u is null and t is already Boolean.
            var u = Nullable.GetUnderlyingType(t);
            if (u != null) t = u;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return other;
            return ((dynamic) other).Copy();
        }

        /// <summary>
        /// The argument must not be null, because the first line reads from it. Every flag is
        /// assigned through its setter, so this instance raises PropertyChanged for each flag whose
        /// value actually changes.
        /// </summary>
        public virtual void CopyFrom(OpcDaConfiguration other)
        {
            Enabled = CopyProperty(other.Enabled);
            
            AutoStart = CopyProperty(other.AutoStart);
            
            EnableServer = CopyProperty(other.EnableServer);
            
            EnableClient = CopyProperty(other.EnableClient);
            
            MinimumSecurity = CopyProperty(other.MinimumSecurity);
            
            AllowVtEmptyDa2 = CopyProperty(other.AllowVtEmptyDa2);
            
            AllowVtEmptyDa3 = CopyProperty(other.AllowVtEmptyDa3);
            
            AllowVtEmpty64Bit = CopyProperty(other.AllowVtEmpty64Bit);
            
            AllowDynamicItems = CopyProperty(other.AllowDynamicItems);
            
            DoNotAdjustRegistry = CopyProperty(other.DoNotAdjustRegistry);
            
            // The existing collection is reused rather than replaced, so code subscribed to its
            // CollectionChanged stays attached and sees a reset followed by one add per entry.
            // Only when no collection exists yet is a new one created and assigned, which raises
            // PropertyChanged.
            var local_OpcServerConnections = OpcServerConnections;
            if (local_OpcServerConnections == null)
            {
                OpcServerConnections = local_OpcServerConnections = new ObservableCollection<OpcDaServerConnection>();
            }
            // Clearing before adding means the result holds exactly the source's entries rather
            // than appending them to the old ones.
            local_OpcServerConnections.Clear();
            // A null source list leaves this instance with an empty, non-null list. For example,
            // copying a source with null connections into a target holding three entries leaves
            // the target with zero entries.
            if (other.OpcServerConnections != null)
            { 
                foreach (var x in other.OpcServerConnections)
                {
                    // Each connection is copied through its own Copy method, so later edits to the
                    // copies do not reach the source's entries. A null entry in the source would
                    // throw at this call.
                    local_OpcServerConnections.Add(x.Copy());
                }
            }
        }

        /// <summary>
        /// The fresh instance has no subscribers, so the notifications raised during CopyFrom go
        /// unobserved. The result always has a connection collection, even when the source's was
        /// null.
        /// </summary>
        public virtual OpcDaConfiguration Copy()
        {
            var inst = new OpcDaConfiguration();
            inst.CopyFrom(this);
            return inst;
        }

    
       
         /// <summary>
         /// Handlers run synchronously on whatever thread calls the setter.
         /// </summary>
         public event PropertyChangedEventHandler PropertyChanged;
         /// <summary>
         /// OnPropertyChanged
         /// </summary>
         /// <param name='propertyName'></param>
         public virtual void OnPropertyChanged(string propertyName)
         {
            // The handler is read into a local once, so it cannot become null between the check
            // and the call if a handler is removed from another thread.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// This explicit interface implementation yields no results, so validation through
        /// IValidatableObject accepts every combination of values, including all nulls.
        /// </summary>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            yield break;
        }
    }
}
