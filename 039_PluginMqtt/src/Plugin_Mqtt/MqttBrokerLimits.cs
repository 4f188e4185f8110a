/*
 * Holds per-broker MQTT limits that are serialized as XML elements and raise PropertyChanged when
 * changed. A value of 0 means unset: SetAwsDefaults, SetAzureDefaults and SetGooogleDefaults fill
 * only fields still at 0, and IsMessageLengthOk and IsTopicNameOk treat a 0 limit as no limit.
 * CopyFrom and Equals cover all seven limits, and the copy constructor builds on CopyFrom.
 */
using Valrotia;
using System;

using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;

namespace Plugin_Mqtt
{
	[XmlRoot]
	public class MqttBrokerLimits : INotifyPropertyChanged, IEquatable<MqttBrokerLimits>
	{
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private Variables
		private int _maxSubscriptions;
		private int _maxSubscriptionsPerMessage;
		private int _maxSubscriptionsPerSecond;
		private int _maxPublishPerSecond;
		private int _maxMessageLength;
		private int _maxTopicNameLength;
		private int _interSubscriptionPauseMs;
		#endregion

		#region Public Properties

		[XmlElement]
		public int MaxSubscriptions
		{
			get { return _maxSubscriptions; }

			set
			{
				if (_maxSubscriptions == value)
					return;
				_maxSubscriptions = value;
				OnPropertyChanged("MaxSubscriptions");
			}
		}

		[XmlElement]
		public int MaxSubscriptionsPerMessage
		{
			get { return _maxSubscriptionsPerMessage; }

			set
			{
				if (_maxSubscriptionsPerMessage == value)
					return;
				_maxSubscriptionsPerMessage = value;
				// Also announces SubscriptionPauseMs, the private value read by the defaults
				// methods, before the property's own name.
				OnPropertyChanged("SubscriptionPauseMs");
				OnPropertyChanged("MaxSubscriptionsPerMessage");
			}
		}

		[XmlElement]
		public int MaxSubscriptionsPerSecond
		{
			get { return _maxSubscriptionsPerSecond; }

			set
			{
				if (_maxSubscriptionsPerSecond == value)
					return;
				_maxSubscriptionsPerSecond = value;
				OnPropertyChanged("SubscriptionPauseMs");
				OnPropertyChanged("MaxSubscriptionsPerSecond");
			}
		}

		[XmlElement]
		public int MaxPublishPerSecond
		{
			get { return _maxPublishPerSecond; }

			set
			{
				if (_maxPublishPerSecond == value)
					return;
				_maxPublishPerSecond = value;
				OnPropertyChanged("MaxPublishPerSecond");
			}
		}

		[XmlElement]
		public int MaxMessageLength
		{
			get { return _maxMessageLength; }

			set
			{
				if (_maxMessageLength == value)
					return;
				_maxMessageLength = value;
				OnPropertyChanged("MaxMessageLength");
			}
		}

		[XmlElement]
		public int MaxTopicNameLength
		{
			get { return _maxTopicNameLength; }

			set
			{
				if (_maxTopicNameLength == value)
					return;
				_maxTopicNameLength = value;
				OnPropertyChanged("MaxTopicNameLength");
			}
		}

		[XmlElement]
		public int InterSubscriptionPauseMs
		{
			get { return _interSubscriptionPauseMs; }

			set
			{
				if (_interSubscriptionPauseMs == value)
					return;
				_interSubscriptionPauseMs = value;
				OnPropertyChanged("InterSubscriptionPauseMs");
			}
		}
		#endregion

		public MqttBrokerLimits()
		{
		}

		/// <summary>
		/// this() runs first, so every field starts at 0 and CopyFrom then raises PropertyChanged
		/// only for the fields where other is non-zero.
		/// </summary>
		public MqttBrokerLimits(MqttBrokerLimits other)
			: this()
		{
			CopyFrom(other);
		}

		/// <summary>
		/// Fills only limits that are still 0, so values already set survive; for example
		/// MaxMessageLength 0 becomes 130048, while 65536 stays 65536. Each assignment goes through
		/// its setter and raises PropertyChanged.
		/// </summary>
		public void SetAwsDefaults()
		{

			if (MaxSubscriptions == 0)
			{
				MaxSubscriptions = 50; //probably no limit, save memory
			}

			if (MaxSubscriptionsPerMessage == 0)
			{
				MaxSubscriptionsPerMessage = 8;
			}

			if (MaxSubscriptionsPerSecond == 0)
			{
				MaxSubscriptionsPerSecond = 50; //probably no limit, save memory
			}

			if (MaxPublishPerSecond == 0)
			{
				MaxPublishPerSecond = 100;
			}

			if (MaxMessageLength == 0)
			{
				MaxMessageLength = 130048; //allow for up to max of 128Kbytes
			}

			if (MaxTopicNameLength == 0)
			{
				MaxTopicNameLength = 256;
			}

			if (InterSubscriptionPauseMs == 0)
			{
				InterSubscriptionPauseMs = SubscriptionPauseMs;
			}
		}

