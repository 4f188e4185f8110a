using Valrotia;
using System;

namespace Plugin_Mqtt {
    /// <summary>
    /// A value/quality/time record that also carries its source and its write flags. Each setter
    /// raises a change only when the value actually differs, compared ordinally for strings.
    /// </summary>
    public class MqttVqt : Valrotia.Historian.HistorianVQT {

        string _SenderId;
        public string SenderId {
            get { return _SenderId; }
            set {
                if (string.Equals(_SenderId, value, StringComparison.Ordinal)) return;
                _SenderId = value;
                OnPropertyChanged("SenderId");
            }
        }

        string _ClientId;
        public string ClientId {
            get { return _ClientId; }
            set {
                if (string.Equals(_ClientId, value, StringComparison.Ordinal)) return;
                _ClientId = value;
                OnPropertyChanged("ClientId");
            }
        }

        string _Topic;
        public string Topic {
            get { return _Topic; }
            set {
                if (string.Equals(_Topic, value, StringComparison.Ordinal)) return;
                _Topic = value;
                OnPropertyChanged("Topic");
            }
        }

        /// <summary>
        /// MqttPointWriteBuffer groups its batches by this value, so each distinct value costs a
        /// separate write call.
        /// </summary>
        PointWrite _WriteFlags;
        public PointWrite WriteFlags {
            get { return _WriteFlags; }
            set {
                if (_WriteFlags == value) return;
                _WriteFlags = value;
                OnPropertyChanged("WriteFlags");
            }
        }

        public MqttVqt() : base() { }

        public MqttVqt(DataPoint point) : base(point) { }

        public MqttVqt(string name, object value, PointQuality quality, double timestamp, PointVQTFlags flags) : base(name, value, quality, timestamp, flags, 0) { }

        /// <summary>
        /// Defaults the flags to VTQ.
        /// </summary>
        public MqttVqt(string name, object value, PointQuality quality, double timestamp) : 
            base(name, value, quality, timestamp, PointVQTFlags.VTQ, 0) { }

    }
}
