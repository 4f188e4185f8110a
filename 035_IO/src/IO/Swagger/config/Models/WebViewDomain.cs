using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Website data for enabling a website
    /// </summary>
    public sealed class WebViewDomain : IEquatable<WebViewDomain>
    { 
        /// <summary>
        /// URL of domain
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True if its whitelisted
        /// </summary>
        public bool? Enabled { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. Name and Enabled are both left null.
        /// </summary>
        [Obsolete]
        public WebViewDomain() {}
        /// <summary>
        /// Stores the values unchanged. The Name is not normalised, so differences in case or a
        /// trailing slash are kept.
        /// </summary>
        private WebViewDomain(string Name, bool? Enabled) {
            this.Name = Name;
            this.Enabled = Enabled;
        }
        public static WebViewDomainBuilder Builder() { 
            return new WebViewDomainBuilder();
        }

        public WebViewDomainBuilder With()
        {
            // Copies both fields into a new builder, for example to change Enabled while keeping
            // the same Name.
            return Builder().Name(Name).Enabled(Enabled);
        }

        /// <summary>
        /// Chainable setters; the last value set for a field is the one used.
        /// </summary>
        public sealed class WebViewDomainBuilder
        {
            private string _Name;
            private bool? _Enabled;

            internal WebViewDomainBuilder() {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }
            public WebViewDomainBuilder Name(string value)
            {
                _Name = value;
                return this;
            }

            public WebViewDomainBuilder Enabled(bool? value)
            {
                _Enabled = value;
                return this;
            }

            /// <summary>
            /// Validate does nothing, so a domain with a null Name builds without error.
            /// </summary>
            public WebViewDomain Build()
            {
                Validate();
                return new WebViewDomain(
                    _Name,
                    _Enabled
                );
            }

            private void Validate()
            {
            }
        }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference. Two entries with the same Name are not equal, so a
            // List.Contains check will not catch duplicate domains.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if WebViewDomain instances are equal
        /// </summary>
        /// <param name="other">Instance of WebViewDomain to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WebViewDomain other)
        {
            return this.Equals((object)other);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
	    public override int GetHashCode()
	    {
            // The hash code is per instance and matches the reference equality above.
            return base.GetHashCode();
	    }
    
        /// <summary>
        /// Compares two instances of WebViewDomain
        /// </summary>
        /// <param name="left">Instance of WebViewDomain to be compared</param>
        /// <param name="right">Instance of WebViewDomain to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (WebViewDomain left, WebViewDomain right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of WebViewDomain
        /// </summary>
        /// <param name="left">First instance of WebViewDomain to compare</param>
        /// <param name="right">Second instance of WebViewDomain to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (WebViewDomain left, WebViewDomain right)
        {
            return !Equals(left, right);
        }
    }
}
