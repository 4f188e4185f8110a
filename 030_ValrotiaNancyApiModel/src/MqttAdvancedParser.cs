/*
 * Holds one parser definition as a data-contract object: a group of string settings, nullable
 * flags and a collection of MqttPublishFormat items, each exposed through a property that raises
 * PropertyChanged only when its value really changes. ToString and ToJson render the current
 * values for logs or transport. Copy builds a fresh instance and fills it through CopyFrom, which
 * routes every value back through the same setters, so copying a value onto an instance with
 * subscribers raises one change event per property that differs. Equality and hashing are by
 * object identity, and validation always reports no errors.
 */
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
    public class MqttAdvancedParser :  IEquatable<MqttAdvancedParser>, IValidatableObject, INotifyPropertyChanged
    {

        /// <summary>
        /// The flags are nullable, so null means "not set" and is distinct from false; with
        /// EmitDefaultValue=false a null flag is left out of serialized output.
        /// </summary>
        private bool? _IsEnabled;
        /// <summary>
        /// String settings may be null; null and the empty string count as different values in the
        /// setters.
        /// </summary>
        private string _Name;
        private string _JsonSchema;
        private string _ReceiveProcessingScript;
        private string _SampleJsonMessage;
        private string _InitializationScript;
        private string _SendAspDocument;
        private bool? _EnableReceiveProcessor;
        private bool? _EnableSendDocument;
        /// <summary>
        /// Holds the collection reference; the object and whoever assigned the collection share the
        /// same instance.
        /// </summary>
        private ObservableCollection<MqttPublishFormat> _PublishFormats;
        private bool? _IsDefaultPublisher;
        private bool? _ShowNameEditor;

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParser" /> class.
        /// </summary>
        public MqttAdvancedParser()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParser" /> class.
        /// </summary>
        public MqttAdvancedParser(bool? IsEnabled = default(bool?), string Name = null, string JsonSchema = null, string ReceiveProcessingScript = null, string SampleJsonMessage = null, string InitializationScript = null, string SendAspDocument = null, bool? EnableReceiveProcessor = default(bool?), bool? EnableSendDocument = default(bool?), ObservableCollection<MqttPublishFormat> PublishFormats = null, bool? IsDefaultPublisher = default(bool?), bool? ShowNameEditor = default(bool?))
        {
            // Each assignment goes through its property setter, so the same equality checks run,
            // but no handler can be attached yet, so the PropertyChanged calls reach no one; a
            // null default on a still-null field is skipped outright.
            this.IsEnabled = IsEnabled;
            this.Name = Name;
            this.JsonSchema = JsonSchema;
            this.ReceiveProcessingScript = ReceiveProcessingScript;
            this.SampleJsonMessage = SampleJsonMessage;
            this.InitializationScript = InitializationScript;
            this.SendAspDocument = SendAspDocument;
            this.EnableReceiveProcessor = EnableReceiveProcessor;
            this.EnableSendDocument = EnableSendDocument;
            // The caller's collection is stored as is, not copied, so later changes by the caller
            // show up here.
            this.PublishFormats = PublishFormats;
            this.IsDefaultPublisher = IsDefaultPublisher;
            this.ShowNameEditor = ShowNameEditor;
        }

        /// <summary>
        /// Global stop switch without deletion of config
        /// </summary>
        /// <value>Global stop switch without deletion of config</value>
        [DataMember(Name="IsEnabled", EmitDefaultValue=false)]
        public bool? IsEnabled
        {
            get{ return _IsEnabled;}
            set
            {
                
                // Nullable.Equals treats two nulls as equal and null as unequal to false, so
                // setting false on an unset flag (null to false) raises the event, while setting
                // null again does nothing.
                if (Nullable.Equals(_IsEnabled, value) )
                    return; 
                
                
                _IsEnabled = value;
                
                // The field is updated before the event is raised, so a handler that reads the
                // property already sees the new value.
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="Name", EmitDefaultValue=false)]
        public string Name
        {
            get{ return _Name;}
            set
            {
                
                // The comparison is ordinal and case-sensitive: changing "abc" to "ABC" raises the
                // event, and so does changing null to "".
                if (String.Equals(_Name, value, StringComparison.Ordinal) )
                    return; 
                
                
                _Name = value;
                
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Gets or Sets JsonSchema
        /// </summary>
        [DataMember(Name="JsonSchema", EmitDefaultValue=false)]
        public string JsonSchema
        {
            get{ return _JsonSchema;}
            set
            {
                
                if (String.Equals(_JsonSchema, value, StringComparison.Ordinal) )
                    return; 
                
                
                _JsonSchema = value;
                
                OnPropertyChanged("JsonSchema");
            }
        }

        /// <summary>
        /// Gets or Sets ReceiveProcessingScript
        /// </summary>
        [DataMember(Name="ReceiveProcessingScript", EmitDefaultValue=false)]
        public string ReceiveProcessingScript
        {
            get{ return _ReceiveProcessingScript;}
            set
            {
                
                if (String.Equals(_ReceiveProcessingScript, value, StringComparison.Ordinal) )
                    return; 
                
                
                _ReceiveProcessingScript = value;
                
                OnPropertyChanged("ReceiveProcessingScript");
            }
        }

        /// <summary>
        /// Gets or Sets SampleJsonMessage
        /// </summary>
        [DataMember(Name="SampleJsonMessage", EmitDefaultValue=false)]
        public string SampleJsonMessage
        {
            get{ return _SampleJsonMessage;}
            set
            {
                
                if (String.Equals(_SampleJsonMessage, value, StringComparison.Ordinal) )
                    return; 
                
                
                _SampleJsonMessage = value;
                
                OnPropertyChanged("SampleJsonMessage");
            }
        }

        /// <summary>
        /// Gets or Sets InitializationScript
        /// </summary>
        [DataMember(Name="InitializationScript", EmitDefaultValue=false)]
        public string InitializationScript
        {
            get{ return _InitializationScript;}
            set
            {
                
                if (String.Equals(_InitializationScript, value, StringComparison.Ordinal) )
                    return; 
                
                
                _InitializationScript = value;
                
                OnPropertyChanged("InitializationScript");
            }
        }

        /// <summary>
        /// Gets or Sets SendAspDocument
        /// </summary>
        [DataMember(Name="SendAspDocument", EmitDefaultValue=false)]
        public string SendAspDocument
        {
            get{ return _SendAspDocument;}
            set
            {
                
                if (String.Equals(_SendAspDocument, value, StringComparison.Ordinal) )
                    return; 
                
                
                _SendAspDocument = value;
                
                OnPropertyChanged("SendAspDocument");
            }
        }

        /// <summary>
        /// Gets or Sets EnableReceiveProcessor
        /// </summary>
        [DataMember(Name="EnableReceiveProcessor", EmitDefaultValue=false)]
        public bool? EnableReceiveProcessor
        {
            get{ return _EnableReceiveProcessor;}
            set
            {
                
                if (Nullable.Equals(_EnableReceiveProcessor, value) )
                    return; 
                
                
                _EnableReceiveProcessor = value;
                
                OnPropertyChanged("EnableReceiveProcessor");
            }
        }

        /// <summary>
        /// Gets or Sets EnableSendDocument
        /// </summary>
        [DataMember(Name="EnableSendDocument", EmitDefaultValue=false)]
        public bool? EnableSendDocument
        {
            get{ return _EnableSendDocument;}
            set
            {
                
                if (Nullable.Equals(_EnableSendDocument, value) )
                    return; 
                
                
                _EnableSendDocument = value;
                
                OnPropertyChanged("EnableSendDocument");
            }
        }

        /// <summary>
        /// Gets or Sets PublishFormats
        /// </summary>
        [DataMember(Name="PublishFormats", EmitDefaultValue=false)]
        public ObservableCollection<MqttPublishFormat> PublishFormats
        {
            get{ return _PublishFormats;}
            set
            {
                
                // ObservableCollection does not override Equals, so this comparison is by
                // reference: assigning a new collection with the same items still raises the
                // event, re-assigning the same instance does not, and adding or removing items
                // inside the collection never raises PropertyChanged on this object.
                if (Object.Equals(_PublishFormats, value) )
                    return; 
                
                
                _PublishFormats = value;
                
                OnPropertyChanged("PublishFormats");
            }
        }

        /// <summary>
        /// Gets or Sets IsDefaultPublisher
        /// </summary>
        [DataMember(Name="IsDefaultPublisher", EmitDefaultValue=false)]
        public bool? IsDefaultPublisher
        {
            get{ return _IsDefaultPublisher;}
            set
            {
                
                if (Nullable.Equals(_IsDefaultPublisher, value) )
                    return; 
                
                
                _IsDefaultPublisher = value;
                
                OnPropertyChanged("IsDefaultPublisher");
            }
        }

        /// <summary>
        /// Gets or Sets ShowNameEditor
        /// </summary>
        [DataMember(Name="ShowNameEditor", EmitDefaultValue=false)]
        public bool? ShowNameEditor
        {
            get{ return _ShowNameEditor;}
            set
            {
                
                if (Nullable.Equals(_ShowNameEditor, value) )
                    return; 
                
                
                _ShowNameEditor = value;
                
                OnPropertyChanged("ShowNameEditor");
            }
        }


        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds one line per property under a class header; a null value appends nothing
            // after its label, a flag prints True or False, and PublishFormats prints the
            // collection's type name rather than its items.
            var sb = new StringBuilder();
            sb.Append("class MqttAdvancedParser {\n");
            sb.Append("  IsEnabled: ").Append(IsEnabled).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  JsonSchema: ").Append(JsonSchema).Append("\n");
            sb.Append("  ReceiveProcessingScript: ").Append(ReceiveProcessingScript).Append("\n");
            sb.Append("  SampleJsonMessage: ").Append(SampleJsonMessage).Append("\n");
            sb.Append("  InitializationScript: ").Append(InitializationScript).Append("\n");
            sb.Append("  SendAspDocument: ").Append(SendAspDocument).Append("\n");
            sb.Append("  EnableReceiveProcessor: ").Append(EnableReceiveProcessor).Append("\n");
            sb.Append("  EnableSendDocument: ").Append(EnableSendDocument).Append("\n");
            sb.Append("  PublishFormats: ").Append(PublishFormats).Append("\n");
            sb.Append("  IsDefaultPublisher: ").Append(IsDefaultPublisher).Append("\n");
            sb.Append("  ShowNameEditor: ").Append(ShowNameEditor).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Because the class is a data contract, Json.NET serializes only the DataMember
            // properties under their given names, so the PropertyChanged event is not included,
            // and EmitDefaultValue=false makes it omit properties that are null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // The `as` cast yields null for a null argument or any other type, which the typed
            // overload then rejects.
            return Equals(obj as MqttAdvancedParser);
        }

        /// <summary>
        /// Returns true if MqttAdvancedParser instances are equal
        /// </summary>
        /// <param name="other">Instance of MqttAdvancedParser to be compared</param>
        /// <returns>Boolean</returns>
        public virtual bool Equals(MqttAdvancedParser other)
        {
            if (other == null)
                return false;

            // base.Equals is object reference equality, so two instances with identical values are
            // unequal; even the result of Copy is not equal to its source.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // The hash comes from object identity, which matches the reference equality above and
            // stays the same while properties change.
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

            // Values that are null, primitive, enum or string are returned as they are, and a
            // boxed bool? arrives as plain bool, so it is caught by the primitive check; any other
            // value is copied by calling Copy on its runtime type through dynamic binding, which
            // throws a RuntimeBinderException if that type has no accessible Copy method.
            return copy.Copy();
        }

        /// <summary>
        /// Copy from another instance
        /// </summary>
        /// <param name="other">Original MqttAdvancedParser instance</param>
        public virtual void CopyFrom(MqttAdvancedParser other) {
            // The source must be non-null, or this first read throws a NullReferenceException;
            // every assignment goes through a setter, so PropertyChanged is raised for each
            // property whose value differs from the source.
            IsEnabled = this.CopyProperty(other.IsEnabled);
            Name = this.CopyProperty(other.Name);
            JsonSchema = this.CopyProperty(other.JsonSchema);
            ReceiveProcessingScript = this.CopyProperty(other.ReceiveProcessingScript);
            SampleJsonMessage = this.CopyProperty(other.SampleJsonMessage);
            InitializationScript = this.CopyProperty(other.InitializationScript);
            SendAspDocument = this.CopyProperty(other.SendAspDocument);
            EnableReceiveProcessor = this.CopyProperty(other.EnableReceiveProcessor);
            EnableSendDocument = this.CopyProperty(other.EnableSendDocument);

            // ensure the initialized collection before clearing it
            (PublishFormats ?? (PublishFormats = new ObservableCollection<MqttPublishFormat>())).Clear();
            // An existing collection is kept and cleared, so its CollectionChanged subscribers see
            // a reset followed by one add per item; a missing one is created, raising
            // PropertyChanged. Afterwards PublishFormats is never null: a target with three items
            // copied from a source with a null collection ends with an empty collection. Each
            // added entry is the result of that item's Copy, so a null entry would throw.
            if(other.PublishFormats != null)
            foreach (var item in other.PublishFormats)
                (PublishFormats).Add(item.Copy());

            IsDefaultPublisher = this.CopyProperty(other.IsDefaultPublisher);
            ShowNameEditor = this.CopyProperty(other.ShowNameEditor);

        }

        /// <summary>
        /// Copy to new instance
        /// </summary>
        /// <returns>Copy of MqttAdvancedParser</returns>
        public virtual MqttAdvancedParser Copy() {
            // The fresh instance has no subscribers, so the change events raised while CopyFrom
            // fills it go nowhere, and the copy gets its own PublishFormats collection rather than
            // the source's.
            var copy = new MqttAdvancedParser();
            copy.CopyFrom(this);
            return copy;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reading the event into a local first means that if the last handler unsubscribes between
        /// the null check and the call, the call still uses the non-null handler that was read. The
        /// method is public and virtual, so outside code can raise notifications for any name, and
        /// subclasses can intercept every change.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Implemented explicitly, so it is reachable only through IValidatableObject; it yields no
        /// results, so validation of this object always succeeds.
        /// </summary>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            yield break;
        }
    }

}
