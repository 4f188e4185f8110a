/*
 * Wraps historian settings so their properties can be read by name, giving null when no name
 * matches, or by list position.
 */
using System.Linq;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Extras
{
    public class SettingsPropertyIndexer
    {
        private HistorianSettings Settings { get; set; }
        public SettingsPropertyIndexer(HistorianSettings settings)
        {
            Settings = settings;
        }

        public SettingsProperty this[string name] => Settings.Properties
            .FirstOrDefault(p => p.Name == name);

        public SettingsProperty this[int index] => Settings.Properties[index];
    }
}
