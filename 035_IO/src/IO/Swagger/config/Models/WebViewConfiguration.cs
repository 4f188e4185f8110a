using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{ 
    /// <summary>
    /// Details about the webview
    /// </summary>
    public sealed class WebViewConfiguration : IEquatable<WebViewConfiguration>
    { 
        /// <summary>
        /// True if webview is enabled
        /// </summary>
        public bool? Enabled { get; set; }

        /// <summary>
        /// Start web view in run mode
        /// </summary>
        public bool? StartInRunMode { get; set; }

        /// <summary>
        /// Start web view in kiosk mode
        /// </summary>
        public bool? StartInKioskMode { get; set; }

        /// <summary>
        /// Hide the design mode button
        /// </summary>
        public bool? DisableDesignMode { get; set; }

        /// <summary>
        /// Disable writing data in run mode
        /// </summary>
        public bool? DisableDataWrites { get; set; }

        /// <summary>
        /// Enable showing page information
        /// </summary>
        public bool? EnablePageInformation { get; set; }

        /// <summary>
        /// Configures browser to load configured pages into hidden tabs on startup
        /// </summary>
        public bool? LoadPageAtStartup { get; set; }

        /// <summary>
        /// Configures browser to load configured custom branding pages on startup
        /// </summary>
        public bool? LoadCustomBranding { get; set; }

        /// <summary>
        /// Configures browser to act as a policy server
        /// </summary>
        public bool? ActAsPolicyServer { get; set; }

        /// <summary>
        /// Set the page to load when in run mode
        /// </summary>
        public string StartupPage { get; set; }

        /// <summary>
        /// Gets or Sets CustomBrandingDirectory
        /// </summary>
        public string CustomBrandingDirectory { get; set; }

        /// <summary>
        /// The policy XML for this page
        /// </summary>
        public string PolicyXml { get; set; }

        /// <summary>
        /// don't show the block once the domain is whitelisted
        /// </summary>
        public List<WebViewDomain> DataDomains { get; set; }

        /// <summary>
        /// don't show the block once the page is whitelisted
        /// </summary>
        public List<string> Pages { get; set; }

        /// <summary>
        /// don't show the block once the page is whitelisted
        /// </summary>
        public List<string> BrandingDirectories { get; set; }

        /// <summary>
        /// if true, some websites be it HTML pages, web apis, policy server, etc will be limited by domain(s)
        /// </summary>
        public bool? LimitDomains { get; set; }
        /// <summary>
        /// Calling this constructor gives an obsolete warning. The three lists stay null rather
        /// than empty, so callers must check them before iterating.
        /// </summary>
        [Obsolete]
        public WebViewConfiguration() {}
        /// <summary>
        /// Stores each argument as given. DataDomains, Pages and BrandingDirectories are kept by
        /// reference, not copied.
        /// </summary>
        private WebViewConfiguration(bool? Enabled, bool? StartInRunMode, bool? StartInKioskMode, bool? DisableDesignMode, bool? DisableDataWrites, bool? EnablePageInformation, bool? LoadPageAtStartup, bool? LoadCustomBranding, bool? ActAsPolicyServer, string StartupPage, string CustomBrandingDirectory, string PolicyXml, List<WebViewDomain> DataDomains, List<string> Pages, List<string> BrandingDirectories, bool? LimitDomains) {
            this.Enabled = Enabled;
            this.StartInRunMode = StartInRunMode;
            this.StartInKioskMode = StartInKioskMode;
            this.DisableDesignMode = DisableDesignMode;
            this.DisableDataWrites = DisableDataWrites;
            this.EnablePageInformation = EnablePageInformation;
            this.LoadPageAtStartup = LoadPageAtStartup;
            this.LoadCustomBranding = LoadCustomBranding;
            this.ActAsPolicyServer = ActAsPolicyServer;
            this.StartupPage = StartupPage;
            this.CustomBrandingDirectory = CustomBrandingDirectory;
            this.PolicyXml = PolicyXml;
            this.DataDomains = DataDomains;
            this.Pages = Pages;
            this.BrandingDirectories = BrandingDirectories;
            this.LimitDomains = LimitDomains;
        }
        public static WebViewConfigurationBuilder Builder() { 
            return new WebViewConfigurationBuilder();
        }

        public WebViewConfigurationBuilder With()
        {
            // The new builder receives the same list instances. Adding a domain or page to the
            // built copy also changes this object's lists, so pass new lists to keep them apart.
            return Builder().Enabled(Enabled).StartInRunMode(StartInRunMode).StartInKioskMode(StartInKioskMode).DisableDesignMode(DisableDesignMode).DisableDataWrites(DisableDataWrites).EnablePageInformation(EnablePageInformation).LoadPageAtStartup(LoadPageAtStartup).LoadCustomBranding(LoadCustomBranding).ActAsPolicyServer(ActAsPolicyServer).StartupPage(StartupPage).CustomBrandingDirectory(CustomBrandingDirectory).PolicyXml(PolicyXml).DataDomains(DataDomains).Pages(Pages).BrandingDirectories(BrandingDirectories).LimitDomains(LimitDomains);
        }

        /// <summary>
        /// Chainable setters with last-write-wins. Flags that are never set stay null, not false.
        /// </summary>
        public sealed class WebViewConfigurationBuilder
        {
            private bool? _Enabled;
            private bool? _StartInRunMode;
            private bool? _StartInKioskMode;
            private bool? _DisableDesignMode;
            private bool? _DisableDataWrites;
            private bool? _EnablePageInformation;
            private bool? _LoadPageAtStartup;
            private bool? _LoadCustomBranding;
            private bool? _ActAsPolicyServer;
            private string _StartupPage;
            private string _CustomBrandingDirectory;
            private string _PolicyXml;
            private List<WebViewDomain> _DataDomains;
            private List<string> _Pages;
            private List<string> _BrandingDirectories;
            private bool? _LimitDomains;

            internal WebViewConfigurationBuilder() {
                SetupDefaults();
            }

            /// <summary>
            /// Empty, so the lists default to null, not empty lists.
            /// </summary>
            private void SetupDefaults()
            {
            }
            public WebViewConfigurationBuilder Enabled(bool? value)
            {
                _Enabled = value;
                return this;
            }

            public WebViewConfigurationBuilder StartInRunMode(bool? value)
            {
                _StartInRunMode = value;
                return this;
            }

            public WebViewConfigurationBuilder StartInKioskMode(bool? value)
            {
                _StartInKioskMode = value;
                return this;
            }

            public WebViewConfigurationBuilder DisableDesignMode(bool? value)
            {
                _DisableDesignMode = value;
                return this;
            }

            public WebViewConfigurationBuilder DisableDataWrites(bool? value)
            {
                _DisableDataWrites = value;
                return this;
            }

            public WebViewConfigurationBuilder EnablePageInformation(bool? value)
            {
                _EnablePageInformation = value;
                return this;
            }

            public WebViewConfigurationBuilder LoadPageAtStartup(bool? value)
            {
                _LoadPageAtStartup = value;
                return this;
            }

            public WebViewConfigurationBuilder LoadCustomBranding(bool? value)
            {
                _LoadCustomBranding = value;
                return this;
            }

            public WebViewConfigurationBuilder ActAsPolicyServer(bool? value)
            {
                _ActAsPolicyServer = value;
                return this;
            }

            public WebViewConfigurationBuilder StartupPage(string value)
            {
                _StartupPage = value;
                return this;
            }

            public WebViewConfigurationBuilder CustomBrandingDirectory(string value)
            {
                _CustomBrandingDirectory = value;
                return this;
            }

            public WebViewConfigurationBuilder PolicyXml(string value)
            {
                _PolicyXml = value;
                return this;
            }

            /// <summary>
            /// Stores the caller's list itself. Later changes the caller makes to that list appear
            /// in every configuration built from this builder.
            /// </summary>
            public WebViewConfigurationBuilder DataDomains(List<WebViewDomain> value)
            {
                _DataDomains = value;
                return this;
            }

            public WebViewConfigurationBuilder Pages(List<string> value)
            {
                _Pages = value;
                return this;
            }

            public WebViewConfigurationBuilder BrandingDirectories(List<string> value)
            {
                _BrandingDirectories = value;
                return this;
            }

            public WebViewConfigurationBuilder LimitDomains(bool? value)
            {
                _LimitDomains = value;
                return this;
            }

            /// <summary>
            /// Each call creates a new configuration, but all of them share whatever list instances
            /// the builder holds.
            /// </summary>
            public WebViewConfiguration Build()
            {
                Validate();
                return new WebViewConfiguration(
                    _Enabled,
                    _StartInRunMode,
                    _StartInKioskMode,
                    _DisableDesignMode,
                    _DisableDataWrites,
                    _EnablePageInformation,
                    _LoadPageAtStartup,
                    _LoadCustomBranding,
                    _ActAsPolicyServer,
                    _StartupPage,
                    _CustomBrandingDirectory,
                    _PolicyXml,
                    _DataDomains,
                    _Pages,
                    _BrandingDirectories,
                    _LimitDomains
                );
            }

            /// <summary>
            /// Has no checks. LimitDomains can be true with a null or empty DataDomains, and
            /// duplicate domains or pages are accepted.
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
            // The text form comes from Sharpility's PropertiesToString. It includes the PolicyXml
            // string, which may be long.
            return this.PropertiesToString();
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference, and the contents of the lists are never compared.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if WebViewConfiguration instances are equal
        /// </summary>
        /// <param name="other">Instance of WebViewConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(WebViewConfiguration other)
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
        /// Compares two instances of WebViewConfiguration
        /// </summary>
        /// <param name="left">Instance of WebViewConfiguration to be compared</param>
        /// <param name="right">Instance of WebViewConfiguration to be compared</param>
        /// <returns>Boolean</returns>
        public static bool operator == (WebViewConfiguration left, WebViewConfiguration right)
        {
            // The static object.Equals handles nulls first, so a null on either side never throws.
            return Equals(left, right);
        }

        /// <summary>
        /// Compares two instances of WebViewConfiguration
        /// </summary>
        /// <param name="left">First instance of WebViewConfiguration to compare</param>
        /// <param name="right">Second instance of WebViewConfiguration to compare</param>
        /// <returns>Boolean</returns>
        public static bool operator != (WebViewConfiguration left, WebViewConfiguration right)
        {
            return !Equals(left, right);
        }
    }
}
