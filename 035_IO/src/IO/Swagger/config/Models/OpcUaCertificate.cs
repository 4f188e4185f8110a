using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC UA Certificate.
    /// </summary>
    public sealed class OpcUaCertificate : IEquatable<OpcUaCertificate>{
        
        /// <summary>
        /// Nothing here checks that this text is valid Base64 or that it matches Certificate.
        /// </summary>
        public string Base64Content { get; set; }
        
        /// <summary>
        /// Typed as object, so any value is accepted; serialisers see only its runtime type.
        /// </summary>
        public object Certificate { get; set; }
        
        /// <summary>
        /// Free text with no allowed-value check.
        /// </summary>
        public string StoreType { get; set; }
        
        public string StorePath { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaCertificate() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaCertificate(string Base64Content, object Certificate, string StoreType, string StorePath   ) { 
            // All four values are stored unchanged.
            this.Base64Content = Base64Content;
            this.Certificate = Certificate;
            this.StoreType = StoreType;
            this.StorePath = StorePath;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaCertificateBuilder Builder() { 
            return new OpcUaCertificateBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaCertificateBuilder With() {
            // Certificate is copied by reference, so the copy and the original share that object.
            return Builder().Base64Content(Base64Content).Certificate(Certificate).StoreType(StoreType).StorePath(StorePath);
        }
        public sealed class OpcUaCertificateBuilder { 
            private   string _Base64Content; 
            private   object _Certificate; 
            private   string _StoreType; 
            private   string _StorePath;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaCertificateBuilder() {
                SetupDefaults();
            }
            
            /// <summary>
            /// Defines default values for the attributes.
            /// </summary>
            private void SetupDefaults() { 
            }

            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateBuilder Base64Content(string value) {
                    this._Base64Content = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateBuilder Certificate(object value) {
                    // Accepts any object, including null, with no type check.
                    this._Certificate = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateBuilder StoreType(string value) {
                    this._StoreType = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateBuilder StorePath(string value) {
                    this._StorePath = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaCertificate object.
            /// </summary>
            public OpcUaCertificate Build() {
                Validate();
                
                // Validate has an empty body, so a certificate with no content or store builds.
                return new OpcUaCertificate( _Base64Content, _Certificate, _StoreType, _StorePath );
            }

            private void Validate() {
            }
        }

        
        #endregion
        #region "Builtins
        
        /// <summary>
        /// Returns a string representation of this object.
        /// </summary>
        public override string ToString() { 
            return ObjectExtensions.PropertiesToString((object)this, false);
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificate objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: the same certificate content in two instances compares unequal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificate objects are equals.
        /// </summary>
        public bool Equals(OpcUaCertificate other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity, not content.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificate objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaCertificate left, OpcUaCertificate right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificate objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaCertificate left, OpcUaCertificate right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
