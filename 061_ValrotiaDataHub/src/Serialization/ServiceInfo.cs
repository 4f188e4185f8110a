/*
 * Describes the service as presented to users: its name, provider and company, service domain,
 * description, terms of use and agreement details. It also holds informational links, language
 * defaults and contact email addresses. Every property is an XML element and the class has no
 * logic, so each value is whatever the producer stored.
 */
namespace Valrotia.DataHub.Serialization
{
	public class ServiceInfo
		{
		[System.Xml.Serialization.XmlElement("ServiceName")]
		public string ServiceName { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceProviderName")]
		public string ServiceProviderName { get; set; }
		[System.Xml.Serialization.XmlElement("CompanyName")]
		public string CompanyName { get; set; }
		[System.Xml.Serialization.XmlElement("CompanyUrl")]
		public string CompanyUrl { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceDomain")]
		public string ServiceDomain { get; set; }
		[System.Xml.Serialization.XmlElement("Description")]
		public string Description { get; set; }
		/// <summary>
		/// Two terms-of-use texts are kept, one for the registration step and one for general use,
		/// so they can differ.
		/// </summary>
		[System.Xml.Serialization.XmlElement("TermsOfUseDuringRegistration")]
		public string TermsOfUseDuringRegistration { get; set; }
		[System.Xml.Serialization.XmlElement("TermsOfUse")]
		public string TermsOfUse { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementName")]
		public string AgreementName { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementUrl")]
		public string AgreementUrl { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementInlineUrl")]
		public string AgreementInlineUrl { get; set; }
		/// <summary>
		/// The agreement can be referenced by URL or inline URL, or carried whole as AgreementHtml.
		/// AgreementVersion is a decimal, the same type as BillingSetup's
		/// ServiceAgreementAcceptedVersion, so an accepted version can be compared numerically
		/// against it.
		/// </summary>
		[System.Xml.Serialization.XmlElement("AgreementHtml")]
		public string AgreementHtml { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementVersion")]
		public decimal AgreementVersion { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceTypeComparisonUrl")]
		public string ServiceTypeComparisonUrl { get; set; }
		[System.Xml.Serialization.XmlElement("MoreInfoUrl")]
		public string MoreInfoUrl { get; set; }
		[System.Xml.Serialization.XmlElement("PrivacyPolicyUrl")]
		public string PrivacyPolicyUrl { get; set; }
		[System.Xml.Serialization.XmlElement("TerminateServiceExplanationHtml")]
		public string TerminateServiceExplanationHtml { get; set; }
		/// <summary>
		/// DefaultLanguage is free text with no format check here. ShowLanguageMenu is a separate
		/// flag that nothing here ties to it.
		/// </summary>
		[System.Xml.Serialization.XmlElement("DefaultLanguage")]
		public string DefaultLanguage { get; set; }
		[System.Xml.Serialization.XmlElement("ShowLanguageMenu")]
		public bool ShowLanguageMenu { get; set; }
		[System.Xml.Serialization.XmlElement("AdminEmailAddress")]
		public string AdminEmailAddress { get; set; }
		[System.Xml.Serialization.XmlElement("SalesEmailAddress")]
		public string SalesEmailAddress { get; set; }
		[System.Xml.Serialization.XmlElement("SupportEmailAddress")]
		public string SupportEmailAddress { get; set; }
		[System.Xml.Serialization.XmlElement("DevTestEmailAddress")]
		public string DevTestEmailAddress { get; set; }
		}
}
