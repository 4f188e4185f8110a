/*
 * Method-name keys through which the current user accepts the payment provider agreement, reads
 * their own billing setup and transactions, and sets their billing details.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class MyBillingSetup {
		public const string AcceptPaymentProviderAgreement = "acceptpaymentprovideragreement";

		public const string GetMyBillingSetup = "getmybillingsetup";
		
		public const string GetMyBillingTransactions = "getmybillingtransactions";
		
		/// <summary>
		/// Payment method, customer, card and invoice details each have their own Set key, so each
		/// can be changed alone.
		/// </summary>
		public const string SetMyBillingPaymentMethod = "setmybillingpaymentmethod";
		
		public const string SetMyBillingCustomerInfo = "setmybillingcustomerinfo";
		
		public const string SetMyBillingCardInfo = "setmybillingcardinfo";
		
		public const string SetMyBillingInvoiceInfo = "setmybillinginvoiceinfo";
	}
}
