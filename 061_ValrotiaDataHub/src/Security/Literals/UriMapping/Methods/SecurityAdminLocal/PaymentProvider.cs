/*
 * Method-name keys for reading payment provider information: the default provider, general
 * settings, and credit-card settings.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class PaymentProvider {
		public const string GetDefaultPaymentProviderInfo = "getdefaultpaymentproviderinfo";
		
		public const string GetPaymentProviderSettings = "getpaymentprovidersettings";
		
		public const string GetCreditCardPaymentProviderSettings = "getcreditcardpaymentprovidersettings";
	}
}
