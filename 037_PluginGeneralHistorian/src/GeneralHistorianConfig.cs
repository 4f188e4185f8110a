/*
 * Holds the plugin's serialisable settings: the connections and data points from the base
 * connector config, plus a list of forwarding strategies and stored window layouts. Copying adds a
 * copy of each strategy before the base class copies the rest. Equality compares the strategies in
 * order and then defers to the base comparison.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using Valrotia;
using Valrotia.Historian;
using System.Collections.ObjectModel;
using System.Timers;

namespace Plugin_GeneralHistorian
{
    [XmlRoot]
    public class GeneralHistorianConfig : ConnectorConfigImpl<HistorianConnection, DataPoint>, INotifyPropertyChanged, IEquatable<GeneralHistorianConfig>
    {
        #region Properties

        [XmlElement]
        public ObservableCollection<ForwardingStrategy> ForwardingStrategies { get { return forwardingStrategies; } set { if (Equals(forwardingStrategies, value)) return; forwardingStrategies = value; OnPropertyChanged("ForwardingStrategies"); } }
        private ObservableCollection<ForwardingStrategy> forwardingStrategies;

        [XmlElement]
        public ConfigurationSet WindowSettings { get { return windowSettings; } set { if (Equals(windowSettings, value)) return; windowSettings = value; OnPropertyChanged("WindowSettings"); } }
        private ConfigurationSet windowSettings;

        #endregion

        #region Constructor

        public GeneralHistorianConfig()
        {
            // CopyFrom clears ForwardingStrategies, so the collection must exist before the copy
            // constructor calls it.
            ForwardingStrategies = new ObservableCollection<ForwardingStrategy>();
            WindowSettings = new ConfigurationSet();
        }

        
        public GeneralHistorianConfig(GeneralHistorianConfig config)
            : this()
        {
            CopyFrom(config);
        }

        /// <summary>
        /// other must be a GeneralHistorianConfig. Each strategy is added as the result of its Copy
        /// call rather than as the source's own instance.
        /// </summary>
        public override void CopyFrom(IConnectorConfig<HistorianConnection, DataPoint> other)
        {
            ForwardingStrategies.Clear();
            foreach (var strategy in (other as GeneralHistorianConfig).ForwardingStrategies)
            {
                ForwardingStrategies.Add(strategy.Copy());
            }

            base.CopyFrom(other);
        }

        #endregion Constructor

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (!(obj is GeneralHistorianConfig))
            {
                return false;
            }
            
            // Order matters here: the same strategies in a different order make the configs
            // unequal.
            bool forwardingStrategiesIdentical = ForwardingStrategies.SequenceEqual((obj as GeneralHistorianConfig).ForwardingStrategies);

            if (!forwardingStrategiesIdentical)
            {
                return false;
            }
            return base.Equals(obj as GeneralHistorianConfig);
        }

        public bool Equals(GeneralHistorianConfig other)
        {
            // Routes through the object overload so that both comparisons share one rule, and a
            // null argument gives false.
            return this.Equals((object) other);
        }

        #endregion Public Methods
    }
}
