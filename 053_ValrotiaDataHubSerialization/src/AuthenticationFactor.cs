/*
 * Holds the serializable state of one authentication factor: requirement, bypass and attempt
 * status, an optional nested request token, and evidence that is kept in memory only.
 * XmlSerializer writes each property as a child element. Evidence is excluded, so it does not
 * survive a round trip through XML.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
	public class AuthenticationFactor
	{
		[XmlElement("Key")]
		public string Key { get; set; }

		/// <summary>
		/// Virtual, so a subclass may override it. XmlSerializer reads through the getter, so the
		/// override's value is what gets written.
		/// </summary>
		[XmlElement("AuthenticationProvider")]
		public virtual string AuthenticationProvider { get; set; }

		[XmlElement("IsUserIdentifier")]
		public virtual bool IsUserIdentifier { get; set; }

		[XmlElement("IsRequired")]
		public bool IsRequired { get; set; }

		[XmlElement("IsRequiredReason")]
		public string IsRequiredReason { get; set; }

		[XmlElement("IsEvidenceSet")]
		public bool IsEvidenceSet { get; set; }

		[XmlElement("IsAuthenticated")]
		public bool IsAuthenticated{ get; set; }

		[XmlElement("AuthenticationProhibitedReason")]
		public string AuthenticationProhibitedReason { get; set; }

		[XmlElement("AllowsBypass")]
		public virtual bool AllowsBypass { get; set; }
 
		[XmlElement("AllowsBypassForNextLoginOnly")]
		public virtual bool AllowsBypassForNextLoginOnly { get; set; }
		 
		[XmlElement("IsBypassed")]
		public bool IsBypassed { get; set; }

		[XmlElement("BypassReason")]
		public string BypassReason { get; set; }

		[XmlElement("BypassTimestamp")]
		public DateTime? BypassTimestamp { get; set; }

		[XmlElement("ProcessOrder")]
		public int ProcessOrder { get; set; }

		[XmlElement("AttemptsMade")]
		public int AttemptsMade { get; set; }

		[XmlElement("AuthenticationRequestToken")]
		public AuthenticationRequestToken AuthenticationRequestToken { get; set; }

		[XmlIgnore]
		public string Evidence { get; set; }

		public AuthenticationFactor Clone()
		{
			// Shallow copy of the same runtime type. The clone shares the
			// AuthenticationRequestToken instance, so a change to that token's fields shows in
			// both objects.
			return (AuthenticationFactor)this.MemberwiseClone();
		}
	}
}
