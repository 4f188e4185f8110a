/*
 * Carries a token, a claimed identity, a result text and a timestamp as XML elements. Clone makes
 * a shallow copy; since these are strings and a DateTime, changes to the copy do not show in the
 * original.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationMessage
	{
		[System.Xml.Serialization.XmlElement("Token")]
		public string							Token { get; set; }
		[System.Xml.Serialization.XmlElement("ClaimedIdentity")]
		public string							ClaimedIdentity { get; set; }
		[System.Xml.Serialization.XmlElement("Result")]
		public string						Result { get; set; }
		[System.Xml.Serialization.XmlElement("Timestamp")]
		public DateTime							Timestamp { get; set; }
		
		public AuthenticationMessage() { }
		public AuthenticationMessage Clone()
		{
			return (AuthenticationMessage) this.MemberwiseClone();
		}
	}
}
