using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Collections;

namespace Valrotia.DataHubWebView.Resources
{
    // Note: Support both silverlight (by implementing GetString(string)) and .NET (by overriding GetString(string, CultureInfo))
    public abstract class MyResourceManager : ResourceManager
    {
        /// <summary>
        /// Returning false sends the name straight to the compiled resources, skipping the dynamic
        /// dictionaries.
        /// </summary>
        protected abstract bool IsLocalizable(string name);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyResourceManager() 
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public MyResourceManager(Type resourceSource) : base(resourceSource)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetString(string name)
        {
            // A null culture is resolved below to the current thread's UI culture.
            return GetString(name, (CultureInfo)null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string GetString(string name, CultureInfo culture)
        {
            // Non-localizable strings always use the default from invariant culture
            if (!IsLocalizable(name))
            {
                // The culture is passed unchanged, so a null still means the current UI culture to
                // the base lookup.
                return base.GetString(name, culture);
            }

            // Get culture to search
            CultureInfo requestedCulture = culture != null ? culture : Thread.CurrentThread.CurrentUICulture;

            // Search for dictionary in the specified culture
            IDictionary<string, string> resourceDictionary = null;

            // Only the TextStrings and Commands managers consult dynamic dictionaries; other base
            // names go straight to the parent-culture walk.
            if (BaseName.Equals(typeof(TextStrings).Name, StringComparison.InvariantCultureIgnoreCase))
            {
                if (ResourceManagerHelper.DynamicResourceDictionaries_TextStrings.ContainsKey(requestedCulture))
                {
                    resourceDictionary = ResourceManagerHelper.DynamicResourceDictionaries_TextStrings[requestedCulture];
                }
            }
            else if (BaseName.Equals(typeof(Commands).Name, StringComparison.InvariantCultureIgnoreCase))
            {
                if (ResourceManagerHelper.DynamicResourceDictionaries_Commands.ContainsKey(requestedCulture))
                {
                    resourceDictionary = ResourceManagerHelper.DynamicResourceDictionaries_Commands[requestedCulture];
                }
            }

            // Lookup resource string in the loaded resource dictionary
            if (resourceDictionary != null && resourceDictionary.ContainsKey(name))
            {
                return resourceDictionary[name];
            }

            // Dictionary or resource string not found
            if (requestedCulture.Parent.Equals(CultureInfo.InvariantCulture))
            {
                // Use default from invariant culture and return  
                return base.GetString(name, culture);
            }

            // Use the parent culture and loop back
            return GetString(name, requestedCulture.Parent);
        }
    }
}
