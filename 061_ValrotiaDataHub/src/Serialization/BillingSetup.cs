/*
 * Collects one organization's billing state into a single XML-serializable record. It covers
 * agreement acceptances, payment method and provider, customer and partner billing models with
 * discounts, billing frequency, the last transaction, free-trial dates and readiness flags. The
 * class has no methods or constructor logic, so it only carries values. Flags such as
 * IsReadyToBill or CanServiceBeActivated are whatever the producer sets and are not derived from
 * the other fields here. The nested BillingInvoiceInfo and LastTransaction objects are child
 * elements and start out null.
 */
using System;

namespace Valrotia.DataHub.Serialization
{
	public class BillingSetup
		{
		[System.Xml.Serialization.XmlElement("OrganizationId")]
		public Guid OrganizationId { get; set; }
		[System.Xml.Serialization.XmlElement("OrganizationName")]
		public string OrganizationName { get; set; }
		[System.Xml.Serialization.XmlElement("BillingStarted")]
		public bool BillingStarted { get; set; }
		/// <summary>
		/// The bool flag and its nullable timestamp are separate properties, and nothing here keeps
		/// them consistent. Readers cannot rely on one implying the other from this class alone. A
		/// null timestamp is distinct from DateTime.MinValue.
		/// </summary>
		[System.Xml.Serialization.XmlElement("BillingStartedTimestamp")]
		public DateTime? BillingStartedTimestamp { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceAgreementAccepted")]
		public bool ServiceAgreementAccepted { get; set; }
		/// <summary>
		/// Each agreement is recorded as an accepted flag, the accepting user name, a decimal
		/// version and a timestamp. Because the version is a decimal, a value such as 1.10 compares
		/// numerically, equal to 1.1, not as text.
		/// </summary>
		[System.Xml.Serialization.XmlElement("ServiceAgreementAcceptedUserName")]
		public string ServiceAgreementAcceptedUserName { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceAgreementAcceptedVersion")]
		public decimal ServiceAgreementAcceptedVersion { get; set; }
		[System.Xml.Serialization.XmlElement("ServiceAgreementAcceptedTimestamp")]
		public DateTime? ServiceAgreementAcceptedTimestamp { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderAgreementAccepted")]
		public bool PaymentProviderAgreementAccepted { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderAgreementAcceptedUserName")]
		public string PaymentProviderAgreementAcceptedUserName { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderAgreementAcceptedVersion")]
		public decimal PaymentProviderAgreementAcceptedVersion { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderAgreementAcceptedTimestamp")]
		public DateTime? PaymentProviderAgreementAcceptedTimestamp { get; set; }
		[System.Xml.Serialization.XmlElement("Currency")]
		public string Currency { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentMethod")]
		public string PaymentMethod { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentMethodDetails")]
		public string PaymentMethodDetails { get; set; }
		[System.Xml.Serialization.XmlElement("IsPaymentMethodValidated")]
		public bool IsPaymentMethodValidated { get; set; }
		[System.Xml.Serialization.XmlElement("BillingInvoiceInfo")]
		public BillingInvoiceInfo BillingInvoiceInfo { get; set; }
		/// <summary>
		/// PaymentProviderId is nullable, so an organization with no chosen provider holds no Guid
		/// rather than Guid.Empty. The provider name, company name and Requires flags that follow
		/// correspond by name to PaymentProviderInfo properties.
		/// </summary>
		[System.Xml.Serialization.XmlElement("PaymentProviderId")]
		public Guid? PaymentProviderId { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderName")]
		public string PaymentProviderName { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderCompanyName")]
		public string PaymentProviderCompanyName { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderRequiresAgreement")]
		public bool PaymentProviderRequiresAgreement { get; set; }
		[System.Xml.Serialization.XmlElement("PaymentProviderRequiresCard")]
		public bool PaymentProviderRequiresCard { get; set; }
		[System.Xml.Serialization.XmlElement("CustomerNumber")]
		public string CustomerNumber { get; set; }
		[System.Xml.Serialization.XmlElement("CustomerName")]
		public string CustomerName { get; set; }
		[System.Xml.Serialization.XmlElement("CardType")]
		public string CardType { get; set; }
		[System.Xml.Serialization.XmlElement("CardNumber")]
		public string CardNumber { get; set; }
		[System.Xml.Serialization.XmlElement("AffiliateCode")]
		public string AffiliateCode { get; set; }
		[System.Xml.Serialization.XmlElement("CouponCode")]
		public string CouponCode { get; set; }
		/// <summary>
		/// Percent and discount values are plain decimals with no range check. The class does not
		/// fix their scale, for example whole percent versus fraction.
		/// </summary>
		[System.Xml.Serialization.XmlElement("CommissionPercent")]
		public decimal CommissionPercent { get; set; }
		[System.Xml.Serialization.XmlElement("AutoChangeCustomerBillingModel")]
		public bool AutoChangeCustomerBillingModel { get; set; }
		[System.Xml.Serialization.XmlElement("CustomerBillingModelGroupName")]
		public string CustomerBillingModelGroupName { get; set; }
		[System.Xml.Serialization.XmlElement("CustomerBillingModelName")]
		public string CustomerBillingModelName { get; set; }
		[System.Xml.Serialization.XmlElement("CustomerDiscount")]
		public decimal CustomerDiscount { get; set; }
		[System.Xml.Serialization.XmlElement("PartnerOrganizationName")]
		public string PartnerOrganizationName { get; set; }
		[System.Xml.Serialization.XmlElement("AutoChangePartnerBillingModel")]
		public bool AutoChangePartnerBillingModel { get; set; }
		[System.Xml.Serialization.XmlElement("PartnerBillingModelGroupName")]
		public string PartnerBillingModelGroupName { get; set; }
		[System.Xml.Serialization.XmlElement("PartnerBillingModelName")]
		public string PartnerBillingModelName { get; set; }
		[System.Xml.Serialization.XmlElement("PartnerDiscount")]
		public decimal PartnerDiscount { get; set; }
		[System.Xml.Serialization.XmlElement("BillingFrequency")]
		public string BillingFrequency { get; set; }
		/// <summary>
		/// BillingPeriodEnd is text, not a date, so any parsing or comparison happens wherever it
		/// is produced or read.
		/// </summary>
		[System.Xml.Serialization.XmlElement("BillingPeriodEnd")]
		public string BillingPeriodEnd { get; set; }
		[System.Xml.Serialization.XmlElement("LastTransaction")]
		public BillingTransaction LastTransaction { get; set; }
		/// <summary>
		/// These status flags are independent stored values. IsPaymentSetupRequired and
		/// IsPaymentSetupComplete, for example, can both be true or both be false, because no code
		/// here relates them.
		/// </summary>
		[System.Xml.Serialization.XmlElement("IsPaymentSetupRequired")]
		public bool IsPaymentSetupRequired { get; set; }
		[System.Xml.Serialization.XmlElement("IsPaymentSetupComplete")]
		public bool IsPaymentSetupComplete { get; set; }
		[System.Xml.Serialization.XmlElement("IsFreeTrialActive")]
		public bool IsFreeTrialActive { get; set; }
		[System.Xml.Serialization.XmlElement("FreeTrialEndDate")]
		public DateTime? FreeTrialEndDate { get; set; }
		[System.Xml.Serialization.XmlElement("CanServiceBeActivated")]
		public bool CanServiceBeActivated { get; set; }
		[System.Xml.Serialization.XmlElement("IsReadyToBill")]
		public bool IsReadyToBill { get; set; }
		[System.Xml.Serialization.XmlElement("Status")]
		public string Status { get; set; }
		[System.Xml.Serialization.XmlElement("Notes")]
		public string Notes { get; set; }
		}
}
