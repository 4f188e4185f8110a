namespace IO.Swagger.config.Models
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
/// <summary>
/// Definition of a Parser & initialization script
/// </summary>
public sealed class MqttAdvancedParser : System.IEquatable<MqttAdvancedParser>
{
        
            /// <summary>
            /// If this configuration is enabled at all. If this is not enabled, neither the ReceiveProcessingScript, nor the SendDocument are called! DEPRECATED
            /// </summary>
            public bool? IsEnabled { get; set; }
            /// <summary>
            /// The Name of the parser - used to determine what name is used when subscribing to all globally. This must not be changed in a running configuration!
            /// </summary>
            
            public string Name { get; set; }
            /// <summary>
            /// Json Schema used to validate incoming messages against. Incorrect mesages are sorted out before the ReceiveProcessingScript even sees them.
            /// </summary>
            
            public string JsonSchema { get; set; }
            /// <summary>
            /// The script that processes the incoming messages and makes the data available for all other scripts and tasks. Not more than one of these scripts can be active at a time (even across different configurations)
            /// </summary>
            
            public string ReceiveProcessingScript { get; set; }
            /// <summary>
            /// Sample JSON message that is used for development of the ReceiveProcessingScript
            /// </summary>
            
            public string SampleJsonMessage { get; set; }
            /// <summary>
            /// The script that is run for (re-)initialisation of the parser. Activating a new configuration on the parser will rerun this script, as well as disabling a configuration that used to be enabled. This script can be used to cache information over the receive processing runs (e.g. creating Tags once).
            /// </summary>
            
            public string InitializationScript { get; set; }
            /// <summary>
            /// The Asp script document that is used to process values from the database at user-defined intervals
            /// </summary>
            
            public string SendAspDocument { get; set; }
            /// <summary>
            /// If true, the firmware will subscribe to this parser and handle messages completely automatically as configured in this file. Use this when you don't need full interactive control over the parser configuration. This value can't be toggled during runtime. Instead, this parser should only be enabled by the IsEnabled flag.
            /// </summary>
            public bool? EnableReceiveProcessor { get; set; }
            /// <summary>
            /// If true, the broker will publish messages on the configure PublishTopic periodically. This can be enabled at all times or toggled during run time. This not 
            /// </summary>
            public bool? EnableSendDocument { get; set; }
            
