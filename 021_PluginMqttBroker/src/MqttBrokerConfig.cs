using System;
using System.Xml.Serialization;
using System.ComponentModel;
using Valrotia;

namespace Plugin_MqttBroker
{
    /// <summary>
    /// XmlSerializer needs the public parameterless constructor, which fills Server and
    /// WindowSettings with new objects.
    /// </summary>
    [XmlRoot]
    /// <summary>
    /// Container to hold all the plugin configuration settings.
    /// </summary>
    public class MqttBrokerConfig : INotifyPropertyChanged, IEquatable<MqttBrokerConfig>
    {
        private ConfigurationSet windowSettings;
        private MqttServerConfig server;

        /// <summary>
        /// Container for UI settings, mainly the location and state of docked tool windows.
        /// </summary>
        [XmlElement]
        public ConfigurationSet WindowSettings
        {
            get { return windowSettings; }
            set
            {
                // Assigning an equal value raises no PropertyChanged.
                if (object.Equals(windowSettings, value))
                {
                    return;
                }
                windowSettings = value;
                OnPropertyChanged("WindowSettings");
            }
        }

        [XmlElement]
        public MqttServerConfig Server
        {
            get { return server; }
            set
            {
                if (object.Equals(server, value))
                {
                    return;
                }
                server = value;
                OnPropertyChanged("Server");
            }
        }

        /// <summary>
        /// Create a new configuration object. Use the secondary constructor as a deep copy constructor.
        /// </summary>
        public MqttBrokerConfig()
        {
            Server = new MqttServerConfig();

            WindowSettings = new ConfigurationSet();
        }

        public MqttBrokerConfig(MqttBrokerConfig other)
            : this()
        {
            CopyFrom(other);
        }

        public void CopyFrom(MqttBrokerConfig other)
        {
            // Only Server is copied. WindowSettings keeps the fresh value from the constructor, so
            // copies carry no window layout, just as Equals ignores it.
            Server.CopyFrom(other.Server);
        }

        /// <summary>
        /// Creates a new deep copy of this configuration.
        /// </summary>
        /// <returns>MqttConfig object with all properties set to copy of this config.</returns>
        public MqttBrokerConfig Copy()
        {
            MqttBrokerConfig c = new MqttBrokerConfig();
            c.CopyFrom(this);
            return c;
        }

        /// <summary>
        /// Test for equality of this config object to another.
        /// </summary>
        /// <param name="other">Configuration to compare to this one.</param>
        /// <returns>True if the server settings of the other configuration object are equal to these.</returns>
        public bool Equals(MqttBrokerConfig other)
        {
            //Only the server settings are compared; window settings are ignored.
            return Server.Equals(other.Server);
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps the handler from turning null between the check and the call if
            // another thread unsubscribes.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged((object)this, new PropertyChangedEventArgs(propertyName));
                return;
            }
        }
    }
}
