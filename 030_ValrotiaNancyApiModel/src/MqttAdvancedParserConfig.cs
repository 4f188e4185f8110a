using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Valrotia.NancyApi.Model { 
    /// <summary>
    /// Advanced parser design for mqtt
    /// </summary>
    [DataContract]
    public class MqttAdvancedParserConfig :  IEquatable<MqttAdvancedParserConfig>, IValidatableObject, INotifyPropertyChanged
    {

        private ObservableCollection<MqttAdvancedParser> _ParserDefinitions;
        private string _GlobalInitializationScript;
        private ScriptDocItem _ParserDocItemRoot;
        private ScriptDocItem _InitDocItemRoot;
        private ScriptDocItem _PublishDocItemRoot;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParserConfig" /> class.
        /// </summary>
        public MqttAdvancedParserConfig()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParserConfig" /> class.
        /// </summary>
        public MqttAdvancedParserConfig(ObservableCollection<MqttAdvancedParser> ParserDefinitions = null, string GlobalInitializationScript = null, ScriptDocItem ParserDocItemRoot = null, ScriptDocItem InitDocItemRoot = null, ScriptDocItem PublishDocItemRoot = null)
        {
            // These assignments run through the setters; with no arguments C# picks the
            // parameterless constructor instead.
            this.ParserDefinitions = ParserDefinitions;
            this.GlobalInitializationScript = GlobalInitializationScript;
            this.ParserDocItemRoot = ParserDocItemRoot;
            this.InitDocItemRoot = InitDocItemRoot;
            this.PublishDocItemRoot = PublishDocItemRoot;
        }

        /// <summary>
        /// Gets or Sets ParserDefinitions
        /// </summary>
        [DataMember(Name="ParserDefinitions", EmitDefaultValue=false)]
        public ObservableCollection<MqttAdvancedParser> ParserDefinitions
        {
            get{ return _ParserDefinitions;}
            set
            {
                
                // Reference comparison for the list: replacing it with one of equal content still
                // notifies, and changes inside it raise nothing here.
                if (Object.Equals(_ParserDefinitions, value) )
                    return; 
                
                
                _ParserDefinitions = value;
                
                OnPropertyChanged("ParserDefinitions");
            }
        }

        /// <summary>
        /// Gets or Sets GlobalInitializationScript
        /// </summary>
        [DataMember(Name="GlobalInitializationScript", EmitDefaultValue=false)]
        public string GlobalInitializationScript
        {
            get{ return _GlobalInitializationScript;}
            set
            {
                
                if (String.Equals(_GlobalInitializationScript, value, StringComparison.Ordinal) )
                    return; 
                
                
                _GlobalInitializationScript = value;
                
                OnPropertyChanged("GlobalInitializationScript");
            }
        }

        /// <summary>
        /// Gets or Sets ParserDocItemRoot
        /// </summary>
        [DataMember(Name="ParserDocItemRoot", EmitDefaultValue=false)]
        public ScriptDocItem ParserDocItemRoot
        {
            get{ return _ParserDocItemRoot;}
            set
            {
                
                // Uses ScriptDocItem's own Equals, so whether an equal-looking tree counts as
                // unchanged depends on that type.
                if (Object.Equals(_ParserDocItemRoot, value) )
                    return; 
                
                
                _ParserDocItemRoot = value;
                
                OnPropertyChanged("ParserDocItemRoot");
            }
        }

        /// <summary>
        /// Gets or Sets InitDocItemRoot
        /// </summary>
        [DataMember(Name="InitDocItemRoot", EmitDefaultValue=false)]
        public ScriptDocItem InitDocItemRoot
        {
            get{ return _InitDocItemRoot;}
            set
            {
                
                if (Object.Equals(_InitDocItemRoot, value) )
                    return; 
                
                
                _InitDocItemRoot = value;
                
                OnPropertyChanged("InitDocItemRoot");
            }
        }

        /// <summary>
        /// Gets or Sets PublishDocItemRoot
        /// </summary>
        [DataMember(Name="PublishDocItemRoot", EmitDefaultValue=false)]
        public ScriptDocItem PublishDocItemRoot
        {
            get{ return _PublishDocItemRoot;}
            set
            {
                
                if (Object.Equals(_PublishDocItemRoot, value) )
                    return; 
                
                
                _PublishDocItemRoot = value;
                
                OnPropertyChanged("PublishDocItemRoot");
            }
        }


        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class MqttAdvancedParserConfig {\n");
            // Prints the collection type name; the parsers' own ToString is not called.
            sb.Append("  ParserDefinitions: ").Append(ParserDefinitions).Append("\n");
            sb.Append("  GlobalInitializationScript: ").Append(GlobalInitializationScript).Append("\n");
            sb.Append("  ParserDocItemRoot: ").Append(ParserDocItemRoot).Append("\n");
            sb.Append("  InitDocItemRoot: ").Append(InitDocItemRoot).Append("\n");
            sb.Append("  PublishDocItemRoot: ").Append(PublishDocItemRoot).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Same rules as the parser model: DataMember names only, null members omitted. Nested
            // parsers and doc items follow their own attributes.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as MqttAdvancedParserConfig);
        }

        /// <summary>
        /// Returns true if MqttAdvancedParserConfig instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttAdvancedParserConfig to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttAdvancedParserConfig other)
        {
            if (other == null)
                return false;

            // Reference equality: two configs with the same parsers and scripts are unequal unless
            // they are the same instance.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Reference-based hash, matching Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Checks if the property is not a primitive.
        /// If so returns it, otherwise invokes recursively the Copy method on it.
        /// </summary>
        /// <param name="other">Converter<T></param>
        /// <returns>T converted property to be copied</returns>
        private T CopyProperty<T>(T other) {
            // return the property itself in case of a null value or a primitive type
            if (other == null)
                return other;

            // determine the correct property type
            var type = other.GetType();

            // return also nullable primitives
            if (Nullable.GetUnderlyingType(type) != null)
                type = Nullable.GetUnderlyingType(type);

            // return the property if a type is primitive
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                return other;

            // handle all the remaining object types
            dynamic copy = other;

            return copy.Copy();
        }

        /// <summary>
        /// Copy from another instance
        /// </summary>
        /// <param name="other">Original MqttAdvancedParserConfig instance</param>
        public virtual void CopyFrom(MqttAdvancedParserConfig other) {
            // ensure the initialized collection before clearing it
            (ParserDefinitions ?? (ParserDefinitions = new ObservableCollection<MqttAdvancedParser>())).Clear();
            // The existing list instance is kept, so collection subscribers stay attached. Each
            // parser is deep-copied through its Copy, so editing a copied parser never touches the
            // source. A null source list leaves an empty list, and a null entry throws.
            if(other.ParserDefinitions != null)
            foreach (var item in other.ParserDefinitions)
                (ParserDefinitions).Add(item.Copy());

            GlobalInitializationScript = this.CopyProperty(other.GlobalInitializationScript);
            // Dynamic call into ScriptDocItem's Copy; the doc trees need that method at run time
            // or a RuntimeBinderException is thrown.
            ParserDocItemRoot = this.CopyProperty(other.ParserDocItemRoot);
            InitDocItemRoot = this.CopyProperty(other.InitDocItemRoot);
            PublishDocItemRoot = this.CopyProperty(other.PublishDocItemRoot);

        }

        /// <summary>
        /// Copy to new instance
        /// </summary>
        /// <returns>Copy of MqttAdvancedParserConfig</returns>
        public virtual MqttAdvancedParserConfig Copy() {
            // The copy starts without subscribers; events are not copied.
            var copy = new MqttAdvancedParserConfig();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Local copy guards against a concurrent unsubscribe between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // Yields no results, so validation always passes.
            yield break;
        }
    }

}
