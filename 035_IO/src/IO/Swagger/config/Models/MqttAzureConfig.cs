namespace IO.Swagger.config.Models
{
    using System;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
/// <summary>
/// DEPRECATED! Will be replaced by more generic configuration files.
/// </summary>
public sealed class MqttAzureConfig : System.IEquatable<MqttAzureConfig>
{
        
            /// <summary>
            /// Name of the IoT hub. This is required to determine the topic prefix. Device name is last part of the \&quot;Connection string-primary key\&quot;, after the \&quot;=\&quot;
            /// </summary>
            
            public string IotHubName { get; set; }
            /// <summary>
            /// Name of the device. This is required to determine the topic prefix.  Device name is last part of the \&quot;Connection string - primary key\&quot;, after the \&quot;=\&quot;
            /// </summary>
            
            public string DeviceName { get; set; }
            /// <summary>
            /// Subscribe to the Event topic. No difference in function to just subscribing to # with Amazon but the verbose names are nicer.
            /// </summary>
            public bool? SubscribeEvents { get; set; }
            /// <summary>
            /// Subscribe to the Devicebound topic.
            /// </summary>
            
            public bool? SubscribeDevicebound { get; set; }
            /// <summary>
            /// Subscribe to the Feedback topic.
            /// </summary>
            
            public bool? SubscribeFeedback { get; set; }
            /// <summary>
            /// Force the additional addition of the content-type information in sent messages. DEPRECATED: As Azure does not provide any language bindings, so the content-type should always be enabled.
            /// </summary>
            public bool? SendContentType { get; set; }
            
            /// <summary>
            /// Parser used for the event topic. These three parser fields have no documentation
            /// here and may be null.
            /// </summary>
            public MqttParserConfig EventParser { get; set; }
            
            public MqttParserConfig DeviceboundParser { get; set; }
            
            public MqttParserConfig FeedbackParser { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAzureConfig" /> class.
        /// </summary>
        [Obsolete]
        
public MqttAzureConfig() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Private. Arguments are stored exactly as passed, including null flags, which are
        /// distinct from false.
        /// </summary>
        private
        MqttAzureConfig(string IotHubName, string DeviceName, bool? SubscribeEvents, bool? SubscribeDevicebound, bool? SubscribeFeedback, bool? SendContentType, MqttParserConfig EventParser, MqttParserConfig DeviceboundParser, MqttParserConfig FeedbackParser) {
            
            this.IotHubName = IotHubName;
            
            
            this.DeviceName = DeviceName;
            
            
            this.SubscribeEvents = SubscribeEvents;
            
            
            this.SubscribeDevicebound = SubscribeDevicebound;
            
            
            this.SubscribeFeedback = SubscribeFeedback;
            
            
            this.SendContentType = SendContentType;
            
            
            this.EventParser = EventParser;
            
            
            this.DeviceboundParser = DeviceboundParser;
            
            
            this.FeedbackParser = FeedbackParser;
            
        }
        
        public static MqttAzureConfigBuilder Builder() {
            return new MqttAzureConfigBuilder();
        }
        
        /// <summary>
        /// Copies the current state into a builder. The three MqttParserConfig objects are shared
        /// by reference, not cloned.
        /// </summary>
        public MqttAzureConfigBuilder With() {
            return Builder()
                .IotHubName(this.IotHubName)
                .DeviceName(this.DeviceName)
                .SubscribeEvents(this.SubscribeEvents)
                .SubscribeDevicebound(this.SubscribeDevicebound)
                .SubscribeFeedback(this.SubscribeFeedback)
                .SendContentType(this.SendContentType)
                .EventParser(this.EventParser)
                .DeviceboundParser(this.DeviceboundParser)
                .FeedbackParser(this.FeedbackParser);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            // Prints all properties, including the three nested parser configs.
            return ObjectExtensions.PropertiesToString(this, false);
        }
        /// <summary>
        /// Reference identity. Equal field values do not make two instances equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// The cast to object reaches the override and keeps this overload from calling itself.
        /// </summary>
        public bool Equals(MqttAzureConfig other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Hash code tied to the instance, in line with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Both null gives true and one null gives false. Otherwise the comparison is by reference.
        /// </summary>
        public static bool operator == (MqttAzureConfig left, MqttAzureConfig right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttAzureConfig left, MqttAzureConfig right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        /// <summary>
        /// Chained setters in any order. Repeated calls overwrite earlier values.
        /// </summary>
        public sealed class MqttAzureConfigBuilder
        {
            
            private string _IotHubName;
            
            
            private string _DeviceName;
            
            
            private bool? _SubscribeEvents;
            
            
            private bool? _SubscribeDevicebound;
            
            
            private bool? _SubscribeFeedback;
            
            
            private bool? _SendContentType;
            
            
            private MqttParserConfig _EventParser;
            
            
            private MqttParserConfig _DeviceboundParser;
            
            
            private MqttParserConfig _FeedbackParser;
            
            internal MqttAzureConfigBuilder()
            {
                SetupDefaults();
            }
            
            /// <summary>
            /// Sets nothing. Every bool? flag starts as null rather than false.
            /// </summary>
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// Name of the IoT hub. This is required to determine the topic prefix. Device name is last part of the \&quot;Connection string-primary key\&quot;, after the \&quot;=\&quot;
            /// </summary>
            public MqttAzureConfigBuilder IotHubName(string value) {
                this._IotHubName = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Name of the device. This is required to determine the topic prefix.  Device name is last part of the \&quot;Connection string - primary key\&quot;, after the \&quot;=\&quot;
            /// </summary>
            public MqttAzureConfigBuilder DeviceName(string value) {
                this._DeviceName = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Subscribe to the Event topic. No difference in function to just subscribing to # with Amazon but the verbose names are nicer.
            /// </summary>
            public MqttAzureConfigBuilder SubscribeEvents(bool? value) {
                this._SubscribeEvents = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Subscribe to the Devicebound topic.
            /// </summary>
            public MqttAzureConfigBuilder SubscribeDevicebound(bool? value) {
                this._SubscribeDevicebound = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Subscribe to the Feedback topic.
            /// </summary>
            public MqttAzureConfigBuilder SubscribeFeedback(bool? value) {
                this._SubscribeFeedback = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Force the additional addition of the content-type information in sent messages. DEPRECATED: As Azure does not provide any language bindings, so the content-type should always be enabled.
            /// </summary>
            public MqttAzureConfigBuilder SendContentType(bool? value) {
                this._SendContentType = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Stores the given object itself. Later changes to it are visible through the built
            /// config.
            /// </summary>
            public MqttAzureConfigBuilder EventParser(MqttParserConfig value) {
                this._EventParser = value;
                return this;
                
            }
            
            
            public MqttAzureConfigBuilder DeviceboundParser(MqttParserConfig value) {
                this._DeviceboundParser = value;
                return this;
                
            }
            
            
            public MqttAzureConfigBuilder FeedbackParser(MqttParserConfig value) {
                this._FeedbackParser = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Accepts any combination of values. A subscribe flag can be true even when its parser
            /// is null.
            /// </summary>
            public MqttAzureConfig Build()
            {
                Validate();
                return new MqttAzureConfig(
                    _IotHubName,
                    _DeviceName,
                    _SubscribeEvents,
                    _SubscribeDevicebound,
                    _SubscribeFeedback,
                    _SendContentType,
                    _EventParser,
                    _DeviceboundParser,
                    _FeedbackParser);
            }
            /// <summary>
            /// Empty body, so Build never throws for missing names.
            /// </summary>
            private void Validate()
            {
                
        
            }
        }
        
    }
}
