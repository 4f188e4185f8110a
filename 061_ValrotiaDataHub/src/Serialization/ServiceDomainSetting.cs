/*
 * A key/value setting scoped to a service domain. The domain, key, read-only flag and hidden flag
 * are XML attributes, and the value is an element. ToString prints only Key and Value, for example
 * "ServiceDomainSetting: Key=k  | Value=v".
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class ServiceDomainSetting
	{
		public override string ToString()
		{
			return String.Format("{0}: Key={1}  | Value={2}",
				GetType().Name, Key, Value);
		}
		[System.Xml.Serialization.XmlAttribute("ServiceDomain")]
		public string			ServiceDomain { get; set; }
		[System.Xml.Serialization.XmlAttribute("Key")]
		public string			Key { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsReadOnly")]
		public bool			IsReadOnly { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsHidden")]
		public bool			IsHidden { get; set; }
		[System.Xml.Serialization.XmlElement("Value")]
		public string			Value { get; set; }
	}
}
