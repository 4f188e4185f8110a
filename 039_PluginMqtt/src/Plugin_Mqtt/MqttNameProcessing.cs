/*
 * Converts between point names of the form domain:path and MQTT topic strings, in both directions.
 * PointNameToTopic optionally qualifies the name with PrefixDomain and then maps characters for
 * the topic, while TopicToPointName cleans the topic, maps characters back, splits it and rebuilds
 * domain:path. ConvertSlashToDot selects whether '.' and '/' are swapped, and IsServer, which is
 * not serialized, changes how the prefix domain is added or stripped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Collections;

namespace Plugin_Mqtt
{
	[XmlRoot]
	public class MqttNameProcessing : INotifyPropertyChanged, IEqualityComparer<MqttNameProcessing>, IEquatable<MqttNameProcessing>
	{
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private Variables

		bool _isUsePrefixDomain;
		private string _prefixDomain;
		private bool _convertSlashToDot;
		private bool _autoCreateHierarchy;
		private bool _isServer;
		#endregion


		#region Public Properties

		[XmlElement]
		public bool UsePrefixDomain
		{
			get { return _isUsePrefixDomain; }

			set
			{
				if (_isUsePrefixDomain == value)
					return;
				_isUsePrefixDomain = value;
				OnPropertyChanged("UsePrefixDomain");
			}
		}

		[XmlElement]
		public string PrefixDomain
		{
			get
			{
				return _prefixDomain;
			}
			set
			{
				if (string.Equals(_prefixDomain, value))
					return;

				_prefixDomain = value;
				OnPropertyChanged("PrefixDomain");
			}
		}

		[XmlElement]
		public bool ConvertSlashToDot
		{
			get { return _convertSlashToDot; }

			set
			{
				if (_convertSlashToDot == value)
					return;
				_convertSlashToDot = value;
				OnPropertyChanged("ConvertSlashToDot");
			}
		}

		[XmlElement]
		public bool AutoCreateHierarchy
		{
			get { return _autoCreateHierarchy; }
			set
			{
				if (_autoCreateHierarchy == value)
					return;
				_autoCreateHierarchy = value;
				OnPropertyChanged("AutoCreateHierarchy");
			}
		}

		[XmlIgnore]
		public bool IsServer
		{
			get { return _isServer; }
			set
			{
				if (_isServer == value)
					return;
				_isServer = value;
				OnPropertyChanged("IsServer");
			}
		}
		#endregion

		/// <summary>
		/// '#' stands in for a topic colon inside point names, where a colon separates the domain
		/// from the path.
		/// </summary>
		[XmlIgnore]
		public static string ColonReplacement { get { return "#"; } }
		/// <summary>
		/// Placeholder used while swapping '.' and '/', so the first replacement is not undone by
		/// the second.
		/// </summary>
		[XmlIgnore]
		public static string SafeTempChar { get { return ">+<"; } }

		public MqttNameProcessing()
		{
			UsePrefixDomain = false;
			PrefixDomain = "";
			ConvertSlashToDot = true;
			AutoCreateHierarchy = true;
			IsServer = false;
		}

		public string PointNameToTopic(string pointName)
		{

			string Topic;
			var fullPointName = pointName;

			if (UsePrefixDomain == true)
			{
				string domainFromName;
				var pointNameWithoutDomain = Valrotia.DataPointBase.unqualifyName(pointName, out domainFromName);
				if (IsServer)
				{
					Topic = pointNameWithoutDomain;

					// In server mode the topic drops the domain only when it matches PrefixDomain;
					// any other domain keeps the full name.
					if (domainFromName != PrefixDomain)
						Topic = fullPointName;
				}
				else
				{
					if (domainFromName == PrefixDomain)
					{
						Topic = fullPointName;
					}
					else
					{
						// The prefix is first mapped to point-name characters so that the final
						// topic conversion restores it unchanged; with ConvertSlashToDot,
						// PrefixDomain 'my.co' becomes 'my/co' here and 'my.co' again in the
						// topic.
						var pDomain = TopicToPointNameCharacterConversion(PrefixDomain);
						Topic = pDomain + "." + pointName;
					}

				}

			}
			else
			{
				Topic = fullPointName;
			}

			Topic = PointNameToTopicCharacterConversion(Topic);
			return Topic;
		}

		public string PointNameToTopicCharacterConversion(string pointSegment)
		{
			string Topic;

			var separator = ConvertSlashToDot ? '/' : '.';
			if (ConvertSlashToDot)
			{
				// With ConvertSlashToDot, 'root:a.b/c' becomes 'root/a/b.c': the colon and dots
				// turn into slashes, and the original slashes, parked as SafeTempChar, turn into
				// dots; any '#' then becomes ':'.
				Topic = pointSegment.Replace("/", SafeTempChar)
					.Replace(':', '/')
					.Replace('.', separator)
					.Replace(SafeTempChar, ".")
					.Replace(ColonReplacement, ":"); //to overcome Kepware limitation
			}
			else
			{
				// Only the colon becomes '/' and '#' becomes ':', so 'root:a.b' gives 'root/a.b'.
				Topic = pointSegment.Replace(':', '/')
					.Replace(ColonReplacement, ":");
			}
			return Topic;
		}

		public string TopicToPointNameCharacterConversion(string topicSegment)
		{
			var point = topicSegment;
			if (ConvertSlashToDot)
			{
				// Inverse of the dot/slash swap: 'root/a/b.c' becomes 'root.a.b/c'.
				point = point.Replace(".", SafeTempChar).Replace("/", ".").Replace(SafeTempChar, "/");
			}
			// Colons from the topic become '#', so they are not taken for the domain separator;
			// PointNameToTopicCharacterConversion turns them back.
			point = point.Replace(":", ColonReplacement);
			return point;
		}

		private string[] SubArray(string[] parts, int startindex)
		{
			var subPart = new string[parts.Length - startindex];
			Array.Copy(parts, startindex, subPart, 0, parts.Length - startindex);
			return subPart;
		}

		private string CleanUpTopic(string topic)
		{
			//WA for Aws imitation of AMQP, "devicebound", when the message will 
			//be received on $aws/devicebound/scalereturn/status it contains such topic
			//:$aws/devicebound/scalereturn/status/messages/devicebound
			var devicebound = "messages/devicebound";
			if (topic.Contains(devicebound))
			{
				// Keeps the topic up to and including the first 'messages/devicebound', so
				// 'a/messages/devicebound/x' becomes 'a/messages/devicebound'.
				topic = topic.Substring(0, topic.IndexOf(devicebound) + devicebound.Length);
			}
			return topic;
		}

		public string RemovePrefixFromPointName(string pointName)
		{
			string point = pointName;
			if (UsePrefixDomain == true)
			{
				string domainFromName;
				string pointNameWithoutDomain = Valrotia.DataPointBase.unqualifyName(pointName, out domainFromName);
				// Only a name whose domain equals PrefixDomain is changed: the first '.' of the
				// remainder becomes ':', so a remainder 'root.a.b' yields 'root:a.b'; a remainder
				// without '.' or any other domain returns pointName unchanged.
				if (domainFromName == PrefixDomain)
				{
					var indexOf = pointNameWithoutDomain.IndexOf('.');
					if (indexOf != -1)
					{
						point = pointNameWithoutDomain.Substring(0, indexOf) + ":" + pointNameWithoutDomain.Substring(indexOf + 1);
					}
				}
			}
			return point;

		}

		public string TopicToPointName(string topic)
		{
			topic = CleanUpTopic(topic);
			var point = TopicToPointNameCharacterConversion(topic);
			//if ConvertSlashToDot, we should take double splitter; if not we should take other.
			var arrSplitter = ConvertSlashToDot ? new char[] { '.', ':' } : new char[] { '/' };

			//topic string can be:
			//root.level1.deviceName.service.pointname1 (no hierarchy)
			//root.level1.deviceName:service.pointname1 (with hierarchy)
			var parts = point.Split(arrSplitter, StringSplitOptions.RemoveEmptyEntries);
			// A topic made only of separators, such as '/', splits into nothing and maps to an
			// empty name.
			if (parts.Length == 0)
				return "";
			string prefixDomain = parts[0];
			var splitCharacter = ConvertSlashToDot ? "." : "/";
			if (IsServer)
			{
				var rebuiltFullName = new string[parts.Length - 1];
				Array.Copy(parts, 1, rebuiltFullName, 0, parts.Length - 1);
				// Without a prefix, the first part is the domain and the rest the path, so
				// 'root/a/b' gives 'root:a.b'; with a prefix, PrefixDomain becomes the domain and
				// the whole topic the path, so PrefixDomain 'site' gives 'site:root.a.b'.
				if (!UsePrefixDomain)
				{
					//root:1.level1.deviceName:service.pointname1
					point = prefixDomain + ":" + String.Join(splitCharacter, rebuiltFullName);
				}
				else
				{
					//removing prefix domain, if cloud has such
					point = PrefixDomain + ":" + String.Join(splitCharacter, parts);
				}
			}
			else {
				// Without a prefix, a one-part topic such as 'root' yields 'root:' with an empty
				// path.
				if (!UsePrefixDomain)
				{
					prefixDomain = parts[0];
					parts = SubArray(parts, 1);
				}
				else
				{
					// A leading part equal to PrefixDomain is stripped and the next part becomes
					// the domain, so with PrefixDomain 'cloud', 'cloud/root/a' gives 'root:a';
					// otherwise PrefixDomain is the domain over all parts, and 'root/a' gives
					// 'cloud:root.a'.
					if (prefixDomain == PrefixDomain && parts.Length > 1)
					{
						prefixDomain = parts[1];
						parts = SubArray(parts, 2);
					}
					else
					{
						prefixDomain = PrefixDomain;
					}
				}
				//root:level1.deviceName:service.pointname1  
				point = prefixDomain + ":" + String.Join(splitCharacter, parts);
			}
			return point;
		}


		public void CopyFrom(MqttNameProcessing orig)
		{
			AutoCreateHierarchy = orig.AutoCreateHierarchy;
			ConvertSlashToDot = orig.ConvertSlashToDot;
			PrefixDomain = orig.PrefixDomain;
			UsePrefixDomain = orig.UsePrefixDomain;
			IsServer = orig.IsServer;
		}

		public MqttNameProcessing Copy()
		{
			var copy = new MqttNameProcessing();
			copy.CopyFrom(this);
			return copy;
		}

		#region IEqualityComparer<MqttNameProcessing> Members

		public bool Equals(MqttNameProcessing x, MqttNameProcessing y)
		{
			return x.AutoCreateHierarchy == y.AutoCreateHierarchy &&
				x.ConvertSlashToDot == y.ConvertSlashToDot &&
				x.PrefixDomain == y.PrefixDomain &&
				x.IsServer == y.IsServer &&
				x.UsePrefixDomain == y.UsePrefixDomain;
		}

		public int GetHashCode(MqttNameProcessing obj)
		{
			return base.GetHashCode();
		}

		#endregion

		#region IEquatable<MqttNameProcessing> Members

		public bool Equals(MqttNameProcessing other)
		{
			return this.Equals(this, other);
		}

		#endregion

		public virtual void OnPropertyChanged(string propertyName)
		{
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
