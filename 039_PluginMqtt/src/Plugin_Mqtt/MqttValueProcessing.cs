using MQTTnet;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Valrotia;

namespace Plugin_Mqtt {
    /// <summary>
    /// Converts between point text and MQTT payload bytes. Equality is by reference, so two
    /// instances of the same subclass are never equal.
    /// </summary>
    public abstract class MqttValueProcessing : INotifyPropertyChanged, IEqualityComparer<MqttValueProcessing>, IEquatable<MqttValueProcessing> {
        public event PropertyChangedEventHandler PropertyChanged;

        public abstract byte[] CreateMqttMessage(string content);

        public abstract string DecodeMqttMessage(byte[] message);

        public bool Equals(MqttValueProcessing x, MqttValueProcessing y) {
            return object.ReferenceEquals(x, y);
        }

        public bool Equals(MqttValueProcessing other) {
            return Equals(this, other);
        }

        public int GetHashCode(MqttValueProcessing obj) {
            return base.GetHashCode();
        }

        public virtual void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    public class MqttBinaryValueProcessing : MqttValueProcessing {

        public override byte[] CreateMqttMessage(string content) {
            // A null value gives an empty payload.
            if (content == null) {
                return new byte[] { };
            } else if (content.IsBase64String()) {
                try {
                    return Convert.FromBase64String(content);
                } catch {
                    return Encoding.UTF8.GetBytes(content);
                }
            } else {
                return Encoding.UTF8.GetBytes(content);
            }
        }

        public override string DecodeMqttMessage(byte[] message) {
            // Payloads are always returned as base64, so received binary round-trips through
            // CreateMqttMessage.
            return Convert.ToBase64String(message);
        }
    }

    public class MqttTextValueProcessing : MqttValueProcessing {
        public override byte[] CreateMqttMessage(string content) {
            // content must not be null, or GetBytes throws.
            return Encoding.UTF8.GetBytes(content);
        }

        public override string DecodeMqttMessage(byte[] message) {
            // Invalid UTF-8 sequences come back as replacement characters.
            return Encoding.UTF8.GetString(message);
        }
    }
}
