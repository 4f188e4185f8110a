using System;
using System.Collections.Generic;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC UA Browse Response. 
    /// </summary>
    public sealed class OpcUaBrowseResponse : IEquatable<OpcUaBrowseResponse>{
        
        /// <summary>
        /// Code has no nullable wrapper; if ErrorCode is a value type, an unset builder yields its
        /// default value, otherwise null.
        /// </summary>
        public ErrorCode Code { get; set; }
        
        /// <summary>
        /// Children may be null or empty; nothing ties its contents to Code.
        /// </summary>
        public List<OpcUaManualNode> Children { get; set; }
        
        public string Message { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaBrowseResponse() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaBrowseResponse(ErrorCode Code, List<OpcUaManualNode> Children, string Message   ) { 
            // Stores Code, Children and Message as given; the Children list is shared by
            // reference, not copied.
            this.Code = Code;
            this.Children = Children;
            this.Message = Message;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaBrowseResponseBuilder Builder() { 
            return new OpcUaBrowseResponseBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaBrowseResponseBuilder With() {
            // The copy shares the Children list with the original.
            return Builder().Code(Code).Children(Children).Message(Message);
        }
        public sealed class OpcUaBrowseResponseBuilder { 
            private   ErrorCode _Code; 
            private   List<OpcUaManualNode> _Children; 
            private   string _Message;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaBrowseResponseBuilder() {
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
            public OpcUaBrowseResponseBuilder Code(ErrorCode value) {
                    this._Code = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseResponseBuilder Children(List<OpcUaManualNode> value) {
                    // Replaces the whole list rather than merging with it.
                    this._Children = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseResponseBuilder Message(string value) {
                    this._Message = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaBrowseResponse object.
            /// </summary>
            public OpcUaBrowseResponse Build() {
                Validate();
                
                // Validate has an empty body, so any mix of Code, Children and Message builds.
                return new OpcUaBrowseResponse( _Code, _Children, _Message );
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
        /// Returns whether two OpcUaBrowseResponse objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: responses with the same content are not equal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseResponse objects are equals.
        /// </summary>
        public bool Equals(OpcUaBrowseResponse other) {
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
        /// Returns whether two OpcUaBrowseResponse objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaBrowseResponse left, OpcUaBrowseResponse right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseResponse objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaBrowseResponse left, OpcUaBrowseResponse right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