            /// <summary>
            /// No documentation is given for this list. It may be null, because neither the builder
            /// nor the constructor fills it.
            /// </summary>
            public List<MqttPublishFormat> PublishFormats { get; set; }
            /// <summary>
            /// Marks this publish configuration as the default publisher.  The default publisher can not be deleted.
            /// </summary>
            public bool? IsDefaultPublisher { get; set; }
            /// <summary>
            /// Controls whether or not the editor views display the Name text edit box.
            /// </summary>
            public bool? ShowNameEditor { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParser" /> class.
        /// </summary>
        [Obsolete]
        
public MqttAdvancedParser() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Private so that outside code creates instances either through the builder or through the
        /// obsolete parameterless constructor used for deserialization. Values are stored exactly
        /// as passed, including nulls.
        /// </summary>
        private
        MqttAdvancedParser(bool? IsEnabled, string Name, string JsonSchema, string ReceiveProcessingScript, string SampleJsonMessage, string InitializationScript, string SendAspDocument, bool? EnableReceiveProcessor, bool? EnableSendDocument, List<MqttPublishFormat> PublishFormats, bool? IsDefaultPublisher, bool? ShowNameEditor) {
            
            this.IsEnabled = IsEnabled;
            
            
            this.Name = Name;
            
            
            this.JsonSchema = JsonSchema;
            
            
            this.ReceiveProcessingScript = ReceiveProcessingScript;
            
            
            this.SampleJsonMessage = SampleJsonMessage;
            
            
            this.InitializationScript = InitializationScript;
            
            
            this.SendAspDocument = SendAspDocument;
            
            
            this.EnableReceiveProcessor = EnableReceiveProcessor;
            
            
            this.EnableSendDocument = EnableSendDocument;
            
            
            this.PublishFormats = PublishFormats;
            
            
            this.IsDefaultPublisher = IsDefaultPublisher;
            
            
            this.ShowNameEditor = ShowNameEditor;
            
        }
        
        /// <summary>
        /// Each call returns a fresh builder with every field null, because SetupDefaults assigns
        /// nothing.
        /// </summary>
        public static MqttAdvancedParserBuilder Builder() {
            return new MqttAdvancedParserBuilder();
        }
        
        /// <summary>
        /// Seeds a builder with this instance's current values so a caller can change a few fields
        /// and Build a new parser. The PublishFormats list is passed by reference, so the copy and
        /// the original share one list until it is replaced.
        /// </summary>
        public MqttAdvancedParserBuilder With() {
            return Builder()
                .IsEnabled(this.IsEnabled)
                .Name(this.Name)
                .JsonSchema(this.JsonSchema)
                .ReceiveProcessingScript(this.ReceiveProcessingScript)
                .SampleJsonMessage(this.SampleJsonMessage)
                .InitializationScript(this.InitializationScript)
                .SendAspDocument(this.SendAspDocument)
                .EnableReceiveProcessor(this.EnableReceiveProcessor)
                .EnableSendDocument(this.EnableSendDocument)
                .PublishFormats(this.PublishFormats)
                .IsDefaultPublisher(this.IsDefaultPublisher)
                .ShowNameEditor(this.ShowNameEditor);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            // Prints the public properties as text. Nested objects and lists go into the same
            // output, so large scripts make the string long.
            return ObjectExtensions.PropertiesToString(this, false);
        }
        /// <summary>
        /// Falls through to object equality, which is reference identity. Two parsers with
        /// identical field values are not equal unless they are the same instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// The cast to object routes the call to the override above. Without it, overload
        /// resolution would pick this method again and recurse.
        /// </summary>
        public bool Equals(MqttAdvancedParser other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Hash code follows reference identity, consistent with Equals, so a rebuilt copy lands in
        /// a different hash bucket than the original.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// The static object.Equals gives true when both sides are null and false when only one is.
        /// Otherwise it defers to the reference-based override.
        /// </summary>
        public static bool operator == (MqttAdvancedParser left, MqttAdvancedParser right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttAdvancedParser left, MqttAdvancedParser right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        /// <summary>
        /// Fluent builder: every setter stores its value and returns the same builder, so calls can
        /// be chained in any order. A later call to the same setter overwrites the earlier value.
        /// </summary>
        public sealed class MqttAdvancedParserBuilder
        {
            
            private bool? _IsEnabled;
            
            
            private string _Name;
            
            
            private string _JsonSchema;
            
            
            private string _ReceiveProcessingScript;
            
            
            private string _SampleJsonMessage;
            
            
            private string _InitializationScript;
            
            
            private string _SendAspDocument;
            
            
            private bool? _EnableReceiveProcessor;
            
            
            private bool? _EnableSendDocument;
            
            
            private List<MqttPublishFormat> _PublishFormats;
            
            
            private bool? _IsDefaultPublisher;
            
            
            private bool? _ShowNameEditor;
            
            /// <summary>
            /// Internal, so instances come only from MqttAdvancedParser.Builder() or With().
            /// </summary>
            internal MqttAdvancedParserBuilder()
            {
                SetupDefaults();
            }
            
            /// <summary>
            /// Assigns nothing, so every field starts as null and stays null unless a setter is
            /// called.
            /// </summary>
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// If this configuration is enabled at all. If this is not enabled, neither the ReceiveProcessingScript, nor the SendDocument are called! DEPRECATED
            /// </summary>
            public MqttAdvancedParserBuilder IsEnabled(bool? value) {
                this._IsEnabled = value;
                return this;
                
            }
            
            
            /// <summary>
            /// The Name of the parser - used to determine what name is used when subscribing to all globally. This must not be changed in a running configuration!
            /// </summary>
            public MqttAdvancedParserBuilder Name(string value) {
                this._Name = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Json Schema used to validate incoming messages against. Incorrect mesages are sorted out before the ReceiveProcessingScript even sees them.
            /// </summary>
            public MqttAdvancedParserBuilder JsonSchema(string value) {
                this._JsonSchema = value;
                return this;
                
            }
            
            
            /// <summary>
            /// The script that processes the incoming messages and makes the data available for all other scripts and tasks. Not more than one of these scripts can be active at a time (even across different configurations)
            /// </summary>
            public MqttAdvancedParserBuilder ReceiveProcessingScript(string value) {
                this._ReceiveProcessingScript = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Sample JSON message that is used for development of the ReceiveProcessingScript
            /// </summary>
            public MqttAdvancedParserBuilder SampleJsonMessage(string value) {
                this._SampleJsonMessage = value;
                return this;
                
            }
            
            
            /// <summary>
            /// The script that is run for (re-)initialisation of the parser. Activating a new configuration on the parser will rerun this script, as well as disabling a configuration that used to be enabled. This script can be used to cache information over the receive processing runs (e.g. creating Tags once).
            /// </summary>
            public MqttAdvancedParserBuilder InitializationScript(string value) {
                this._InitializationScript = value;
                return this;
                
            }
            
            
            /// <summary>
            /// The Asp script document that is used to process values from the database at user-defined intervals
            /// </summary>
            public MqttAdvancedParserBuilder SendAspDocument(string value) {
                this._SendAspDocument = value;
                return this;
                
            }
            
            
            /// <summary>
            /// If true, the firmware will subscribe to this parser and handle messages completely automatically as configured in this file. Use this when you don't need full interactive control over the parser configuration. This value can't be toggled during runtime. Instead, this parser should only be enabled by the IsEnabled flag.
            /// </summary>
            public MqttAdvancedParserBuilder EnableReceiveProcessor(bool? value) {
                this._EnableReceiveProcessor = value;
                return this;
                
            }
            
            
            /// <summary>
            /// If true, the broker will publish messages on the configure PublishTopic periodically. This can be enabled at all times or toggled during run time. This not 
            /// </summary>
            public MqttAdvancedParserBuilder EnableSendDocument(bool? value) {
                this._EnableSendDocument = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Stores the caller's list itself, not a copy. Later edits to that list show up in any
            /// parser built from this builder.
            /// </summary>
            public MqttAdvancedParserBuilder PublishFormats(List<MqttPublishFormat> value) {
                this._PublishFormats = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Marks this publish configuration as the default publisher.  The default publisher can not be deleted.
            /// </summary>
            public MqttAdvancedParserBuilder IsDefaultPublisher(bool? value) {
                this._IsDefaultPublisher = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Controls whether or not the editor views display the Name text edit box.
            /// </summary>
            public MqttAdvancedParserBuilder ShowNameEditor(bool? value) {
                this._ShowNameEditor = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Builds a new parser from the current fields. The builder can be reused afterward,
            /// and further Build calls produce separate instances.
            /// </summary>
            public MqttAdvancedParser Build()
            {
                // Performs no checks, so Build succeeds even when every field is null.
                Validate();
                return new MqttAdvancedParser(
        		    _IsEnabled,
                    _Name,
                    _JsonSchema,
                    _ReceiveProcessingScript,
                    _SampleJsonMessage,
                    _InitializationScript,
                    _SendAspDocument,
                    _EnableReceiveProcessor,
                    _EnableSendDocument,
                    _PublishFormats,
                    _IsDefaultPublisher,
                    _ShowNameEditor);
            }
            /// <summary>
            /// Has an empty body. Any rule added here runs before each Build and can stop
            /// construction by throwing.
            /// </summary>
            private void Validate()
            {
                
        
            }
        }
        
    }
}
