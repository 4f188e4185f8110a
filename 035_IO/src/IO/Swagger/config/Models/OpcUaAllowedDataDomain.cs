using System;
using IO.Swagger.Attributes;
using Sharpility.Extensions;
using static Sharpility.Base.Asserts;
using static Sharpility.Extensions.StringExtensions;



namespace IO.Swagger.config.Models {
    /// <summary>
    /// OPC UA Allow DomainCredentials to the local computer.
    /// </summary>
    public sealed class OpcUaAllowedDataDomain : IEquatable<OpcUaAllowedDataDomain>{
        
        /// <summary>
        /// DomainName is not normalised, so case and whitespace differences produce different
        /// entries.
        /// </summary>
        public string DomainName { get; set; }
        
        /// <summary>
        /// Null means unspecified; it differs from false and is kept as null.
        /// </summary>
        public bool? IsEnabled { get; set; }
        
        #region "Constructors
        
        /// <summary>
        /// Default constructor.
        /// </summary>
        [Obsolete]
        public OpcUaAllowedDataDomain() { }
        
        /// <summary>
        /// Parameter constructor.
        /// </summary>
        OpcUaAllowedDataDomain(string DomainName, bool? IsEnabled   ) { 
            // Both values are stored as given, with no checks.
            this.DomainName = DomainName;
            this.IsEnabled = IsEnabled;
        }
        #endregion
        #region "Builder class
        
        /// <summary>
        /// Builder class.
        /// </summary>
        public static OpcUaAllowedDataDomainBuilder Builder() { 
            return new OpcUaAllowedDataDomainBuilder();
        }
        
        /// <summary>
        /// Return a builder with this object's attributes filled in.
        /// </summary>
        public OpcUaAllowedDataDomainBuilder With() {
            // Both fields are copied; the copy is independent since string and bool? are
            // immutable.
            return Builder().DomainName(DomainName).IsEnabled(IsEnabled);
        }
        public sealed class OpcUaAllowedDataDomainBuilder { 
            private   string _DomainName; 
            private   bool? _IsEnabled;
            
            
            /// <summary>
            /// This should be called once when an instance is constructed.
            /// </summary>
            internal OpcUaAllowedDataDomainBuilder() {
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
            public OpcUaAllowedDataDomainBuilder DomainName(string value) {
                    // A null or empty name is accepted.
                    this._DomainName = value;
                    return this;
                }
            /// <summary>
            /// Builder method
            /// </summary>
            public OpcUaAllowedDataDomainBuilder IsEnabled(bool? value) {
                    this._IsEnabled = value;
                    return this;
                }
            
            
            /// <summary>
            /// Builds and returns a new OpcUaAllowedDataDomain object.
            /// </summary>
            public OpcUaAllowedDataDomain Build() {
                Validate();
                
                // Validate has an empty body, so a domain with no name still builds.
                return new OpcUaAllowedDataDomain( _DomainName, _IsEnabled );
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
        /// Returns whether two OpcUaAllowedDataDomain objects are equals.
        /// </summary>
        public override bool Equals(object obj) {
            // Reference equality: two entries with the same DomainName are not equal, so
            // duplicates are not detected this way.
            return base.Equals(obj);
        }
        
        /// <summary>
        /// Returns whether two OpcUaAllowedDataDomain objects are equals.
        /// </summary>
        public bool Equals(OpcUaAllowedDataDomain other) {
            return this.Equals((object)other);
        }
        
        /// <summary>
        /// Returns the hash code of this object.
        /// </summary>
        public override int GetHashCode() {
            // The hash follows identity and ignores DomainName.
            return base.GetHashCode();
        }
        
        /// <summary>
        /// Returns whether two OpcUaAllowedDataDomain objects are equals.
        /// </summary>
        public static bool operator ==(OpcUaAllowedDataDomain left, OpcUaAllowedDataDomain right) {
            // object.Equals handles null on either side.
            return object.Equals(left, right);
        }
        
        /// <summary>
        /// Returns whether two OpcUaAllowedDataDomain objects are not equal.
        /// </summary>
        public static bool operator !=(OpcUaAllowedDataDomain left, OpcUaAllowedDataDomain right) {
            return !object.Equals(left, right);
        }
        
        
        
        #endregion
    }
}
