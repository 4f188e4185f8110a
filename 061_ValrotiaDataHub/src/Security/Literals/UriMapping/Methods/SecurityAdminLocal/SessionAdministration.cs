/*
 * Method-name keys to read session info and activity, and to close a session.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class SessionAdministration {
		public const string GetSessionInfo = "getsessioninfo";
		
		public const string GetSessionActivity = "getsessionactivity";
		
		public const string CloseSession = "closesession";
	}
}
