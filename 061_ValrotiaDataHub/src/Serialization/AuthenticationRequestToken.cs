/*
 * Bundles a token string, symmetric IV and key strings, and a timestamp, each serialized as an XML
 * element. The class stores the values as given, and Clone returns a shallow copy.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationRequestToken
	{
		[System.Xml.Serialization.XmlElement("Token")]
		public string							Token { get; set; }
		[System.Xml.Serialization.XmlElement("SymmetricIV")]
		public string							SymmetricIV { get; set; }
		[System.Xml.Serialization.XmlElement("SymmetricKey")]
		public string							SymmetricKey { get; set; }
		[System.Xml.Serialization.XmlElement("Timestamp")]
		public DateTime							Timestamp { get; set; }
		
		public AuthenticationRequestToken() { }
		public AuthenticationRequestToken Clone()
		{
			return (AuthenticationRequestToken) this.MemberwiseClone();
		}
	}
}
