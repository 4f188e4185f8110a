/*
 * Query parameter names for billing setup requests: customer, card, result, timestamp, billing
 * info objects, payment method and validation flag.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class BillingSetup {
		public const string UserName = "user";

		public const string CustomerNumber = "customernumber";
		
		public const string CustomerName = "customername";
		
		/// <summary>
		/// This value contains an uppercase letter, unlike its neighbours.
		/// </summary>
		public const string CardType = "cardType";
		
		/// <summary>
		/// CardNumber and CardToken are separate keys, so a card can be referred to by number or by
		/// token.
		/// </summary>
		public const string CardNumber = "cardnumber";
		
		public const string CardToken = "cardtoken";
		
		public const string Result = "result";
		
		public const string Reason = "reason";
		
		public const string Timestamp = "timestamp";

		public const string BillingCardInfo = "billingcardinfo";

		public const string BillingInvoiceInfo = "billinginvoiceinfo";

		public const string BillingTransaction = "billingtransaction";

		public const string PaymentMethod = "paymentmethod";

		public const string IsValidated = "isvalidated";
	}
}
