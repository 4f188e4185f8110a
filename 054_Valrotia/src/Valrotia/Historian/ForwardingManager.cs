/*
 * A process-wide registry of forwarding providers keyed by name, used to look up forwarding
 * strategies by label across all registered providers.
 */
using System.Collections.Generic;

namespace Valrotia.Historian
{
    public static class ForwardingManager
    {
        private static Dictionary<string, IForwardingProvider> AllProviders = new Dictionary<string, IForwardingProvider>();

        public static ForwardingStrategy GetForwardingStrategy(string label)
        {
            // Providers are asked in the dictionary's enumeration order and the first non-null
            // strategy wins; null means no provider knows the label.
            foreach (var provider in AllProviders.Values)
            {
                var strategy = provider.GetForwardingStrategy(label);

                if (strategy != null)
                {
                    return strategy;
                }
            }

            return null;
        }

        public static List<string> GetForwardingStrategies()
        {
            List<string> retVal = new List<string>();

            foreach (var provider in AllProviders.Values)
            {
                var foundStrategies = provider.GetForwardingStrategies();
                retVal.AddRange(foundStrategies);
            }

            return retVal;
        }

        public static IForwardingProvider RegisterForwardingProvider(string name, IForwardingProvider provider)
        {
            // Registering an existing name replaces the earlier provider.
            AllProviders[name] = provider;
            return provider;
        }

        public static void UnregisterForwardingProvider(string name, IForwardingProvider provider)
        {
            // Removal goes by name only; the provider argument is not consulted.
            AllProviders.Remove(name);
        }
    }
}
