/*
 * Session id and timeout parameter names; the session id value is "sid".
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Session {
		public const string SessionId = "sid";

		public const string Timeout = "timeout";
	}
}
