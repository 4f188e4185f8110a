/*
 * Holds one editable set of string settings tied to a user and a context, and its attributes let a
 * property grid show each member under the WebView category. Both constructors end in the
 * two-argument one. That constructor stores User and Context as given, which is null from the
 * parameterless constructor, and starts Properties as a new empty dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Valrotia.DataHub.Configuration;

namespace Valrotia.DataHub.Configuration
{
    // Defines the modifiable properties of a particular server configuration.
    [DefaultPropertyAttribute("Properties")]
    public class WebProperties : IWebProperties
    {
        /// <summary>
        /// Gets/sets full UserName.
        /// </summary>
        [CategoryAttribute("WebView")]
        [BrowsableAttribute(true)]
        [ReadOnlyAttribute(false)]
        [BindableAttribute(false)]
        [DefaultValueAttribute("")]
        [DesignOnlyAttribute(false)]
        [DescriptionAttribute("Gets/sets full UserName.")]
        public string User { get; set; }

        /// <summary>
        /// Gets/sets Context of properties.
        /// </summary>
        [CategoryAttribute("WebView")]
        [BrowsableAttribute(true)]
        [ReadOnlyAttribute(false)]
        [BindableAttribute(false)]
        [DefaultValueAttribute("")]
        [DesignOnlyAttribute(false)]
        [DescriptionAttribute("Gets/sets context of properties.")]
        public string Context { get; set; }

        /// <summary>
        /// Gets/sets properties.
        /// </summary>
        [CategoryAttribute("WebView")]
        [BrowsableAttribute(true)]
        [ReadOnlyAttribute(false)]
        [BindableAttribute(false)]
        [DefaultValueAttribute("")]
        [DesignOnlyAttribute(false)]
        [DescriptionAttribute("Gets/sets properties.")]
        public IDictionary<string, string> Properties { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WebProperties() : this(null, null) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WebProperties(string user, string context)
        {
            // No validation is done, so null or empty values are stored unchanged.
            User = user;
            Context = context;
            // Each instance gets its own dictionary, so settings added to one object are never
            // shared with another. Lookups use the default ordinal, case-sensitive string
            // comparison.
            Properties = new Dictionary<string, string>();
        }
    }
}
