using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC DA Server Definition. This is a querialble node which references a particular OPC DA Server.
    /// </summary>
    public sealed class OpcDaServer : IEquatable<OpcDaServer>{
        ///The the server URL.
        public string Url { get; set; }
        ///The application id of the remote COM host.
        public string Appid { get; set; }
        /// <summary>
        /// Name has no doc comment; like the other fields, it is stored exactly as given.
        /// </summary>
        public string Name { get; set; }
        ///The GUID identifying the remote COM server.
        public string Guid { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcDaServer() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        /// <param Name="Url">The the server URL.</param>
        /// <param Name="Appid">The application id of the remote COM host.</param>
        /// <param Name="Guid">The GUID identifying the remote COM server.</param>
        OpcDaServer(string Url, string Appid, string Name, string Guid   ) { 
            // No format check is made on Url, Appid or Guid; Guid is kept as a string, so
            // malformed values are stored unchanged.
            this.Url = Url;
            this.Appid = Appid;
            this.Name = Name;
            this.Guid = Guid;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcDaServerBuilder Builder() { 
            return new OpcDaServerBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcDaServerBuilder With() {
            // All four fields are copied; the strings are immutable, so the copy is fully
            // independent of the original.
            return Builder().Url(Url).Appid(Appid).Name(Name).Guid(Guid);
        }
        public sealed class OpcDaServerBuilder { 
            private   string _Url; 
            private   string _Appid; 
            private   string _Name; 
            private   string _Guid;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcDaServerBuilder() {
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
            public OpcDaServerBuilder Url(string value) {
                    // The last call wins; null clears any earlier value.
                    this._Url = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcDaServerBuilder Appid(string value) {
                    this._Appid = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcDaServerBuilder Name(string value) {
                    this._Name = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcDaServerBuilder Guid(string value) {
                    this._Guid = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcDaServer object.
            /// </summary>
            public OpcDaServer Build() {
                // Validate has an empty body, so a server with no Url or Guid still builds.
                Validate();
                
                return new OpcDaServer( _Url, _Appid, _Name, _Guid );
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
        /// Returns whether two OpcDaServer objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: two entries for the same server GUID are not equal, so Distinct
            // or HashSet will not merge them.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcDaServer objects are equals.
        /// </summary>
        public bool Equals(OpcDaServer other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity, not Guid, in step with Equals.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcDaServer objects are equals.
        /// </summary>
        public static bool operator ==(OpcDaServer left, OpcDaServer right) {
            // object.Equals handles nulls, so comparing null to null gives true.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcDaServer objects are not equal.
        /// </summary>
        public static bool operator !=(OpcDaServer left, OpcDaServer right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
