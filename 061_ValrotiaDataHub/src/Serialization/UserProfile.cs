/*
 * Defines the XML shape of a user profile and the records it contains: identity, organization and
 * name details, authentication state, contact data, linked login providers, permissions and group
 * memberships. ProposedPermissions reuses the same group and permission element names, so that
 * part of a profile and a proposal serialize alike. Most descriptive strings use TypedProperty,
 * which writes a value and a data type name as attributes of the element. UserSetting is a
 * separate key and value record tied to a user by UserId.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    public class UserProfile
    {
        [XmlElement("Identity")]
        public string Identity { get; set; }
        [XmlElement("UserId")]
        public Guid UserId { get; set; }
        /// <summary>
        /// Each TypedProperty serializes as, for example, &lt;Organization Value="Sales"
        /// DataType="String" /&gt;; a null Value drops only that attribute and leaves the element.
        /// </summary>
        [XmlElement("Organization")]
        public TypedProperty<string> Organization { get; set; }
        [XmlElement("OrganizationShortName")]
        public TypedProperty<string> OrganizationShortName { get; set; }
        [XmlElement("UserName")]
        public TypedProperty<string> UserName { get; set; }
        [XmlElement("FirstName")]
        public TypedProperty<string> FirstName { get; set; }
        [XmlElement("LastName")]
        public TypedProperty<string> LastName { get; set; }
        [XmlElement("PersonalFolder")]
        public string PersonalFolder { get; set; }

        [XmlElement("IsAuthenticated")]
        public bool IsAuthenticated { get; set; }
        [XmlElement("AuthenticationProhibitedReason")]
        public string AuthenticationProhibitedReason { get; set; }
        /// <summary>
        /// Wrapped list: one AuthenticationFactors element with one AuthenticationFactor child per
        /// entry.
        /// </summary>
        [XmlArray("AuthenticationFactors"), XmlArrayItem("AuthenticationFactor")]
        public List<AuthenticationFactor> AuthenticationFactors { get; set; }
        [XmlElement("IsOrganizationSpecial")]
        public bool IsOrganizationSpecial { get; set; }
        [XmlElement("IsSpecial")]
        public bool IsSpecial { get; set; }
        [XmlElement("IsLocked")]
        public bool IsLocked { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date is written as DateTime.MinValue rather than
        /// left out; the same holds for LastLogin, LastPasswordChange and both email validation
        /// dates.
        /// </summary>
        [XmlElement("ExpiryDate")]
        public DateTime ExpiryDate { get; set; }
        [XmlElement("LoginCount")]
        public int LoginCount { get; set; }
        [XmlElement("LastLogin")]
        public DateTime LastLogin { get; set; }
        [XmlElement("IpAddress")]
        public string IpAddress { get; set; }
        [XmlElement("IsPasswordSet")]
        public bool IsPasswordSet { get; set; }
        [XmlElement("PasswordMustBeChanged")]
        public bool PasswordMustBeChanged { get; set; }
        [XmlElement("PasswordCannotChange")]
        public bool PasswordCannotChange { get; set; }
        [XmlElement("LastPasswordChange")]
        public DateTime LastPasswordChange { get; set; }

        [XmlElement("EmailAddress")]
        public TypedProperty<string> EmailAddress { get; set; }
        [XmlElement("EmailAddressIsValidated")]
        public bool EmailAddressIsValidated { get; set; }
        [XmlElement("EmailAddressValidationRequestDate")]
        public DateTime EmailAddressValidationRequestDate { get; set; }
        [XmlElement("EmailAddressValidatedDate")]
        public DateTime EmailAddressValidatedDate { get; set; }

        [XmlElement("Address1")]
        public TypedProperty<string> Address1 { get; set; }
        [XmlElement("Address2")]
        public TypedProperty<string> Address2 { get; set; }
        [XmlElement("City")]
        public TypedProperty<string> City { get; set; }
        [XmlElement("Province")]
        public TypedProperty<string> Province { get; set; }
        [XmlElement("PostalCode")]
        public TypedProperty<string> PostalCode { get; set; }
        [XmlElement("Country")]
        public TypedProperty<string> Country { get; set; }
        [XmlElement("Phone")]
        public TypedProperty<string> Phone { get; set; }
        [XmlElement("Notes")]
        public TypedProperty<string> Notes { get; set; }

        [XmlArray("OpenIdProviders"), XmlArrayItem("OpenIdProvider")]
        public List<OpenIdProvider> OpenIdProviders { get; set; }

        /// <summary>
        /// This is a plain string element rather than a TypedProperty, so it carries no DataType
        /// attribute.
        /// </summary>
        [XmlElement("UserIpRuleIpPattern")]
        public string UserIpRuleIpPattern { get; set; }

        [XmlArray("DataHubPermissions"), XmlArrayItem("DataHubPermission")]
        public List<DataHubPermission> DataHubPermissions { get; set; }
        [XmlArray("DataPermissions"), XmlArrayItem("DataPermission")]
        public List<DataPermission> DataPermissions { get; set; }
        [XmlElement("AreWebPermissionsPathIndependent")]
        public bool AreWebPermissionsPathIndependent { get; set; }
        [XmlArray("Groups"), XmlArrayItem("Group")]
        public List<Group> Groups { get; set; }

        /// <summary>
        /// Every TypedProperty and list is created up front, so a fresh profile has none of them
        /// null and writes an empty element for each; Identity, PersonalFolder and the other plain
        /// strings stay null and are omitted.
        /// </summary>
        public UserProfile()
        {
            Organization = new TypedProperty<string>();
            OrganizationShortName = new TypedProperty<string>();
            UserName = new TypedProperty<string>();
            FirstName = new TypedProperty<string>();
            LastName = new TypedProperty<string>();
            AuthenticationFactors = new List<AuthenticationFactor>();

            EmailAddress = new TypedProperty<string>();

            Address1 = new TypedProperty<string>();
            Address2 = new TypedProperty<string>();
            City = new TypedProperty<string>();
            Province = new TypedProperty<string>();
            PostalCode = new TypedProperty<string>();
            Country = new TypedProperty<string>();
            Phone = new TypedProperty<string>();
            Notes = new TypedProperty<string>();

            OpenIdProviders = new List<OpenIdProvider>();

            DataHubPermissions = new List<DataHubPermission>();
            DataPermissions = new List<DataPermission>();
            Groups = new List<Group>();
        }
    }

    /// <summary>
    /// Carries group and permission lists for one identity under the same element and item names as
    /// in UserProfile.
    /// </summary>
    public class ProposedPermissions
    {
        [XmlElement("Identity")]
        public string Identity { get; set; }
        [XmlArray("Groups"), XmlArrayItem("Group")]
        public List<Group> Groups { get; set; }
        [XmlArray("DataHubPermissions"), XmlArrayItem("DataHubPermission")]
        public List<DataHubPermission> DataHubPermissions { get; set; }
        [XmlArray("DataPermissions"), XmlArrayItem("DataPermission")]
        public List<DataPermission> DataPermissions { get; set; }

        /// <summary>
        /// The lists start empty, so a proposal with no entries still writes the three wrapper
        /// elements.
        /// </summary>
        public ProposedPermissions()
        {
            Groups = new List<Group>();
            DataHubPermissions = new List<DataHubPermission>();
            DataPermissions = new List<DataPermission>();
        }
    }

    /// <summary>
    /// Value is written as an XML attribute, so T has to be a type XmlSerializer can write as an
    /// attribute; only string is used in this file.
    /// </summary>
    public class TypedProperty<T>
    {
        [XmlAttribute("Value")]
        public T Value { get; set; }
        [XmlAttribute("DataType")]
        public string DataType { get; set; }
    }

    /// <summary>
    /// One login provider and key pair linked to the user; Preferred is always written, and
    /// defaults to false.
    /// </summary>
    public class OpenIdProvider
    {
        [XmlAttribute("LoginProvider")]
        public string LoginProvider { get; set; }
        [XmlAttribute("ProviderKey")]
        public string ProviderKey { get; set; }
        [XmlAttribute("Preferred")]
        public bool Preferred { get; set; }
    }

    /// <summary>
    /// Holds a name and value under a category; nothing here stops a list from holding two entries
    /// with the same category and name.
    /// </summary>
    public class DataHubPermission
    {
        [XmlAttribute("Category")]
        public string Category { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Like DataHubPermission, but the name and value sit under a domain pattern instead of a
    /// category.
    /// </summary>
    public class DataPermission
    {
        [XmlAttribute("DomainPattern")]
        public string DomainPattern { get; set; }
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// A group reference carrying the ids and names of both the group and its organization, all
    /// written as attributes.
    /// </summary>
    public class Group
    {
        [XmlAttribute("Id")]
        public Guid Id { get; set; }
        [XmlAttribute("GroupName")]
        public string GroupName { get; set; }
        [XmlAttribute("OrganizationId")]
        public Guid OrganizationId { get; set; }
        [XmlAttribute("OrganizationName")]
        public string OrganizationName { get; set; }
    }

    /// <summary>
    /// A single setting for one user, identified by UserId and Key.
    /// </summary>
    public class UserSetting
    {
        [XmlAttribute("UserId")]
        public Guid UserId { get; set; }
        [XmlAttribute("Key")]
        public string Key { get; set; }
        [XmlAttribute("IsReadOnly")]
        public bool IsReadOnly { get; set; }
        [XmlAttribute("IsHidden")]
        public bool IsHidden { get; set; }
        /// <summary>
        /// Value is an element rather than an attribute, so its text keeps line breaks that XML
        /// attribute value normalization would turn into spaces.
        /// </summary>
        [XmlElement("Value")]
        public string Value { get; set; }
    }
}
