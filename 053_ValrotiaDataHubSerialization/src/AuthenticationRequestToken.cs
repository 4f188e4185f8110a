/*
 * Serializable request token: a token string, a symmetric IV and key as strings, and a timestamp,
 * each as a child element.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationRequestToken 
	{
		[XmlElement("Token")]
		public string Token { get; set; }

		[XmlElement("SymmetricIV")]
		public string SymmetricIV { get; set; }

		[XmlElement("SymmetricKey")]
		public string SymmetricKey { get; set; }

		[XmlElement("Timestamp")]
		public DateTime Timestamp { get; set; }

		public AuthenticationRequestToken Clone()
		{
			// The members are strings and a DateTime, so the copy shares nothing mutable.
			return (AuthenticationRequestToken)this.MemberwiseClone();
		}
	}
}
