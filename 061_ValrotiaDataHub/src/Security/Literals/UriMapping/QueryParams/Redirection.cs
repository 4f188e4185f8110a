/*
 * Parameter names for the return URL and retry-on-failure flag.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Redirection {
		public const string ReturnUrl = "returnurl";

		public const string RetryOnFailure = "retryonfailure";
	}
}
