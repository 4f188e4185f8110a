using MQTTnet.Protocol;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Plugin_Mqtt {
    /// <summary>
    /// Each entry pairs a display name with a QoS number. The collection base supplies the property
    /// change notification.
    /// </summary>
    public class MqttQosMap : ObservableCollection<MqttQosMap> {

        string _Name;
        public string Name {
            get { return _Name; }
            set {
                if (string.Equals(_Name, value)) return;
                _Name = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Name"));
            }
        }

        int _Value;
        public int Value {
            get { return _Value; }
            set {
                if (_Value == value) return;
                _Value = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Value"));
            }
        }

        /// <summary>
        /// Value follows MqttQualityOfServiceLevel numbering, so it can be cast directly.
        /// </summary>
        public static ObservableCollection<MqttQosMap> GetAllQos() {
            return new ObservableCollection<MqttQosMap>() {
                new MqttQosMap() { Name = "At Most Once (0)", Value = 0 },
                new MqttQosMap() { Name = "At Least Once (1)", Value = 1 },
                new MqttQosMap() { Name = "Exactly Once (2)", Value = 2 }
            };
        }

        /// <summary>
        /// Out-of-range input, such as -1 or 5, becomes ExactlyOnce instead of failing.
        /// </summary>
        public static MqttQualityOfServiceLevel FromInt(int value) {
            if (value >= 0 && value <= 2)
                return (MqttQualityOfServiceLevel)value;
            return MqttQualityOfServiceLevel.ExactlyOnce;
        }
    }
}
