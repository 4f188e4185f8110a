/*
 * Describes a payment provider that can be offered: its name, company and description, and whether
 * it is the default or a sandbox. It also holds the agreement a customer must accept and the
 * settings for checking a card. Every property is an XML element, and no value is derived from
 * another.
 */
namespace Valrotia.DataHub.Serialization
{
	public class PaymentProviderInfo
		{
		[System.Xml.Serialization.XmlElement("PaymentProviderName")]
		public string PaymentProviderName { get; set; }
		[System.Xml.Serialization.XmlElement("IsDefault")]
		public bool IsDefault { get; set; }
		[System.Xml.Serialization.XmlElement("CompanyName")]
		public string CompanyName { get; set; }
		[System.Xml.Serialization.XmlElement("Description")]
		public string Description { get; set; }
		[System.Xml.Serialization.XmlElement("RequiresAgreement")]
		public bool RequiresAgreement { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementName")]
		public string AgreementName { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementUrl")]
		public string AgreementUrl { get; set; }
		[System.Xml.Serialization.XmlElement("AgreementInlineUrl")]
		public string AgreementInlineUrl { get; set; }
		/// <summary>
		/// AgreementVersion is a decimal, the same type as BillingSetup's
		/// PaymentProviderAgreementAcceptedVersion, so the two can be compared numerically.
		/// </summary>
		[System.Xml.Serialization.XmlElement("AgreementVersion")]
		public decimal AgreementVersion { get; set; }
		[System.Xml.Serialization.XmlElement("MoreInfoUrl")]
		public string MoreInfoUrl { get; set; }
		[System.Xml.Serialization.XmlElement("RequiresCard")]
		public bool RequiresCard { get; set; }
		/// <summary>
		/// The card-check settings are stored as given: a command name, a decimal amount, the
		/// AutoReverseValidateCardAmount flag, a dialog title and an explanation held as HTML text.
		/// No check here ties them to RequiresCard.
		/// </summary>
		[System.Xml.Serialization.XmlElement("ValidateCardCommand")]
		public string ValidateCardCommand { get; set; }
		[System.Xml.Serialization.XmlElement("ValidateCardAmount")]
		public decimal ValidateCardAmount { get; set; }
		[System.Xml.Serialization.XmlElement("AutoReverseValidateCardAmount")]
		public bool AutoReverseValidateCardAmount { get; set; }
		[System.Xml.Serialization.XmlElement("ValidateCardDialogTitle")]
		public string ValidateCardDialogTitle { get; set; }
		[System.Xml.Serialization.XmlElement("ValidateCardAmountExplanationHtml")]
		public string ValidateCardAmountExplanationHtml { get; set; }
		[System.Xml.Serialization.XmlElement("IsSandbox")]
		public bool IsSandbox { get; set; }
		}
}