		/// <summary>
		/// Both branches return 0, so the defaults methods leave a zero InterSubscriptionPauseMs at
		/// 0 whatever the other limits are.
		/// </summary>
		private int SubscriptionPauseMs {
			get {
				if (MaxSubscriptionsPerSecond == 0) {
					return 0;
				}

				return 0;
			}
		}

		/// <summary>
		/// Several branches assign 0 to a field that is already 0; the setter returns early, so
		/// they change nothing and raise no event. Only MaxPublishPerSecond and MaxMessageLength
		/// receive non-zero values, and MaxTopicNameLength stays 0, which IsTopicNameOk treats as
		/// no limit.
		/// </summary>
		public void SetAzureDefaults()
		{

			if (MaxSubscriptions == 0)
			{
				MaxSubscriptions = 0; //probably no limit, save memory
			}

			if (MaxSubscriptionsPerMessage == 0)
			{
				MaxSubscriptionsPerMessage = 0;
			}

			if (MaxSubscriptionsPerSecond == 0)
			{
				MaxSubscriptionsPerSecond = 0; //probably no limit, save memory
			}

			if (MaxPublishPerSecond == 0)
			{
				MaxPublishPerSecond = 100;
			}

			if (MaxMessageLength == 0)
			{
				MaxMessageLength = 261120;
			}

			if (MaxTopicNameLength == 0)
			{
				MaxTopicNameLength = 0; //no known limit
			}

			if (InterSubscriptionPauseMs == 0)
			{
				InterSubscriptionPauseMs = SubscriptionPauseMs;
			}
		}

		/// <summary>
		/// Same pattern as SetAzureDefaults except that an unset MaxTopicNameLength becomes 255, so
		/// topic names are length-checked here but not under the Azure defaults.
		/// </summary>
		public void SetGooogleDefaults()
		{

			if (MaxSubscriptions == 0)
			{
				MaxSubscriptions = 0; //probably no limit, save memory
			}

			if (MaxSubscriptionsPerMessage == 0)
			{
				MaxSubscriptionsPerMessage = 0;
			}

			if (MaxSubscriptionsPerSecond == 0)
			{
				MaxSubscriptionsPerSecond = 0; //probably no limit, save memory
			}

			if (MaxPublishPerSecond == 0)
			{
				MaxPublishPerSecond = 100;
			}

			if (MaxMessageLength == 0)
			{
				MaxMessageLength = 261120;
			}

			if (MaxTopicNameLength == 0)
			{
				MaxTopicNameLength = 255;
			}

			if (InterSubscriptionPauseMs == 0)
			{
				InterSubscriptionPauseMs = SubscriptionPauseMs;
			}
		}

		public bool IsMessageLengthOk(int length)
		{
			// Inclusive bound: with a limit of 256, a length of 256 passes and 257 fails; a limit
			// of 0 accepts any length.
			return (MaxMessageLength == 0) || (length <= MaxMessageLength);
		}

		public bool IsTopicNameOk(string name)
		{
			// Counts UTF-8 bytes, not characters, so 'é' uses 2 of the limit; the check
			// short-circuits on a 0 limit, and only otherwise does a null name reach GetBytes and
			// throw ArgumentNullException.
			return (MaxTopicNameLength == 0) || (Encoding.UTF8.GetBytes(name).Length <= MaxTopicNameLength);
		}

		/// <summary>
		/// Each assignment uses its setter, so only fields that differ raise PropertyChanged; other
		/// must not be null.
		/// </summary>
		public void CopyFrom(MqttBrokerLimits other)
		{
			MaxMessageLength = other.MaxMessageLength;
			MaxPublishPerSecond = other.MaxPublishPerSecond;
			MaxSubscriptions = other.MaxSubscriptions;
			MaxSubscriptionsPerMessage = other.MaxSubscriptionsPerMessage;
			MaxSubscriptionsPerSecond = other.MaxSubscriptionsPerSecond;
			MaxTopicNameLength = other.MaxTopicNameLength;

			InterSubscriptionPauseMs = other.InterSubscriptionPauseMs;
		}

		public bool Equals(MqttBrokerLimits other)
		{
			// Field-by-field comparison of all seven limits; other must not be null.
			return MaxMessageLength == other.MaxMessageLength && MaxPublishPerSecond == other.MaxPublishPerSecond
				&& MaxSubscriptions == other.MaxSubscriptions && MaxSubscriptionsPerMessage == other.MaxSubscriptionsPerMessage
				&& MaxSubscriptionsPerSecond == other.MaxSubscriptionsPerSecond && MaxTopicNameLength == other.MaxTopicNameLength
				&& InterSubscriptionPauseMs == other.InterSubscriptionPauseMs;

		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

	}
}
