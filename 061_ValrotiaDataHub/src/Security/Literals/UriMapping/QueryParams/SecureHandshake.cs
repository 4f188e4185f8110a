/*
 * Short parameter names for the secure handshake: public key, session id, key, IV, original
 * session id, client and version.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class SecureHandshake {
		public const string WebViewPublicKey = "wvpk";

		/// <summary>
		/// The same "sid" string as Session.SessionId.
		/// </summary>
		public const string SessionId = "sid";

		public const string SessionKey = "skey";

		public const string SessionIV = "siv";

		public const string OriginalSessionId = "originalsid";

		public const string Client = "client";

		public const string Version = "version";
	}
}
