namespace IO.Swagger.config.Models
{
    using System;
    using System.Collections.Generic;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
/// <summary>
/// model that contains up to five ParserConfigs (received messages) and five PublishFormats (sent messages) and an initialization script. Placed here so that all under one MQTT section, so that there are not so many mfa steps for installing the configs.
/// </summary>
public sealed class MqttAdvancedParserConfig : System.IEquatable<MqttAdvancedParserConfig>
{
        
            /// <summary>
            /// Holds the parser definitions. Nothing here limits their count or checks that their
            /// names are unique, and the list may be null.
            /// </summary>
            public List<MqttAdvancedParser> ParserDefinitions { get; set; }
            /// <summary>
            /// A script that is called once after loading - before any other script - somewhere to put general initializations in
            /// </summary>
            
            public string GlobalInitializationScript { get; set; }
            /// <summary>
            /// contains the documentation string for the javascript functions that the user can call. This is split into three parts as well, so that it does not have to be replaced in every save action. Because the documentation is fixed and independent of the scripts, this should be ignored when parsing (for now).
            /// </summary>
            
            public ScriptDocItem ParserDocItemRoot { get; set; }
            
            /// <summary>
            /// These two roots have no documentation here. They are set and copied the same way as
            /// ParserDocItemRoot.
            /// </summary>
            public ScriptDocItem InitDocItemRoot { get; set; }
            
            public ScriptDocItem PublishDocItemRoot { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAdvancedParserConfig" /> class.
        /// </summary>
        [Obsolete]
        
public MqttAdvancedParserConfig() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Private. Instances come from the builder or from the obsolete constructor used for
        /// deserialization.
        /// </summary>
        private
        MqttAdvancedParserConfig(List<MqttAdvancedParser> ParserDefinitions, string GlobalInitializationScript, ScriptDocItem ParserDocItemRoot, ScriptDocItem InitDocItemRoot, ScriptDocItem PublishDocItemRoot) {
            
            this.ParserDefinitions = ParserDefinitions;
            
            
            this.GlobalInitializationScript = GlobalInitializationScript;
            
            
            this.ParserDocItemRoot = ParserDocItemRoot;
            
            
            this.InitDocItemRoot = InitDocItemRoot;
            
            
            this.PublishDocItemRoot = PublishDocItemRoot;
            
        }
        
        public static MqttAdvancedParserConfigBuilder Builder() {
            return new MqttAdvancedParserConfigBuilder();
        }
        
        /// <summary>
        /// Copies the current values into a new builder. ParserDefinitions and the ScriptDocItem
        /// roots are passed as references, so the copy shares those objects with this instance.
        /// </summary>
        public MqttAdvancedParserConfigBuilder With() {
            return Builder()
                .ParserDefinitions(this.ParserDefinitions)
                .GlobalInitializationScript(this.GlobalInitializationScript)
                .ParserDocItemRoot(this.ParserDocItemRoot)
                .InitDocItemRoot(this.InitDocItemRoot)
                .PublishDocItemRoot(this.PublishDocItemRoot);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            // Prints properties, including the whole ParserDefinitions list and the three
            // documentation trees, so the output can be large.
            return ObjectExtensions.PropertiesToString(this, false);
        }
        /// <summary>
        /// Reference identity only. Two configs holding equal parser lists are still unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// The cast to object makes this call the override above instead of calling itself.
        /// </summary>
        public bool Equals(MqttAdvancedParserConfig other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Based on the instance identity, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Null on both sides compares equal and null on one side compares unequal. Otherwise the
        /// reference-based override decides.
        /// </summary>
        public static bool operator == (MqttAdvancedParserConfig left, MqttAdvancedParserConfig right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttAdvancedParserConfig left, MqttAdvancedParserConfig right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        /// <summary>
        /// Chained setters. The last value set for a field wins.
        /// </summary>
        public sealed class MqttAdvancedParserConfigBuilder
        {
            
            private List<MqttAdvancedParser> _ParserDefinitions;
            
            
            private string _GlobalInitializationScript;
            
            
            private ScriptDocItem _ParserDocItemRoot;
            
            
            private ScriptDocItem _InitDocItemRoot;
            
            
            private ScriptDocItem _PublishDocItemRoot;
            
            internal MqttAdvancedParserConfigBuilder()
            {
                SetupDefaults();
            }
            
            /// <summary>
            /// Leaves every field null. A config built without setters has no parsers and no
            /// scripts.
            /// </summary>
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// Keeps the caller's list instance. Items added to it later appear in the built
            /// config.
            /// </summary>
            public MqttAdvancedParserConfigBuilder ParserDefinitions(List<MqttAdvancedParser> value) {
                this._ParserDefinitions = value;
                return this;
                
            }
            
            
            /// <summary>
            /// A script that is called once after loading - before any other script - somewhere to put general initializations in
            /// </summary>
            public MqttAdvancedParserConfigBuilder GlobalInitializationScript(string value) {
                this._GlobalInitializationScript = value;
                return this;
                
            }
            
            
            /// <summary>
            /// contains the documentation string for the javascript functions that the user can call. This is split into three parts as well, so that it does not have to be replaced in every save action. Because the documentation is fixed and independent of the scripts, this should be ignored when parsing (for now).
            /// </summary>
            public MqttAdvancedParserConfigBuilder ParserDocItemRoot(ScriptDocItem value) {
                this._ParserDocItemRoot = value;
                return this;
                
            }
            
            
            public MqttAdvancedParserConfigBuilder InitDocItemRoot(ScriptDocItem value) {
                this._InitDocItemRoot = value;
                return this;
                
            }
            
            
            public MqttAdvancedParserConfigBuilder PublishDocItemRoot(ScriptDocItem value) {
                this._PublishDocItemRoot = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Passes the fields through unchanged. No field is required.
            /// </summary>
            public MqttAdvancedParserConfig Build()
            {
                Validate();
                return new MqttAdvancedParserConfig(
                    _ParserDefinitions,
                    _GlobalInitializationScript,
                    _ParserDocItemRoot,
                    _InitDocItemRoot,
                    _PublishDocItemRoot);
            }
            /// <summary>
            /// Empty, so Build never rejects input.
            /// </summary>
            private void Validate()
            {
                
        
            }
        }
        
    }
}
