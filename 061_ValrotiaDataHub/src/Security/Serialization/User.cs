/*
 * Holds one user's account, organization, login, password, email-validation and postal-contact
 * data as a flat set of XML attributes. Clone returns a shallow MemberwiseClone copy. GetEventData
 * builds a one-line label from the organization name, user name and Id, optionally followed by the
 * whole object passed through SerializationHelper.SerializeObject. No member checks or derives
 * another, so flags such as IsLocked or PasswordMustBeChanged hold exactly what was set.
 */
using System;

namespace Valrotia.DataHub.Security.Serialization
{
	public class User : ISignificantEventObject
	{
		[System.Xml.Serialization.XmlAttribute("Id")]
		public Guid							Id { get; set; }
		[System.Xml.Serialization.XmlAttribute("UserName")]
		public string							UserName { get; set; }
		[System.Xml.Serialization.XmlAttribute("OrganizationId")]
		public Guid							OrganizationId { get; set; }
		[System.Xml.Serialization.XmlAttribute("OrganizationName")]
		public string							OrganizationName { get; set; }
		[System.Xml.Serialization.XmlAttribute("FirstName")]
		public string							FirstName { get; set; }
		[System.Xml.Serialization.XmlAttribute("LastName")]
		public string							LastName { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsOrganizationSpecial")]
		public bool							IsOrganizationSpecial { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsOrganizationActive")]
		public bool							IsOrganizationActive { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsSpecial")]
		public bool							IsSpecial { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsLocked")]
		public bool							IsLocked { get; set; }
		/// <summary>
		/// The DateTime fields are non-nullable, so an unset date stays at DateTime.MinValue rather
		/// than being absent.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute("ExpiryDate")]
		public DateTime						ExpiryDate { get; set; }
		[System.Xml.Serialization.XmlAttribute("LoginCount")]
		public int							LoginCount { get; set; }
		[System.Xml.Serialization.XmlAttribute("LastLogin")]
		public DateTime						LastLogin { get; set; }
		[System.Xml.Serialization.XmlAttribute("PasswordMustBeChanged")]
		public bool							PasswordMustBeChanged { get; set; }
		[System.Xml.Serialization.XmlAttribute("PasswordCannotChange")]
		public bool							PasswordCannotChange { get; set; }
		[System.Xml.Serialization.XmlAttribute("LastPasswordChange")]
		public DateTime						LastPasswordChange { get; set; }
		[System.Xml.Serialization.XmlAttribute("EmailAddress")]
		public string							EmailAddress { get; set; }
		[System.Xml.Serialization.XmlAttribute("EmailAddressIsValidated")]
		public bool							EmailAddressIsValidated { get; set; }
		[System.Xml.Serialization.XmlAttribute("EmailAddressValidationToken")]
		public string							EmailAddressValidationToken { get; set; }
		[System.Xml.Serialization.XmlAttribute("EmailAddressValidationRequestDate")]
		public DateTime						EmailAddressValidationRequestDate { get; set; }
		[System.Xml.Serialization.XmlAttribute("EmailAddressValidatedDate")]
		public DateTime						EmailAddressValidatedDate { get; set; }
		[System.Xml.Serialization.XmlAttribute("IsValidEmailAddressRequired")]
		public bool							IsValidEmailAddressRequired { get; set; }
		[System.Xml.Serialization.XmlAttribute("Address1")]
		public string							Address1 { get; set; }
		[System.Xml.Serialization.XmlAttribute("Address2")]
		public string							Address2 { get; set; }
		[System.Xml.Serialization.XmlAttribute("City")]
		public string							City { get; set; }
		[System.Xml.Serialization.XmlAttribute("Province")]
		public string							Province { get; set; }
		[System.Xml.Serialization.XmlAttribute("PostalCode")]
		public string							PostalCode { get; set; }
		[System.Xml.Serialization.XmlAttribute("Country")]
		public string							Country { get; set; }
		[System.Xml.Serialization.XmlAttribute("Phone")]
		public string							Phone { get; set; }
		[System.Xml.Serialization.XmlAttribute("Notes")]
		public string							Notes { get; set; }

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances while
		/// reading.
		/// </summary>
		public User() { }

		/// <summary>
		/// Every member is a string, Guid, bool, int or DateTime. The shallow copy therefore shares
		/// only immutable strings, and setting a property on the copy leaves the original
		/// unchanged.
		/// </summary>
		public User Clone()
		{
			return (User) this.MemberwiseClone();
		}

		/// <summary>
		/// For OrganizationName "OrgA" and UserName "jdoe", the result starts with "OrgA/jdoe [",
		/// then the Id's Guid text, then "]". When includeSerializedObject is false the conditional
		/// yields null, and concatenating null adds nothing, so no trailing newline appears.
		/// </summary>
		public string GetEventData(bool includeSerializedObject)
		{
			return String.Format("{0}/{1} [{2}]", OrganizationName, UserName, Id) + 
				(includeSerializedObject ? "\n"+Valrotia.DataHub.Serialization.SerializationHelper.SerializeObject(this) : null);
		}
	}
}
