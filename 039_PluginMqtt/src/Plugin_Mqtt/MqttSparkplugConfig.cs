/*
 * Holds the Sparkplug settings of one MQTT connection: an application identifier, an output topic
 * prefix, group and node names, and flags for the role the connection takes. Every property has a
 * backing field and raises PropertyChanged only on a real change. Unlike the Azure and Google
 * configs, it carries no XML serializer attributes. The constructor fills in defaults, CopyFrom
 * replays another instance through the setters, and Equals compares all nine values.
 */
using System;
using System.ComponentModel;

namespace Plugin_Mqtt
{
    public class MqttSparkplugConfig : INotifyPropertyChanged, IEquatable<MqttSparkplugConfig>
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private string _sparkplugApplicationId;
        private bool _isReadOnly;
        private string _outputTopicPrefix;
        private string _eonGroupName;
        private string _eonNodeName;
        private bool _isEonDevice;
        private bool _isPrimaryApplication;
        private bool _isNonPrimaryApplication;
        private int _eonDeviceRemoveLevels;

        public string SparkplugApplicationId
        {
            get { return _sparkplugApplicationId; }
            set
            {
                // Ordinal comparison makes an unchanged value, including null to null, return
                // early without an event.
                if (string.Equals(_sparkplugApplicationId, value, StringComparison.Ordinal))
                    return;

                _sparkplugApplicationId = value;
                OnPropertyChanged("SparkplugApplicationId");
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                    return;

                _isReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        public string OutputTopicPrefix
        {
            get { return _outputTopicPrefix; }
            set
            {
                if (string.Equals(_outputTopicPrefix, value, StringComparison.Ordinal))
                    return;

                _outputTopicPrefix = value;
                OnPropertyChanged("OutputTopicPrefix");
            }
        }

        public string EonGroupName
        {
            get { return _eonGroupName; }
            set
            {
                if (string.Equals(_eonGroupName, value, StringComparison.Ordinal))
                    return;

                _eonGroupName = value;
                OnPropertyChanged("EonGroupName");
            }
        }

        public string EonNodeName
        {
            get { return _eonNodeName; }
            set
            {
                if (string.Equals(_eonNodeName, value, StringComparison.Ordinal))
                    return;

                _eonNodeName = value;
                OnPropertyChanged("EonNodeName");
            }
        }

        public bool IsEonDevice
        {
            get { return _isEonDevice; }
            set
            {
                if (_isEonDevice == value)
                    return;

                _isEonDevice = value;
                OnPropertyChanged("IsEonDevice");
            }
        }

        public bool IsPrimaryApplication
        {
            get { return _isPrimaryApplication; }
            set
            {
                if (_isPrimaryApplication == value)
                    return;

                _isPrimaryApplication = value;
                OnPropertyChanged("IsPrimaryApplication");
            }
        }

        public bool IsNonPrimaryApplication
        {
            get { return _isNonPrimaryApplication; }
            set
            {
                if (_isNonPrimaryApplication == value)
                    return;

                _isNonPrimaryApplication = value;
                OnPropertyChanged("IsNonPrimaryApplication");
            }
        }

        public int EonDeviceRemoveLevels
        {
            get { return _eonDeviceRemoveLevels; }
            // Any int is accepted here; the setter enforces no range.
            set
            {
                if (_eonDeviceRemoveLevels == value)
                    return;

                _eonDeviceRemoveLevels = value;
                OnPropertyChanged("EonDeviceRemoveLevels");
            }
        }


        public MqttSparkplugConfig()
        {
            // Each instance gets a fresh GUID, so two default-constructed configs differ in
            // SparkplugApplicationId and do not compare Equal until one copies the other.
            SparkplugApplicationId = Guid.NewGuid().ToString();
            // IsReadOnly and EonDeviceRemoveLevels already hold these values as field defaults, so
            // both setters return early and raise nothing.
            IsReadOnly = false;
            OutputTopicPrefix = "spb";
            // Primary is the default role; IsNonPrimaryApplication and IsEonDevice stay false, and
            // EonGroupName and EonNodeName stay null.
            IsPrimaryApplication = true;
            EonDeviceRemoveLevels = 0;
        }

        public void CopyFrom(MqttSparkplugConfig other)
        {
            // The identifier is copied as well, so after CopyFrom both instances share it and
            // Equals between them returns true.
            SparkplugApplicationId = other.SparkplugApplicationId;
            IsReadOnly = other.IsReadOnly;
            OutputTopicPrefix = other.OutputTopicPrefix;
            EonGroupName = other.EonGroupName;
            EonNodeName = other.EonNodeName;
            IsEonDevice = other.IsEonDevice;
            // IsNonPrimaryApplication is assigned before IsPrimaryApplication, so when both
            // change, listeners get events in that order; the setters do not tie the two flags to
            // each other.
            IsNonPrimaryApplication = other.IsNonPrimaryApplication;
            IsPrimaryApplication = other.IsPrimaryApplication;
            EonDeviceRemoveLevels = other.EonDeviceRemoveLevels;
        }

        public bool Equals(MqttSparkplugConfig other)
        {
            // string == compares ordinally, in line with the setters' own equality checks.
            return SparkplugApplicationId == other.SparkplugApplicationId
                && IsReadOnly == other.IsReadOnly
                && OutputTopicPrefix == other.OutputTopicPrefix
                && EonGroupName == other.EonGroupName
                && EonNodeName == other.EonNodeName
                && IsEonDevice == other.IsEonDevice
                && IsNonPrimaryApplication == other.IsNonPrimaryApplication
                && IsPrimaryApplication == other.IsPrimaryApplication
                && EonDeviceRemoveLevels == other.EonDeviceRemoveLevels;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Reading the handler into a local first means a subscriber removed between the null
            // check and the call cannot leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
