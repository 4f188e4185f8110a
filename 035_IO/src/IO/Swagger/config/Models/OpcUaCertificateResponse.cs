using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OpcUaCertificateResponse
    /// </summary>
    public sealed class OpcUaCertificateResponse : IEquatable<OpcUaCertificateResponse>{
        
        /// <summary>
        /// Nothing here ties Code to whether Certificate is set.
        /// </summary>
        public ErrorCode Code { get; set; }
        
        /// <summary>
        /// May be null, for example when Code reports a failure; no check enforces either state.
        /// </summary>
        public OpcUaCertificate Certificate { get; set; }
        
        public string Message { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaCertificateResponse() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaCertificateResponse(ErrorCode Code, OpcUaCertificate Certificate, string Message   ) { 
            // Stores the values directly; the certificate object is shared, not copied.
            this.Code = Code;
            this.Certificate = Certificate;
            this.Message = Message;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaCertificateResponseBuilder Builder() { 
            return new OpcUaCertificateResponseBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaCertificateResponseBuilder With() {
            // The copy references the same OpcUaCertificate instance.
            return Builder().Code(Code).Certificate(Certificate).Message(Message);
        }
        public sealed class OpcUaCertificateResponseBuilder { 
            private   ErrorCode _Code; 
            private   OpcUaCertificate _Certificate; 
            private   string _Message;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaCertificateResponseBuilder() {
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
            public OpcUaCertificateResponseBuilder Code(ErrorCode value) {
                    this._Code = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateResponseBuilder Certificate(OpcUaCertificate value) {
                    // The last call wins; null is accepted.
                    this._Certificate = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaCertificateResponseBuilder Message(string value) {
                    this._Message = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaCertificateResponse object.
            /// </summary>
            public OpcUaCertificateResponse Build() {
                Validate();
                
                // Validate has an empty body, so any combination builds.
                return new OpcUaCertificateResponse( _Code, _Certificate, _Message );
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
        /// Returns whether two OpcUaCertificateResponse objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: responses with the same content are not equal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificateResponse objects are equals.
        /// </summary>
        public bool Equals(OpcUaCertificateResponse other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificateResponse objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaCertificateResponse left, OpcUaCertificateResponse right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaCertificateResponse objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaCertificateResponse left, OpcUaCertificateResponse right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
