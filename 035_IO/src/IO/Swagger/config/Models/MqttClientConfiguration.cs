/*
 * Holds the MQTT client settings, an enable flag and a list of connection configurations, as a
 * mutable model that can also be created through a nested fluent builder. Builder() returns an
 * empty builder. Each setter stores its value and returns the same builder for chaining, and
 * Build() passes every stored value unchanged to the private constructor. With() seeds a new
 * builder from an existing instance so that a modified copy can be built. Equality and hashing
 * compare references, not property contents.
 */
namespace IO.Swagger.config.Models
{
    using System;
    using System.Collections.Generic;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
public sealed class MqttClientConfiguration : System.IEquatable<MqttClientConfiguration>
{
        
            /// <summary>
            /// Activates the MQTT client plugin
            /// </summary>
            public bool? IsEnabled { get; set; }
            /// <summary>
            /// List of broker connections (up to 5) that the client should maintain. 
            /// </summary>
            
            public List<MqttConnectionConfig> Connections { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttClientConfiguration" /> class.
        /// </summary>
        [Obsolete]
        
public MqttClientConfiguration() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Only the nested builder calls this. It assigns each argument to the property of the same
        /// name without checks.
        /// </summary>
        private
        MqttClientConfiguration(bool? IsEnabled, List<MqttConnectionConfig> Connections) {
            
            this.IsEnabled = IsEnabled;
            
            
            this.Connections = Connections;
            
        }
        
        public static MqttClientConfigurationBuilder Builder() {
            return new MqttClientConfigurationBuilder();
        }
        
        /// <summary>
        /// The builder receives the same Connections list reference, so changes made to that list
        /// through either the original or the built copy show up in both.
        /// </summary>
        public MqttClientConfigurationBuilder With() {
            return Builder()
                .IsEnabled(this.IsEnabled)
                .Connections(this.Connections);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            return ObjectExtensions.PropertiesToString(this, false);
        }
        public override bool Equals(object obj)
        {
            // Object.Equals compares references here, so two instances with identical property
            // values are unequal unless they are the same object.
            return base.Equals(obj);
        }
        
        public bool Equals(MqttClientConfiguration other)
        {
            return this.Equals((object)other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// The static object.Equals returns true when both are null and false when only one is.
        /// Otherwise it calls the reference-based override above.
        /// </summary>
        public static bool operator == (MqttClientConfiguration left, MqttClientConfiguration right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttClientConfiguration left, MqttClientConfiguration right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        public sealed class MqttClientConfigurationBuilder
        {
            
            private bool? _IsEnabled;
            
            
            private List<MqttConnectionConfig> _Connections;
            
            internal MqttClientConfigurationBuilder()
            {
                SetupDefaults();
            }
            
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// Activates the MQTT client plugin
            /// </summary>
            public MqttClientConfigurationBuilder IsEnabled(bool? value) {
                this._IsEnabled = value;
                return this;
                
            }
            
            
            /// <summary>
            /// List of broker connections (up to 5) that the client should maintain. 
            /// </summary>
            public MqttClientConfigurationBuilder Connections(List<MqttConnectionConfig> value) {
                this._Connections = value;
                return this;
                
            }
            
            
            /// <summary>
            /// A setter that was never called leaves its field at null, and that null goes into the
            /// built object. For example, Builder().IsEnabled(true).Build() yields Connections ==
            /// null.
            /// </summary>
            public MqttClientConfiguration Build()
            {
                Validate();
                return new MqttClientConfiguration(
        		    _IsEnabled,
                    _Connections);
            }
            private void Validate()
            {
                
        
            }
        }
        
    }
}
