using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC UA Browse Request.  If no NodeId and SessionId provided, a new continuation point is generated based on NodeId \&quot;i\&quot; and the response is a list of configured sessions and their respective root node id\&apos;s. If SessionId is specifed and NodeId is empty, the response is a list of the namespaces for the session.  If NodeId is specified and SessionId is empty, a new continuation point is created and generated based on NodeId \&quot;i\&quot; and the specified session\&apos;s OpcUaServerConnection config.  If NodeId and SessionId is specified, the response is a list of manual nodes of type OpcUaSubNode for the specified node identifier within the specified session.
    /// </summary>
    public sealed class OpcUaBrowseRequest : IEquatable<OpcUaBrowseRequest>{
        
        /// <summary>
        /// Null and empty are both possible here; per the summary, an empty value selects a
        /// different browse mode, so keep that distinction when setting it.
        /// </summary>
        public string NodeId { get; set; }
        
        /// <summary>
        /// Combined with NodeId, this picks one of the four browse modes described in the summary.
        /// </summary>
        public string SessionId { get; set; }
        
        /// <summary>
        /// Null means unspecified and is passed on as given, not turned into false.
        /// </summary>
        public bool? Recursive { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaBrowseRequest() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaBrowseRequest(string NodeId, string SessionId, bool? Recursive   ) { 
            // Nothing checks which combination of NodeId and SessionId is set; every mode builds.
            this.NodeId = NodeId;
            this.SessionId = SessionId;
            this.Recursive = Recursive;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaBrowseRequestBuilder Builder() { 
            return new OpcUaBrowseRequestBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaBrowseRequestBuilder With() {
            // Copies all three fields, so With().SessionId(x).Build() changes the session and
            // keeps the same node.
            return Builder().NodeId(NodeId).SessionId(SessionId).Recursive(Recursive);
        }
        public sealed class OpcUaBrowseRequestBuilder { 
            private   string _NodeId; 
            private   string _SessionId; 
            private   bool? _Recursive;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaBrowseRequestBuilder() {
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
            public OpcUaBrowseRequestBuilder NodeId(string value) {
                    this._NodeId = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseRequestBuilder SessionId(string value) {
                    this._SessionId = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseRequestBuilder Recursive(bool? value) {
                    this._Recursive = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaBrowseRequest object.
            /// </summary>
            public OpcUaBrowseRequest Build() {
                Validate();
                
                // Validate has an empty body, so a request with every field null builds.
                return new OpcUaBrowseRequest( _NodeId, _SessionId, _Recursive );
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
        /// Returns whether two OpcUaBrowseRequest objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: identical requests are not equal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseRequest objects are equals.
        /// </summary>
        public bool Equals(OpcUaBrowseRequest other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity and ignores the field values.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseRequest objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaBrowseRequest left, OpcUaBrowseRequest right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseRequest objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaBrowseRequest left, OpcUaBrowseRequest right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
