using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel;



namespace Valrotia.NancyApi.Model
{
        /// <summary>
        /// Holds the Modbus client and server settings. Members are written under their DataMember
        /// names, and a null member is left out of the output because EmitDefaultValue is false.
        /// This applies to both the data contract serializer and ToJson.
        /// </summary>
        [DataContract]
        public class ModbusSettings :  IEquatable<ModbusSettings>, IValidatableObject, INotifyPropertyChanged
        {
        #pragma warning disable 1591

                
                private ModbusClientSettings _clientSettings;

        
                private ModbusServerSettings _serverSettings;


        #pragma warning restore 1591

        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusSettings" /> class.
        /// </summary>
        public ModbusSettings() { }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="ModbusSettings" />class.
                /// </summary>
                /// <param name="ClientSettings">0:Server Connection Setup.</param>
                /// <param name="ServerSettings">0:Server Connection Setup.</param>
                        public ModbusSettings(ModbusClientSettings ClientSettings = null, ModbusServerSettings ServerSettings = null)
            {
                this.ClientSettings = ClientSettings;
                this.ServerSettings = ServerSettings;
                }
            
            
        /// <summary>
        /// 0:Server Connection Setup
        /// </summary>
        /// <value>0:Server Connection Setup</value>
        [DataMember(Name="ClientSettings", EmitDefaultValue=false)]
        public ModbusClientSettings ClientSettings
        {
            get {
                return _clientSettings;
            }
            set {
                // Assigning the instance already held, or null over null, returns here without
                // raising PropertyChanged. Whether an equal but separate instance counts as
                // unchanged depends on that settings type's own Equals.
                if(object.Equals(_clientSettings, value)) {
                    return;
                }
                _clientSettings = value;
                OnPropertyChanged("ClientSettings");
            }
        }

        
        /// <summary>
        /// 0:Server Connection Setup
        /// </summary>
        /// <value>0:Server Connection Setup</value>
        [DataMember(Name="ServerSettings", EmitDefaultValue=false)]
        public ModbusServerSettings ServerSettings
        {
            get {
                return _serverSettings;
            }
            set {
                if(object.Equals(_serverSettings, value)) {
                    return;
                }
                _serverSettings = value;
                OnPropertyChanged("ServerSettings");
            }
        }
        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class ModbusSettings {\n");
                            // A null member appends nothing, so the line ends right after the
                            // label. Otherwise the nested object's ToString output is embedded
                            // here.
                            sb.Append("  ClientSettings: ").Append(ClientSettings).Append("\n");
                sb.Append("  ServerSettings: ").Append(ServerSettings).Append("\n");
                        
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
            return Equals(obj as ModbusSettings);
        }

        /// <summary>
        /// Returns true if ModbusSettings instances are equal
        /// </summary>
        /// <param name="other">Instance of ModbusSettings to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(ModbusSettings other)
        {
            if (other == null)
                return false;

            // The base is object, so this tests reference identity. Two separate instances holding
            // the same settings are not equal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
              // The identity hash matches the identity Equals and stays the same when properties
              // change, so an instance can sit in a hash set while being edited.
              return base.GetHashCode();
        }


        private T CopyProperty<T>(T other)
        {
            // Null passes straight through, so a member missing in the source stays missing in the
            // copy.
            if (other == null)
            {
                return other;
            }

            Type type = other.GetType();

            if (Nullable.GetUnderlyingType(type) != null)
            {
                type = Nullable.GetUnderlyingType(type);
            }

            // Primitives, enums and strings are values or immutable, so the copy can share them.
            if (type.IsPrimitive ||
                type.IsEnum ||
                type == typeof(string))
            {
                return other;
            }

            // Any other type must expose a public Copy method, which is resolved at run time. A
            // type without one throws a RuntimeBinderException here instead of failing to compile.
            return ((dynamic)other).Copy();
        }
        /// <summary>
        /// Copies values from another instance. The object on the left of the operator is the receipient of the copied values
        /// </summary>
        /// <param name="other"></param>
        public virtual void CopyFrom(ModbusSettings other)
        {
    
            // other must not be null. Each assignment goes through the property setter, so
            // PropertyChanged fires once for every member that changes.
            ClientSettings = CopyProperty(other.ClientSettings);

    
            ServerSettings = CopyProperty(other.ServerSettings);

            }

        /// <summary>
        /// Makes a copy
        /// </summary>
        /// <returns></returns>
        public virtual ModbusSettings Copy()
        {
                // The copy is built empty and then filled, so it holds its own copies of the
                // nested settings objects rather than the source's instances.
                ModbusSettings temp = new ModbusSettings();
                temp.CopyFrom(this);
                return temp;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Call to raise the event PropertyChanged
        /// </summary>
        /// <param name="propertyName">Name of property that changed</param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the event into a local first means a handler removed on another thread
            // between the check and the call cannot cause a NullReferenceException.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
              yield break;
        }
    }
}
