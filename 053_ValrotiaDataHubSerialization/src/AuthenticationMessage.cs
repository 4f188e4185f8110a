/*
 * Carries an authentication message as XML elements: token, claimed identity, result and
 * timestamp.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationMessage 
	{
		[XmlElement("Token")]
		public string Token { get; set; }

		[XmlElement("ClaimedIdentity")]
		public string ClaimedIdentity { get; set; }

		[XmlElement("Result")]
		public string Result { get; set; }

		[XmlElement("Timestamp")]
		public DateTime Timestamp { get; set; }

		public AuthenticationMessage Clone()
		{
			// Every member is a string or a DateTime, so this memberwise copy shares nothing
			// mutable with the original.
			return (AuthenticationMessage)this.MemberwiseClone();
		}
	}
}
