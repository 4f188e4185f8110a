using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Details about the web server
    /// </summary>
    public sealed class WebServerConfiguration : IEquatable<WebServerConfiguration>
    { 
        /// <summary>
        /// True if the webserver is enabled by default
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// True to enable SSL, false otherwise
        /// </summary>
        public bool? IsSsl { get; set; }

        /// <summary>
        /// True if the webserver should require authentication
        /// </summary>
        public bool? UsePassword { get; set; }

        /// <summary>
        /// True if the server should allow directory listings
        /// </summary>
        public bool? AllowDirListing { get; set; }

        /// <summary>
        /// Gets or Sets Port
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// Gets or Sets SslPort
        /// </summary>
        public int? SslPort { get; set; }

        /// <summary>
        /// The directory to be used for web pages
        /// </summary>
        public string DocumentRoot { get; set; }

        /// <summary>
        /// The authentication realm
        /// </summary>
        public string AuthenticationRealm { get; set; }

        /// <summary>
        /// The name of the error log
        /// </summary>
        public string ErrorLog { get; set; }

        /// <summary>
        /// The name of the access log
        /// </summary>
        public string AccessLog { get; set; }

        /// <summary>
        /// The name of the file that holds the certificate for SSL
        /// </summary>
        public string SslCertificate { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. All flags, ports and paths are left
        /// null.
        /// </summary>
        [Obsolete]
        public WebServerConfiguration() {}
        /// <summary>
        /// Stores each value as given. Port and SslPort are not range-checked, and IsSsl is not
        /// tied to SslCertificate being set.
        /// </summary>
        private WebServerConfiguration(bool? Enabled, bool? IsSsl, bool? UsePassword, bool? AllowDirListing, int? Port, int? SslPort, string DocumentRoot, string AuthenticationRealm, string ErrorLog, string AccessLog, string SslCertificate) {
            this.Enabled = Enabled;
            this.IsSsl = IsSsl;
            this.UsePassword = UsePassword;
            this.AllowDirListing = AllowDirListing;
            this.Port = Port;
            this.SslPort = SslPort;
            this.DocumentRoot = DocumentRoot;
            this.AuthenticationRealm = AuthenticationRealm;
            this.ErrorLog = ErrorLog;
            this.AccessLog = AccessLog;
            this.SslCertificate = SslCertificate;
        }
        public static WebServerConfigurationBuilder Builder() { 
            return new WebServerConfigurationBuilder();
        }

        /// <summary>
        /// Copies every setting into a new builder, so a single field such as Port can be changed
        /// while the others are kept.
        /// </summary>
        public WebServerConfigurationBuilder With()
        {
            return Builder().Enabled(Enabled).IsSsl(IsSsl).UsePassword(UsePassword).AllowDirListing(AllowDirListing).Port(Port).SslPort(SslPort).DocumentRoot(DocumentRoot).AuthenticationRealm(AuthenticationRealm).ErrorLog(ErrorLog).AccessLog(AccessLog).SslCertificate(SslCertificate);
        }

        /// <summary>
        /// Chainable setters with last-write-wins. Nothing is defaulted, so a setting that is never
        /// set stays null rather than false or zero.
        /// </summary>
        public sealed class WebServerConfigurationBuilder
        {
            private bool? _Enabled;
            private bool? _IsSsl;
            private bool? _UsePassword;
            private bool? _AllowDirListing;
            private int? _Port;
            private int? _SslPort;
            private string _DocumentRoot;
            private string _AuthenticationRealm;
            private string _ErrorLog;
            private string _AccessLog;
            private string _SslCertificate;

            internal WebServerConfigurationBuilder() {
                SetupDefaults();
            }

            /// <summary>
            /// Empty, so Enabled, IsSsl and the other flags start as null, not false.
            /// </summary>
            private void SetupDefaults()
            {
            }
            public WebServerConfigurationBuilder Enabled(bool? value)
            {
                _Enabled = value;
                return this;
            }

            public WebServerConfigurationBuilder IsSsl(bool? value)
            {
                _IsSsl = value;
                return this;
            }

            public WebServerConfigurationBuilder UsePassword(bool? value)
            {
                _UsePassword = value;
                return this;
            }

            public WebServerConfigurationBuilder AllowDirListing(bool? value)
            {
                _AllowDirListing = value;
                return this;
            }

            /// <summary>
            /// Takes any int, including zero, negative values or values above 65535. No check runs
            /// here or in Validate.
            /// </summary>
            public WebServerConfigurationBuilder Port(int? value)
            {
                _Port = value;
                return this;
            }

            public WebServerConfigurationBuilder SslPort(int? value)
            {
                _SslPort = value;
                return this;
            }

            public WebServerConfigurationBuilder DocumentRoot(string value)
            {
                _DocumentRoot = value;
                return this;
            }

            public WebServerConfigurationBuilder AuthenticationRealm(string value)
            {
                _AuthenticationRealm = value;
                return this;
            }

            public WebServerConfigurationBuilder ErrorLog(string value)
            {
                _ErrorLog = value;
                return this;
            }

            public WebServerConfigurationBuilder AccessLog(string value)
            {
                _AccessLog = value;
                return this;
            }

            public WebServerConfigurationBuilder SslCertificate(string value)
            {
                _SslCertificate = value;
                return this;
            }

            /// <summary>
            /// Build can be called repeatedly on one builder, and each call gives a separate
            /// instance with the same values.
            /// </summary>
            public WebServerConfiguration Build()
            {
                Validate();
                return new WebServerConfiguration(
                    _Enabled,
                    _IsSsl,
                    _UsePassword,
                    _AllowDirListing,
                    _Port,
                    _SslPort,
                    _DocumentRoot,
                    _AuthenticationRealm,
                    _ErrorLog,
                    _AccessLog,
                    _SslCertificate
                );
            }

            /// <summary>
            /// Has no checks, so combinations such as IsSsl true with no SslCertificate, or Port
            /// equal to SslPort, are accepted.
            /// </summary>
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
            // The text form comes from Sharpility's PropertiesToString. It lists the path and
            // certificate file name properties, so log it with that in mind.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference. A reloaded configuration with identical values is not
            // equal to the previous one, so detecting a change needs a comparison field by field.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if WebServerConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of WebServerConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WebServerConfiguration other)
        {
            // Routes to the object overload, so this also compares by reference.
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
        /// Compares two instances of WebServerConfiguration
        /// </summary>
        /// <param name="left">Instance of WebServerConfiguration to be compared</param>
        /// <param name="right">Instance of WebServerConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (WebServerConfiguration left, WebServerConfiguration right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of WebServerConfiguration
        /// </summary>
        /// <param name="left">First instance of WebServerConfiguration to compare</param>
        /// <param name="right">Second instance of WebServerConfiguration to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (WebServerConfiguration left, WebServerConfiguration right)
        {
            return !Equals(left, right);
        }
    }
}
