/*
 * Supplies a delegate that turns a failed REST response into an ApiException for the Nancy API
 * client, or returns null when the call succeeded.
 */
namespace RemoteConfig.Extras
{
	using System.Net.Sockets;

	using NGettext;
	using RestSharp;
	using RestSharp.Authenticators;

	// Helper class for constructing custom behaviors for the Nancy Clients
	internal class CustomExceptionFactory
	{
		public CustomExceptionFactory() { }

		public static readonly Valrotia.NancyApi.Client.ExceptionFactory ConfigExceptionFactory =
			delegate (string methodName, RestSharp.IRestResponse response)
			{
				int status = (int)response.StatusCode;
				if (status >= 400)
				{
					return new Valrotia.NancyApi.Client.ApiException(status, string.Format("Error calling {0}: {1}: {2}",
						methodName, response.StatusCode, response.Content), response.Content);
				}
				// A status of 0 means no HTTP status was received, so the transport's ErrorMessage
				// is reported instead of the body.
				if (status == 0)
				{
					return new Valrotia.NancyApi.Client.ApiException(status, string.Format("Error calling {0}: {1}",
						methodName, response.ErrorMessage), response.ErrorMessage);
				}
				// Statuses 1 to 399, such as 200 or 302, yield null, meaning no exception.
				return null;
			};
	}
}
