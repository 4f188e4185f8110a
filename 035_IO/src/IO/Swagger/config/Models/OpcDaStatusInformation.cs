using System;
using System.Collections.Generic;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC Status Information. 
    /// </summary>
    public sealed class OpcDaStatusInformation : IEquatable<OpcDaStatusInformation>{
        
        /// <summary>
        /// Holds ClientConnectionStatus entries by reference; a null list, an empty list and
        /// duplicate entries are all accepted.
        /// </summary>
        public List<ClientConnectionStatus> ClientStatusList { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcDaStatusInformation() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcDaStatusInformation(List<ClientConnectionStatus> ClientStatusList   ) { 
            // Stores the caller's list instance directly.
            this.ClientStatusList = ClientStatusList;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcDaStatusInformationBuilder Builder() { 
            return new OpcDaStatusInformationBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcDaStatusInformationBuilder With() {
            // The copy shares the same status list, so changes show in both objects.
            return Builder().ClientStatusList(ClientStatusList);
        }
        public sealed class OpcDaStatusInformationBuilder { 
            private   List<ClientConnectionStatus> _ClientStatusList;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcDaStatusInformationBuilder() {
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
            public OpcDaStatusInformationBuilder ClientStatusList(List<ClientConnectionStatus> value) {
                    // Replaces any previously set list; the value is not merged with it.
                    this._ClientStatusList = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcDaStatusInformation object.
            /// </summary>
            public OpcDaStatusInformation Build() {
                Validate();
                
                // No validation runs, so the result may hold a null list.
                return new OpcDaStatusInformation( _ClientStatusList );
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
        /// Returns whether two OpcDaStatusInformation objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: two snapshots with the same statuses are not equal.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcDaStatusInformation objects are equals.
        /// </summary>
        public bool Equals(OpcDaStatusInformation other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash stays consistent with identity-based Equals.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcDaStatusInformation objects are equals.
        /// </summary>
        public static bool operator ==(OpcDaStatusInformation left, OpcDaStatusInformation right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcDaStatusInformation objects are not equal.
        /// </summary>
        public static bool operator !=(OpcDaStatusInformation left, OpcDaStatusInformation right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
