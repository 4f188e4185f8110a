using System;
using System.Collections.Generic;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// List of OPC DA Server Hosts. Specify here a list of OPC DA client a service that provides a list of hostnames which will respond to OPC DA Server lookup requests. DA Serivce or DA Client must be installed on the remote host.   OPC DA is based on COM/DCOM so the list will usually only contain hostnames.
    /// </summary>
    public sealed class OpcDaHostList : IEquatable<OpcDaHostList>{
        
        /// <summary>
        /// The list is held by reference; a list passed to the builder and changed later changes
        /// this object too. Null and empty lists are both accepted.
        /// </summary>
        public List<string> Hosts { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcDaHostList() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcDaHostList(List<string> Hosts   ) { 
            this.Hosts = Hosts;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcDaHostListBuilder Builder() { 
            return new OpcDaHostListBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcDaHostListBuilder With() {
            // The copy shares the same Hosts list instance, so adding a host through the copy also
            // changes the original.
            return Builder().Hosts(Hosts);
        }
        public sealed class OpcDaHostListBuilder { 
            private   List<string> _Hosts;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcDaHostListBuilder() {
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
            public OpcDaHostListBuilder Hosts(List<string> value) {
                    // No copy or duplicate check is made; repeated hostnames stay in the list.
                    this._Hosts = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcDaHostList object.
            /// </summary>
            public OpcDaHostList Build() {
                Validate();
                
                // Validate has an empty body, so a null Hosts list passes into the built object.
                return new OpcDaHostList( _Hosts );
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
        /// Returns whether two OpcDaHostList objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: two host lists with the same entries compare unequal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcDaHostList objects are equals.
        /// </summary>
        public bool Equals(OpcDaHostList other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // Consistent with reference equality; the hash ignores the list contents.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcDaHostList objects are equals.
        /// </summary>
        public static bool operator ==(OpcDaHostList left, OpcDaHostList right) {
            // object.Equals handles nulls, so both operators are safe on null operands.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcDaHostList objects are not equal.
        /// </summary>
        public static bool operator !=(OpcDaHostList left, OpcDaHostList right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
