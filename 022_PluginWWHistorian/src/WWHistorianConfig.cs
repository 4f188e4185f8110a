/*
 * Two serializable connector configurations, one for each historian connection config type. Each
 * can be built empty or copied from another instance through CopyFrom, and equality for both is
 * left entirely to the base class.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Valrotia;

namespace Plugin_WWHistorian
{
    [XmlRoot]
    public class WWHistorianConfig : ConnectorConfigImpl<WWHistorianConnectionConfig, DataPoint>, INotifyPropertyChanged, IEquatable<WWHistorianConfig>
    {
        public WWHistorianConfig() : base() { }
        /// <summary>
        /// The implicit base constructor runs first, then every setting is copied from the given
        /// config.
        /// </summary>
        public WWHistorianConfig(WWHistorianConfig config) { CopyFrom(config); }

        public bool Equals(WWHistorianConfig other)
        {
            return base.Equals(other);
        }
    }

    [XmlRoot]
    public class MelnovoInsightConfig : ConnectorConfigImpl<MelnovoInsightConnectionConfig, DataPoint>, INotifyPropertyChanged, IEquatable<MelnovoInsightConfig>
    {
        public MelnovoInsightConfig() : base() { }
        public MelnovoInsightConfig(MelnovoInsightConfig config) { CopyFrom(config); }

        public bool Equals(MelnovoInsightConfig other)
        {
            return base.Equals(other);
        }
    }
}
