using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC UA Browse Node.
    /// </summary>
    public sealed class OpcUaBrowseNode : IEquatable<OpcUaBrowseNode>{
        
        /// <summary>
        /// Stored as an opaque string; no node id syntax is parsed or checked.
        /// </summary>
        public string NodeId { get; set; }
        
        public string DisplayName { get; set; }
        
        /// <summary>
        /// FullPath is independent of DisplayName; nothing keeps the two consistent.
        /// </summary>
        public string FullPath { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaBrowseNode() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaBrowseNode(string NodeId, string DisplayName, string FullPath   ) { 
            // All three values are stored unchanged.
            this.NodeId = NodeId;
            this.DisplayName = DisplayName;
            this.FullPath = FullPath;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaBrowseNodeBuilder Builder() { 
            return new OpcUaBrowseNodeBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaBrowseNodeBuilder With() {
            // Copies all three strings; the result is independent of the source.
            return Builder().NodeId(NodeId).DisplayName(DisplayName).FullPath(FullPath);
        }
        public sealed class OpcUaBrowseNodeBuilder { 
            private   string _NodeId; 
            private   string _DisplayName; 
            private   string _FullPath;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaBrowseNodeBuilder() {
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
            public OpcUaBrowseNodeBuilder NodeId(string value) {
                    // The last call wins; null is accepted.
                    this._NodeId = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseNodeBuilder DisplayName(string value) {
                    this._DisplayName = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaBrowseNodeBuilder FullPath(string value) {
                    this._FullPath = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaBrowseNode object.
            /// </summary>
            public OpcUaBrowseNode Build() {
                Validate();
                
                // Validate has an empty body, so a node with no NodeId builds.
                return new OpcUaBrowseNode( _NodeId, _DisplayName, _FullPath );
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
        /// Returns whether two OpcUaBrowseNode objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: two nodes with the same NodeId are not equal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseNode objects are equals.
        /// </summary>
        public bool Equals(OpcUaBrowseNode other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity, in step with Equals.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseNode objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaBrowseNode left, OpcUaBrowseNode right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaBrowseNode objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaBrowseNode left, OpcUaBrowseNode right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
