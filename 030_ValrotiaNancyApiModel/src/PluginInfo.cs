/*
 * Describes a plugin by five optional text fields, as a serializable model that signals changes.
 * Each setter compares the new string ordinally with the stored one and raises PropertyChanged
 * only when they differ. CopyFrom assigns the source's strings through those setters, and Copy
 * uses it to fill a new instance. Because strings are immutable, sharing them between the copy and
 * the source is harmless. Text and indented JSON renderings are provided, equality is reference
 * identity, and validation accepts everything.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
	/// <summary>
	/// Only members marked DataMember are serialized, under the names given, and any null text is
	/// left out.
	/// </summary>
	[DataContract]
    public class PluginInfo : IEquatable<PluginInfo>, IValidatableObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PluginInfo" /> class.
        /// </summary>
        public PluginInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginInfo" /> class.
        /// </summary>
        public PluginInfo(string PluginName = null, string DllName = null, string ModuleName = null, string ExtensionName = null, string ExtensionLabel = null)
        {
            // Each value goes through its setter. Null values match the null fields and raise
            // nothing, and a new object has no listeners.
            this.PluginName = PluginName;
            this.DllName = DllName;
            this.ModuleName = ModuleName;
            this.ExtensionName = ExtensionName;
            this.ExtensionLabel = ExtensionLabel;
        }

        // Private backing field
        private string _pluginName;
        [DataMember(Name="PluginName", EmitDefaultValue=false)]
        public string PluginName {
            get { return this._pluginName;}
            set {
                // The ordinal comparison is case-sensitive. Two nulls count as equal, while null
                // versus an empty string counts as a change and raises the event.
                if(string.Equals(this._pluginName, value, StringComparison.Ordinal)) 
                        return;
                    this._pluginName = value;
                        OnPropertyChanged("PluginName");
            }
        }
        // Private backing field
        private string _dllName;
        [DataMember(Name="DllName", EmitDefaultValue=false)]
        public string DllName {
            get { return this._dllName;}
            set {
                if(string.Equals(this._dllName, value, StringComparison.Ordinal)) 
                        return;
                    this._dllName = value;
                        OnPropertyChanged("DllName");
            }
        }
        // Private backing field
        private string _moduleName;
        [DataMember(Name="ModuleName", EmitDefaultValue=false)]
        public string ModuleName {
            get { return this._moduleName;}
            set {
                if(string.Equals(this._moduleName, value, StringComparison.Ordinal)) 
                        return;
                    this._moduleName = value;
                        OnPropertyChanged("ModuleName");
            }
        }
        // Private backing field
        private string _extensionName;
        [DataMember(Name="ExtensionName", EmitDefaultValue=false)]
        public string ExtensionName {
            get { return this._extensionName;}
            set {
                if(string.Equals(this._extensionName, value, StringComparison.Ordinal)) 
                        return;
                    this._extensionName = value;
                        OnPropertyChanged("ExtensionName");
            }
        }
        // Private backing field
        private string _extensionLabel;
        [DataMember(Name="ExtensionLabel", EmitDefaultValue=false)]
        public string ExtensionLabel {
            get { return this._extensionLabel;}
            set {
                if(string.Equals(this._extensionLabel, value, StringComparison.Ordinal)) 
                        return;
                    this._extensionLabel = value;
                        OnPropertyChanged("ExtensionLabel");
            }
        }
        /// <summary>
        /// Gets the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            var sb = new StringBuilder();
            sb.Append("class PluginInfo {\n");
            // A null name appends nothing, so it prints as "  PluginName: " and then the newline.
            sb.Append("  PluginName: ").Append(PluginName).Append("\n");
            sb.Append("  DllName: ").Append(DllName).Append("\n");
            sb.Append("  ModuleName: ").Append(ModuleName).Append("\n");
            sb.Append("  ExtensionName: ").Append(ExtensionName).Append("\n");
            sb.Append("  ExtensionLabel: ").Append(ExtensionLabel).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Gets the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Only the DataMember properties appear, under their declared names, and null ones are
            // omitted.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj) {
            return this.Equals(obj as PluginInfo);
        }

        /// <summary>
        /// Returns true if PluginInfo instances are equal
        /// </summary>
        /// <param name="other">Instance of PluginInfo to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(PluginInfo other) {
            if (other == null)
                return false;

            // Object's reference comparison is used, so two instances with identical names compare
            // unequal.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        private T CopyProperty<T>(T other)
        {
            if (other == null) return other;
            var type = other.GetType();
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);
            // Strings return here unchanged, so the copy shares the same immutable string
            // instances as the source.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;
            return (T)((dynamic)other).Copy();
        }
        public virtual void CopyFrom(PluginInfo other)
        {
            // A null other throws at this first read. Only the fields whose text differs raise
            // PropertyChanged on this instance.
            this.PluginName = CopyProperty(other.PluginName);
            this.DllName = CopyProperty(other.DllName);
            this.ModuleName = CopyProperty(other.ModuleName);
            this.ExtensionName = CopyProperty(other.ExtensionName);
            this.ExtensionLabel = CopyProperty(other.ExtensionLabel);
        }
        public virtual PluginInfo Copy()
        {
            var other = new PluginInfo();
            // The returned instance has its own fields but no subscribers, so the events raised
            // while filling it go nowhere.
            other.CopyFrom(this);
            return other;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first keeps a concurrent unsubscribe from turning
            // the call into a null invocation.
            var ev = PropertyChanged;
            if (ev != null)
                ev(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so any combination of values, including nulls and empty names,
            // passes validation.
            yield break;
        }
    }
}
