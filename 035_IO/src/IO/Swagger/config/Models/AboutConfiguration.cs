/*
 * Holds twenty-two configuration values (product and company names, version, links, directories,
 * host flags and legal messages) as a mutable object with public properties, plus a fluent builder
 * for creating instances. Callers get a builder from Builder(), chain one setter per value, then
 * call Build(), which passes every collected value to the private constructor in fixed positional
 * order. With() works the other way, seeding a new builder with this instance's current values so
 * a changed copy can be built without reassigning the original. Equality and hashing are by
 * reference, not by value.
 */
using System;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// Sealed, so no subclass can override the equality members below. It implements
    /// IEquatable&lt;AboutConfiguration&gt;, yet as those members show, two instances compare equal
    /// only when they are the same object.
    /// </summary>
    public sealed class AboutConfiguration : System.IEquatable<AboutConfiguration>
    { 
        /// <summary>
        /// The Obsolete attribute makes the compiler warn any code that calls this constructor
        /// directly; an object made this way starts with every property at its default until the
        /// setters are used.
        /// </summary>
        [Obsolete("Only used by serializer, use Builder!")]
        public AboutConfiguration() { } 
        /// <summary>
        /// Reachable only from Build(). Parameters are positional, so a new property must be added
        /// here, to the assignments below, to the argument list in Build() and to the chain in
        /// With() together; otherwise values land in the wrong property or are dropped.
        /// </summary>
        private AboutConfiguration(string ProductName, string CompanyName, string Version, string ProductUrl, string ProductEmail, string PartnerUrl, string ConfigDir, string InstallDir, string ProcessOwner, bool? IsService, bool? IsCloud, bool? IsDemo, HostType HostType, string InstanceGuid, string AboutImage, string WindowIcon, string FreeSoftwareMessage, string CopyrightMessage, string TrademarkMessage1, string TrademarkMessage2, string PatentMessage, string HelpUrl) 
        {
            // Each parameter has the same name as its property, so the this. qualifier is what
            // makes the left side the property; without it the parameter would be assigned to
            // itself and the property would stay null.
            this.ProductName = ProductName;
            this.CompanyName = CompanyName;
            this.Version = Version;
            this.ProductUrl = ProductUrl;
            this.ProductEmail = ProductEmail;
            this.PartnerUrl = PartnerUrl;
            this.ConfigDir = ConfigDir;
            this.InstallDir = InstallDir;
            this.ProcessOwner = ProcessOwner;
            this.IsService = IsService;
            this.IsCloud = IsCloud;
            this.IsDemo = IsDemo;
            this.HostType = HostType;
            this.InstanceGuid = InstanceGuid;
            this.AboutImage = AboutImage;
            this.WindowIcon = WindowIcon;
            this.FreeSoftwareMessage = FreeSoftwareMessage;
            this.CopyrightMessage = CopyrightMessage;
            this.TrademarkMessage1 = TrademarkMessage1;
            this.TrademarkMessage2 = TrademarkMessage2;
            this.PatentMessage = PatentMessage;
            this.HelpUrl = HelpUrl;
        }

        /// <summary>
        /// Returns a fresh builder on each call; the builder's constructor is internal, so code
        /// outside this assembly has to come through here.
        /// </summary>
        public static AboutConfigurationBuilder Builder()
        {
            return new AboutConfigurationBuilder();
        }
        /// <summary>
        /// Calls each builder setter with the same-named property of this instance; later setter
        /// calls on the returned builder change only its own fields, and nothing new exists until
        /// Build() is called.
        /// </summary>
        public AboutConfigurationBuilder With ()
        {               
            return Builder ()
                .ProductName (ProductName)
                .CompanyName (CompanyName)
                .Version (Version)
                .ProductUrl (ProductUrl)
                .ProductEmail (ProductEmail)
                .PartnerUrl (PartnerUrl)
                .ConfigDir (ConfigDir)
                .InstallDir (InstallDir)
                .ProcessOwner (ProcessOwner)
                .IsService (IsService)
                .IsCloud (IsCloud)
                .IsDemo (IsDemo)
                .HostType (HostType)
                .InstanceGuid (InstanceGuid)
                .AboutImage (AboutImage)
                .WindowIcon (WindowIcon)
                .FreeSoftwareMessage (FreeSoftwareMessage)
                .CopyrightMessage (CopyrightMessage)
                .TrademarkMessage1 (TrademarkMessage1)
                .TrademarkMessage2 (TrademarkMessage2)
                .PatentMessage (PatentMessage)
                .HelpUrl (HelpUrl);
        }

        /// <summary>
        /// Keeps values in private fields until Build(). Every setter returns this same builder so
        /// calls chain, and setting a value twice keeps only the last one.
        /// </summary>
        public sealed class AboutConfigurationBuilder
        {
            private string _ProductName;
            private string _CompanyName;
            private string _Version;
            private string _ProductUrl;
            private string _ProductEmail;
            private string _PartnerUrl;
            private string _ConfigDir;
            private string _InstallDir;
            private string _ProcessOwner;
            /// <summary>
            /// Nullable flags: a flag that is never set reaches the built object as null, which is
            /// distinct from false.
            /// </summary>
            private bool? _IsService;
            private bool? _IsCloud;
            private bool? _IsDemo;
            private HostType _HostType;
            private string _InstanceGuid;
            private string _AboutImage;
            private string _WindowIcon;
            private string _FreeSoftwareMessage;
            private string _CopyrightMessage;
            private string _TrademarkMessage1;
            private string _TrademarkMessage2;
            private string _PatentMessage;
            private string _HelpUrl;

            internal AboutConfigurationBuilder() 
            {
                // SetupDefaults runs before any setter, so anything it assigned could still be
                // overridden; as written it assigns nothing, leaving every field at its type
                // default.
                SetupDefaults();
            }
        
            private void SetupDefaults()
            {
            }

            public AboutConfigurationBuilder ProductName (string value)
            { 
                _ProductName = value;
                return this; 
            }
            public AboutConfigurationBuilder CompanyName (string value)
            { 
                _CompanyName = value;
                return this; 
            }
            public AboutConfigurationBuilder Version (string value)
            { 
                _Version = value;
                return this; 
            }
            public AboutConfigurationBuilder ProductUrl (string value)
            { 
                _ProductUrl = value;
                return this; 
            }
            public AboutConfigurationBuilder ProductEmail (string value)
            { 
                _ProductEmail = value;
                return this; 
            }
            public AboutConfigurationBuilder PartnerUrl (string value)
            { 
                _PartnerUrl = value;
                return this; 
            }
            public AboutConfigurationBuilder ConfigDir (string value)
            { 
                _ConfigDir = value;
                return this; 
            }
            public AboutConfigurationBuilder InstallDir (string value)
            { 
                _InstallDir = value;
                return this; 
            }
            public AboutConfigurationBuilder ProcessOwner (string value)
            { 
                _ProcessOwner = value;
                return this; 
            }
            public AboutConfigurationBuilder IsService (bool? value)
            { 
                _IsService = value;
                return this; 
            }
            public AboutConfigurationBuilder IsCloud (bool? value)
            { 
                _IsCloud = value;
                return this; 
            }
            public AboutConfigurationBuilder IsDemo (bool? value)
            { 
                _IsDemo = value;
                return this; 
            }
            public AboutConfigurationBuilder HostType (HostType value)
            { 
                _HostType = value;
                return this; 
            }
            public AboutConfigurationBuilder InstanceGuid (string value)
            { 
                _InstanceGuid = value;
                return this; 
            }
            public AboutConfigurationBuilder AboutImage (string value)
            { 
                _AboutImage = value;
                return this; 
            }
            public AboutConfigurationBuilder WindowIcon (string value)
            { 
                _WindowIcon = value;
                return this; 
            }
            public AboutConfigurationBuilder FreeSoftwareMessage (string value)
            { 
                _FreeSoftwareMessage = value;
                return this; 
            }
            public AboutConfigurationBuilder CopyrightMessage (string value)
            { 
                _CopyrightMessage = value;
                return this; 
            }
            public AboutConfigurationBuilder TrademarkMessage1 (string value)
            { 
                _TrademarkMessage1 = value;
                return this; 
            }
            public AboutConfigurationBuilder TrademarkMessage2 (string value)
            { 
                _TrademarkMessage2 = value;
                return this; 
            }
            public AboutConfigurationBuilder PatentMessage (string value)
            { 
                _PatentMessage = value;
                return this; 
            }
            public AboutConfigurationBuilder HelpUrl (string value)
            { 
                _HelpUrl = value;
                return this; 
            }

            /// <summary>
            /// Build does not reset the builder, so calling it again yields another instance with
            /// the same values, and later setter calls affect only later builds.
            /// </summary>
            public AboutConfiguration Build()
            {
                // Validate runs before construction so that a check placed there would stop an
                // invalid instance from being created; with its body empty, any combination is
                // accepted, including no values at all.
                Validate(); 
                return new AboutConfiguration (_ProductName, _CompanyName, _Version, _ProductUrl, _ProductEmail, _PartnerUrl, _ConfigDir, _InstallDir, _ProcessOwner, _IsService, _IsCloud, _IsDemo, _HostType, _InstanceGuid, _AboutImage, _WindowIcon, _FreeSoftwareMessage, _CopyrightMessage, _TrademarkMessage1, _TrademarkMessage2, _PatentMessage, _HelpUrl); 
            }

            private void Validate()
            {
            }
        }

        
        /// <summary>
        /// Public setters mean a built instance can still be changed after Build(); because
        /// equality is by reference, such changes never alter comparison results.
        /// </summary>
        public string ProductName { get; set; }

        public string CompanyName { get; set; }

        public string Version { get; set; }

        public string ProductUrl { get; set; }

        public string ProductEmail { get; set; }

        public string PartnerUrl { get; set; }

        public string ConfigDir { get; set; }

        public string InstallDir { get; set; }

        public string ProcessOwner { get; set; }

        public bool? IsService { get; set; }

        public bool? IsCloud { get; set; }

        public bool? IsDemo { get; set; }

        /// <summary>
        /// Gets or Sets HostType
        /// </summary>            
        public HostType HostType { get; set; }

        public string InstanceGuid { get; set; }

        public string AboutImage { get; set; }

        public string WindowIcon { get; set; }

        public string FreeSoftwareMessage { get; set; }

        public string CopyrightMessage { get; set; }

        public string TrademarkMessage1 { get; set; }

        public string TrademarkMessage2 { get; set; }

        public string PatentMessage { get; set; }

        public string HelpUrl { get; set; }

        /// <overloads>
        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="AboutConfiguration" />.
        /// </summary>
        /// </overloads>
        /// <returns>A <see cref="string"/> that represents the current <see cref="AboutConfiguration" />.</returns>
        public override string ToString()
        {
            return this.PropertiesToString();
        }

        /// <overloads>
        ///     <summary>
        ///     Determines whether the specified <see cref="object"/> is equal to the current <see cref="AboutConfiguration"/>.
        ///     </summary>
        /// </overloads>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="AboutConfiguration"/>.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="object"/> is equal to the current <see cref="AboutConfiguration"/>; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The base here is object, so this is reference equality: two separate instances
            // holding identical values are unequal, and null is never equal.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns true if AboutConfiguration instances are equal
        /// </summary>
        public bool Equals(AboutConfiguration other)
        {
            // The cast to object selects the Equals(object) override; without it the call would
            // bind to this same method and recurse endlessly.
            return this.Equals((object)other);
        }

        /// <overloads>
        ///     <summary>
        ///     Serves as the hash function for <see cref="AboutConfiguration"/>
        ///     </summary>
        /// </overloads>
        /// <returns>A hash code for the current <see cref="AboutConfiguration"/>.</returns>
        public override int GetHashCode()
        {
            // Identity-based hash, consistent with the reference equality in Equals, so a lookup
            // keyed on an instance succeeds only with that same object.
            return base.GetHashCode();
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are equal.</returns>
        public static bool operator == (AboutConfiguration left, AboutConfiguration right)
        {
            // object.Equals returns true when both sides are null and false when exactly one is
            // null, and otherwise calls left.Equals(right), so comparing against null here does
            // not throw.
            return object.Equals (left, right);
        }

        /// <overloads>
        ///     <summary>
        ///     Indicates whether left and right are not equal.
        ///     </summary>
        ///     <param name="left"></param>
        ///     <param name="right"></param>
        /// </overloads>
        /// <returns>A System.Boolean, true when instances are not equal.</returns>
        public static bool operator != (AboutConfiguration left, AboutConfiguration right)
        {
            // Defined as the exact negation of ==, which keeps the two operators consistent.
            return !object.Equals (left, right);
        }
    }

}
