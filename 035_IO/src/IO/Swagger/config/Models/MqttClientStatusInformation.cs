/*
 * Wraps a list of client connection status entries in a mutable model with a nested fluent
 * builder, following the same pattern as the client configuration model. Builder() starts with a
 * null list, ClientStatusList() stores the given list reference, and Build() hands it to the
 * private constructor. Equality and hashing come from object, so they compare identity.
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
    
/// <summary>
/// Contains information to the Client plugin
/// </summary>
public sealed class MqttClientStatusInformation : System.IEquatable<MqttClientStatusInformation>
{
        
            /// <summary>
            /// Gets or Sets Status Infos
            /// </summary>
            
            public List<ClientConnectionStatus> ClientStatusList { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttClientStatusInformation" /> class.
        /// </summary>
        [Obsolete]
        
public MqttClientStatusInformation() { /* Required for JSON deserialization */ }
        
        private
        MqttClientStatusInformation(List<ClientConnectionStatus> ClientStatusList) {
            
            this.ClientStatusList = ClientStatusList;
            
        }
        
        public static MqttClientStatusInformationBuilder Builder() {
            return new MqttClientStatusInformationBuilder();
        }
        
        /// <summary>
        /// The new builder holds the same list instance as this object. Building from it without
        /// replacing the list yields an object that shares that list.
        /// </summary>
        public MqttClientStatusInformationBuilder With() {
            return Builder()
                .ClientStatusList(this.ClientStatusList);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            return ObjectExtensions.PropertiesToString(this, false);
        }
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Casting to object routes this call to the Equals(object) override, which keeps the typed
        /// and untyped comparisons consistent.
        /// </summary>
        public bool Equals(MqttClientStatusInformation other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// This matches the reference-based Equals, so instances in a hash set or dictionary are
        /// told apart by identity even when their lists hold the same entries.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        public static bool operator == (MqttClientStatusInformation left, MqttClientStatusInformation right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttClientStatusInformation left, MqttClientStatusInformation right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        public sealed class MqttClientStatusInformationBuilder
        {
            
            private List<ClientConnectionStatus> _ClientStatusList;
            
            internal MqttClientStatusInformationBuilder()
            {
                SetupDefaults();
            }
            
            private void SetupDefaults()
            {
                
        
            }
            
            public MqttClientStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value) {
                this._ClientStatusList = value;
                return this;
                
            }
            
            
            /// <summary>
            /// If ClientStatusList() was never called, the built object's ClientStatusList is null
            /// rather than an empty list.
            /// </summary>
            public MqttClientStatusInformation Build()
            {
                Validate();
                return new MqttClientStatusInformation(
                    _ClientStatusList);
            }
            private void Validate()
            {
                
        
            }
        }
        
    }
}
