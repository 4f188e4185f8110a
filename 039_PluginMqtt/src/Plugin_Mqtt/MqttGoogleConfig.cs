/*
 * Stores four identifiers that are serialized as XML elements and joins them into one resource
 * path exposed as ClientId, which is built on each read and left out of serialization. Every
 * setter raises change for ClientId before its own name, since the path depends on all four
 * values. Equals and CopyFrom cover exactly those four values.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{
    [XmlRoot]
    public class MqttGoogleConfig : INotifyPropertyChanged, IEquatable<MqttGoogleConfig>
    {
        private string _projectId;
        private string _registryId;
        private string _deviceId;
        private string _cloudRegion;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlElement]
        public string ProjectId
        {
            get { return _projectId; }
            set
            {
                // Ordinal comparison makes unchanged values, including null to null, return early
                // with no events.
                if (string.Equals(_projectId, value, StringComparison.Ordinal))
                    return;

                _projectId = value;
                OnPropertyChanged("ClientId");
                OnPropertyChanged("ProjectId");
            }
        }

        [XmlElement]
        public string RegistryId
        {
            get { return _registryId; }
            set
            {
                if (string.Equals(_registryId, value, StringComparison.Ordinal))
                    return;

                _registryId = value;
                OnPropertyChanged("ClientId");
                OnPropertyChanged("RegistryId");
            }
        }

        [XmlElement]
        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                if (string.Equals(_deviceId, value, StringComparison.Ordinal))
                    return;

                _deviceId = value;
                OnPropertyChanged("ClientId");
                OnPropertyChanged("DeviceId");
            }
        }

        [XmlElement]
        public string CloudRegion
        {
            get { return _cloudRegion; }
            set
            {
                if (string.Equals(_cloudRegion, value, StringComparison.Ordinal))
                    return;

                _cloudRegion = value;
                OnPropertyChanged("ClientId");
                OnPropertyChanged("CloudRegion");
            }
        }

        [XmlIgnore]
        public string ClientId
        {
            // With ProjectId "p", CloudRegion "r", RegistryId "g" and DeviceId "d" this gives
            // "projects/p/locations/r/registries/g/devices/d"; unset values leave empty segments
            // between the slashes.
            get { return $"projects/{ProjectId}/locations/{CloudRegion}/registries/{RegistryId}/devices/{DeviceId}"; }
        }


        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; all four fields start null.
        /// </summary>
        public MqttGoogleConfig() { }

        public bool Equals(MqttGoogleConfig other)
        {
            // string == compares ordinally, matching the checks in the setters.
            return ProjectId == other.ProjectId
                && RegistryId == other.RegistryId
                && DeviceId == other.DeviceId
                && CloudRegion == other.CloudRegion;
        }


        /// <summary>
        /// Each assignment goes through a setter, so a single copy can announce ClientId up to four
        /// times, once per changed identifier.
        /// </summary>
        public void CopyFrom(MqttGoogleConfig other)
        {
            ProjectId = other.ProjectId;
            RegistryId = other.RegistryId;
            DeviceId = other.DeviceId;
            CloudRegion = other.CloudRegion;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
