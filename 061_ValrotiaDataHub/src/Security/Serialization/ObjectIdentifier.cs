/*
 * Pairs a Guid with a string, both written as XML attributes, and Clone returns a shallow
 * member-by-member copy of the pair.
 */
using System;

namespace Valrotia.DataHub.Security.Serialization
{
	public class ObjectIdentifier
	{
		[System.Xml.Serialization.XmlAttribute("Id")]
		public Guid		Id { get; set; }
		[System.Xml.Serialization.XmlAttribute("Value")]
		public string		Value { get; set; }

		public ObjectIdentifier() { }

		public ObjectIdentifier Clone()
		{
			return (ObjectIdentifier) this.MemberwiseClone();
		}
	}
}
