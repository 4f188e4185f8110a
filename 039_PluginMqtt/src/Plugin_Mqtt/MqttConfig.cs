/*
 * Holds the enable flag, the list of MQTT connection configurations and the window settings, and
 * brings a target config in step with a source one. CopyFrom hands off to MqttConfigHelper, which
 * matches connections by Id through MqttConfigurationComparer: connections missing from the source
 * are removed, new ones are added as fresh copies, and ones present in both are updated in place.
 * Equals compares the flag and the connections in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Valrotia;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Treats two connection configs as the same when their Ids are equal, whatever their other
    /// settings; the set operations in MqttConfigHelper rely on this.
    /// </summary>
    internal class MqttConfigurationComparer : IEqualityComparer<IConnectionConfig<MqttConnectionConfig,DataPoint>>
    {
        public bool Equals(IConnectionConfig<MqttConnectionConfig, DataPoint> x, IConnectionConfig<MqttConnectionConfig, DataPoint> y)
        {
            return x.Id.Equals(y.Id);
        }

        public int GetHashCode(IConnectionConfig<MqttConnectionConfig, DataPoint> obj)
        {
            return obj.Id.GetHashCode();
        }
    }

    internal static class MqttConfigHelper
    {
        public static void CopyFrom(MqttConfig dst, MqttConfig src)
        {
            // Only IsEnabled and the connections are synchronised; WindowSettings is left as it
            // is.
            dst.IsEnabled = src.IsEnabled;

            // GetConnections returns new lists, so adding to and removing from dst below cannot
            // disturb the deferred Except and Intersect queries that enumerate them.
            var e = src.GetConnections();
            var l = dst.GetConnections();

            var comparer = new MqttConfigurationComparer();

            // Except and Intersect also drop duplicate Ids; Intersect yields the source's item,
            // which is then copied onto dst's connection with the same Id.
            var removedItems = l.Except(e, comparer);
            var addedItems = e.Except(l, comparer);
            var changedItems = e.Intersect(l, comparer);

            foreach (MqttConnectionConfig changeGroupConfig in removedItems)
            {
                dst.RemoveConnection(changeGroupConfig);
            }

            foreach (MqttConnectionConfig changeGroupConfig in addedItems)
            {
                // dst receives a new MqttConnectionConfig filled by CopyFrom rather than the
                // source object itself, so the two configs do not share connection instances.
                var neo = new MqttConnectionConfig();
                neo.CopyFrom(changeGroupConfig);
                dst.AddConnection(neo);
            }

            foreach (MqttConnectionConfig item in changedItems)
            {
                // The Intersect above ensures a connection with this Id exists in l, so
                // FirstOrDefault does not return null here.
                l.FirstOrDefault(x => x.Id.Equals(item.Id)).CopyFrom(item);
            }
        }

        
    }
    [XmlRoot]
    public class MqttConfig : IConnectorConfig<MqttConnectionConfig, DataPoint>, INotifyPropertyChanged, IEquatable<MqttConfig>
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Variables
        private bool _isEnabled;
        private ObservableCollection<MqttConnectionConfig> _Connections;
        private ConfigurationSet _windowSettings;
        #endregion

        #region Public Properties

        [XmlAttribute]
        public bool IsEnabled
        {
            get { return _isEnabled; }

            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        [XmlElement]
        public ObservableCollection<MqttConnectionConfig> Connections
        {
            get { return _Connections; }

            set
            {
                if (object.Equals(_Connections, value))
                    return;
                _Connections = value;
                OnPropertyChanged("Connections");
            }
        }

        [XmlElement]
        public ConfigurationSet WindowSettings
        {
            get { return _windowSettings; }

            set
            {
                if (object.Equals(_windowSettings, value))
                    return;
                _windowSettings = value;
                OnPropertyChanged("WindowSettings");
            }
        }
        #endregion

        public MqttConfig()
        {
            Connections = new ObservableCollection<MqttConnectionConfig>();
            WindowSettings = new ConfigurationSet();
        }

        /// <summary>
        /// this() first creates an empty Connections list, so CopyFrom treats every connection of
        /// other as added and stores copies of them.
        /// </summary>
        public MqttConfig(MqttConfig other)
            : this()
        {
            CopyFrom(other);
        }

        

        public void ClearConnections()
        {
            Connections.Clear();
        }

        public void AddConnection(IConnectionConfig<MqttConnectionConfig, DataPoint> conn)
        {
            Connections.Add(conn as MqttConnectionConfig);
        }

        public IList<IConnectionConfig<MqttConnectionConfig, DataPoint>> GetConnections()
        {
            // Returns a new list on each call, so callers can change Connections while walking the
            // result.
            return Connections.Cast<IConnectionConfig<MqttConnectionConfig, DataPoint>>().ToList();
        }

        public void CopyFrom(MqttConfig other)
        {
            MqttConfigHelper.CopyFrom(this, other);
        }

        public void CopyFrom(IConnectorConfig<MqttConnectionConfig, DataPoint> other)
        {

            CopyFrom(other as MqttConfig);
        }

        public void RemoveConnection(IConnectionConfig<MqttConnectionConfig, DataPoint> conn)
        {

            Connections.Remove(conn as MqttConnectionConfig);
        }

        public void SetStatus(Guid connectionId, string status)
        {
            var conn = FindConnection(connectionId);
            // An unknown connectionId is ignored without error.
            if (conn != null)
                conn.SetStatus(status);
            return;
        }

        public IConnectionConfig<MqttConnectionConfig, DataPoint> FindConnection(Guid id)
        {
            return Connections.FirstOrDefault(x => x.Id.Equals(id));
        }

        public bool Equals(MqttConfig other)
        {
            // Connections are compared pairwise by position, so the same connections in another
            // order make the configs unequal; WindowSettings is not compared, and other must not
            // be null.
            if ((IsEnabled != other.IsEnabled) || (Connections.Count != other.Connections.Count))
                return false;

            for (var i = 0; i < Connections.Count; i++)
            {
                if (!Connections[i].Equals(other.Connections[i]))
                    return false;
            }
            return true;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
