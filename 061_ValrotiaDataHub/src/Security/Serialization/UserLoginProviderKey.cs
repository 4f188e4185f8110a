/*
 * Links a user, identified by UserId and UserName within an organization, to a LoginProvider and
 * ProviderKey pair, all kept as XML attributes. Clone makes a shallow copy, and GetEventData gives
 * a short label with optional serialized detail.
 */
using System;

namespace Valrotia.DataHub.Security.Serialization
{
	public class UserLoginProviderKey : ISignificantEventObject
	{
		[System.Xml.Serialization.XmlAttribute("Id")]
		public Guid							Id { get; set; }
		[System.Xml.Serialization.XmlAttribute("UserId")]
		public Guid							UserId { get; set; }
		[System.Xml.Serialization.XmlAttribute("UserName")]
		public string							UserName { get; set; }
		[System.Xml.Serialization.XmlAttribute("OrganizationId")]
		public Guid							OrganizationId { get; set; }
		[System.Xml.Serialization.XmlAttribute("OrganizationName")]
		public string							OrganizationName { get; set; }
		[System.Xml.Serialization.XmlAttribute("LoginProvider")]
		public string							LoginProvider { get; set; }
		[System.Xml.Serialization.XmlAttribute("ProviderKey")]
		public string							ProviderKey { get; set; }

		public UserLoginProviderKey() { }

		public UserLoginProviderKey Clone()
		{
			return (UserLoginProviderKey) this.MemberwiseClone();
		}

		/// <summary>
		/// Unlike User's label this omits the Id, giving for example "OrgA/jdoe". A false flag
		/// appends null, which leaves the label unchanged.
		/// </summary>
		public string GetEventData(bool includeSerializedObject)
		{
			return String.Format("{0}/{1}", OrganizationName, UserName) + 
				(includeSerializedObject ? "\n"+Valrotia.DataHub.Serialization.SerializationHelper.SerializeObject(this) : null);
		}
	}
}
