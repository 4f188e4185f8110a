/*
 * Describes one step of an authentication sequence and how far it has progressed: whether it is
 * required, allowed to be bypassed, bypassed or authenticated, its ProcessOrder and AttemptsMade,
 * and an optional AuthenticationRequestToken. Every property except Evidence is written as an XML
 * element. The class enforces no link between its flags.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationFactor
	{
		[System.Xml.Serialization.XmlElement("Key")]
		public string								Key { get; set; }
		[System.Xml.Serialization.XmlElement("AuthenticationProvider")]
		public virtual string							AuthenticationProvider { get; set; }
		[System.Xml.Serialization.XmlElement("IsUserIdentifier")]
		public virtual bool							IsUserIdentifier { get; set; }
		[System.Xml.Serialization.XmlElement("IsRequired")]
		public bool									IsRequired { get; set; }
		[System.Xml.Serialization.XmlElement("IsRequiredReason")]
		public string								IsRequiredReason { get; set; }
		[System.Xml.Serialization.XmlElement("IsEvidenceSet")]
		public bool									IsEvidenceSet { get; set; }
		[System.Xml.Serialization.XmlElement("IsAuthenticated")]
		public bool									IsAuthenticated { get; set; }
		[System.Xml.Serialization.XmlElement("AuthenticationProhibitedReason")]
		public string								AuthenticationProhibitedReason { get; set; }
		[System.Xml.Serialization.XmlElement("AllowsBypass")]
		public virtual bool							AllowsBypass { get; set; }
		[System.Xml.Serialization.XmlElement("AllowsBypassForNextLoginOnly")]
		public virtual bool							AllowsBypassForNextLoginOnly { get; set; }
		[System.Xml.Serialization.XmlElement("IsBypassed")]
		public bool									IsBypassed { get; set; }
		[System.Xml.Serialization.XmlElement("BypassReason")]
		public string								BypassReason { get; set; }
		/// <summary>
		/// Nullable, so a factor that was never bypassed can carry no timestamp at all, which is
		/// distinct from DateTime.MinValue.
		/// </summary>
		[System.Xml.Serialization.XmlElement("BypassTimestamp")]
		public DateTime?								BypassTimestamp { get; set; }
		[System.Xml.Serialization.XmlElement("ProcessOrder")]
		public int									ProcessOrder { get; set; }
		[System.Xml.Serialization.XmlElement("AttemptsMade")]
		public int									AttemptsMade { get; set; }
		[System.Xml.Serialization.XmlElement("AuthenticationRequestToken")]
		public AuthenticationRequestToken			AuthenticationRequestToken { get; set; }

		/// <summary>
		/// XmlIgnore keeps Evidence out of the serialized output. A factor read back from XML
		/// therefore has Evidence null.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string									Evidence { get; set; }

		public AuthenticationFactor() { }
		/// <summary>
		/// MemberwiseClone copies the AuthenticationRequestToken reference, so the clone and the
		/// original share one token object. Call the token's own Clone if the two need separate
		/// tokens.
		/// </summary>
		public AuthenticationFactor Clone()
		{
			return (AuthenticationFactor) this.MemberwiseClone();
		}
	}
}
