using System;
using System.Collections.Generic;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC DA Server List. This is a querialble node which shows all of the OPC servers that were found on the local host or on the remote hosts in the OPC DA Service hostname list.
    /// </summary>
    public sealed class OpcDaServerList : IEquatable<OpcDaServerList>{
        
        /// <summary>
        /// The list holds references to OpcDaServer objects; no copy is made, and null, empty and
        /// duplicate entries are all allowed.
        /// </summary>
        public List<OpcDaServer> Servers { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcDaServerList() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcDaServerList(List<OpcDaServer> Servers   ) { 
            // The list instance is stored as given, so the caller keeps the ability to change it.
            this.Servers = Servers;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcDaServerListBuilder Builder() { 
            return new OpcDaServerListBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcDaServerListBuilder With() {
            // The copy shares both the list and the server objects inside it.
            return Builder().Servers(Servers);
        }
        public sealed class OpcDaServerListBuilder { 
            private   List<OpcDaServer> _Servers;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcDaServerListBuilder() {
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
            public OpcDaServerListBuilder Servers(List<OpcDaServer> value) {
                    // Replaces the whole list rather than appending to it.
                    this._Servers = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcDaServerList object.
            /// </summary>
            public OpcDaServerList Build() {
                Validate();
                
                // Validate has an empty body, so a null Servers list builds.
                return new OpcDaServerList( _Servers );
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
        /// Returns whether two OpcDaServerList objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Lists with the same servers are unequal unless they are the same instance.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcDaServerList objects are equals.
        /// </summary>
        public bool Equals(OpcDaServerList other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash matches reference equality and ignores the contents.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcDaServerList objects are equals.
        /// </summary>
        public static bool operator ==(OpcDaServerList left, OpcDaServerList right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcDaServerList objects are not equal.
        /// </summary>
        public static bool operator !=(OpcDaServerList left, OpcDaServerList right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
