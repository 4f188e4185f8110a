/*
 * Method-name keys for organization management. They cover name availability checks, billing setup
 * and payment details, significant events, and transfer of organization administration.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class OrganizationManagement {
		public const string IsOrganizationNameAvailable = "isorganizationnameavailable";
		
		public const string IsShortNameAvailable = "isshortnameavailable";
		
		public const string GetBillingSetup = "getbillingsetup";
		
		public const string ClearBillingCardInfo = "clearbillingcardinfo";
		
		public const string SetBillingInvoiceInfo = "setbillinginvoiceinfo";
		
		public const string SetBillingPaymentMethodAndIsValidated = "setbillingpaymentmethodandisvalidated";
		
		public const string GetSignificantEvents = "getsignificantevents";

		/// <summary>
		/// The only key here whose value names "my organization", so it acts on the caller's own
		/// organization.
		/// </summary>
		public const string TransferMyOrganizationAdministration = "transfermyorganizationadministration";
	}
}
