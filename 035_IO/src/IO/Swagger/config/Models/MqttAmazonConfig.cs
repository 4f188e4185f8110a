namespace IO.Swagger.config.Models
{
    using System;

    using IO.Swagger.config;
    using IO.Swagger.config.Models;
    using Sharpility.Base;
    using Sharpility.Extensions;
    using Sharpility.Util;
    
/// <summary>
/// DEPRECATED! Settings that are unique to the Amazon IoT MQTT broker. Will be replaced by more generic configurations in later firmware releases.
/// </summary>
public sealed class MqttAmazonConfig : System.IEquatable<MqttAmazonConfig>
{
        
            /// <summary>
            /// Client certificate as PEM string. DEPRECATED!
            /// </summary>
            
            public string ClientCertificate { get; set; }
            /// <summary>
            /// Client certificate's private key as PEM string. DEPRECATED!
            /// </summary>
            
            public string ClientPrivateKey { get; set; }
            /// <summary>
            /// CA root certificate as the PEM string. DEPRECATED!
            /// </summary>
            
            public string CaRootCertificate { get; set; }
            
        /// <summary>
        /// Initializes a new instance of the <see cref="MqttAmazonConfig" /> class.
        /// </summary>
        [Obsolete]
        
public MqttAmazonConfig() { /* Required for JSON deserialization */ }
        
        /// <summary>
        /// Private. Construction goes through the builder or the obsolete deserialization
        /// constructor, and the strings are stored as given without parsing.
        /// </summary>
        private
        MqttAmazonConfig(string ClientCertificate, string ClientPrivateKey, string CaRootCertificate) {
            
            this.ClientCertificate = ClientCertificate;
            
            
            this.ClientPrivateKey = ClientPrivateKey;
            
            
            this.CaRootCertificate = CaRootCertificate;
            
        }
        
        public static MqttAmazonConfigBuilder Builder() {
            return new MqttAmazonConfigBuilder();
        }
        
        /// <summary>
        /// Returns a builder preloaded with the three strings so one of them can be replaced while
        /// the others are kept.
        /// </summary>
        public MqttAmazonConfigBuilder With() {
            return Builder()
                .ClientCertificate(this.ClientCertificate)
                .ClientPrivateKey(this.ClientPrivateKey)
                .CaRootCertificate(this.CaRootCertificate);
        }
        
        /// <summary>
        /// A string that represents the current object.
        /// </summary>
        public override string ToString() {
            // Prints every public property, which includes the full certificate and key strings.
            return ObjectExtensions.PropertiesToString(this, false);
        }
        /// <summary>
        /// Reference equality. Two configs with the same PEM strings are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
        
        /// <summary>
        /// The cast to object sends the call to the override above and avoids self-recursion.
        /// </summary>
        public bool Equals(MqttAmazonConfig other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Identity-based hash, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Null-tolerant comparison through object.Equals. Non-null operands compare by reference.
        /// </summary>
        public static bool operator == (MqttAmazonConfig left, MqttAmazonConfig right)
        {
            return Equals(left, right);
        }
        
        public static bool operator != (MqttAmazonConfig left, MqttAmazonConfig right)
        {
            return !Equals(left, right);
        }
    
        


        
        
        

        /// <summary>
        /// Fluent builder. Each setter returns the same instance.
        /// </summary>
        public sealed class MqttAmazonConfigBuilder
        {
            
            private string _ClientCertificate;
            
            
            private string _ClientPrivateKey;
            
            
            private string _CaRootCertificate;
            
            internal MqttAmazonConfigBuilder()
            {
                SetupDefaults();
            }
            
            /// <summary>
            /// No defaults, so all three strings stay null until set.
            /// </summary>
            private void SetupDefaults()
            {
                
        
            }
            
            /// <summary>
            /// Client certificate as PEM string. DEPRECATED!
            /// </summary>
            public MqttAmazonConfigBuilder ClientCertificate(string value) {
                this._ClientCertificate = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Client certificate&#39;s private key as PEM string. DEPRECATED!
            /// </summary>
            public MqttAmazonConfigBuilder ClientPrivateKey(string value) {
                this._ClientPrivateKey = value;
                return this;
                
            }
            
            
            /// <summary>
            /// CA root certificate as the PEM string. DEPRECATED!
            /// </summary>
            public MqttAmazonConfigBuilder CaRootCertificate(string value) {
                this._CaRootCertificate = value;
                return this;
                
            }
            
            
            /// <summary>
            /// Builds with whatever strings were set. Null or empty values are accepted.
            /// </summary>
            public MqttAmazonConfig Build()
            {
                Validate();
                return new MqttAmazonConfig(
                    _ClientCertificate,
                    _ClientPrivateKey,
                    _CaRootCertificate);
            }
            /// <summary>
            /// Empty. No format checks run before Build.
            /// </summary>
            private void Validate()
            {
                
        
            }
        }
        
    }
}
