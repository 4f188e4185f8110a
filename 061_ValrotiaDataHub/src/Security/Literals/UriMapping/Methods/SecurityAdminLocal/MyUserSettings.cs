/*
 * Method-name keys to read, update and delete the current user's settings. Each plural key works
 * on the whole set, and each singular key works on one setting.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdminLocal {
	public static class MyUserSettings {
		public const string GetMyUserSettings = "getmyusersettings";
		
		public const string GetMyUserSetting = "getmyusersetting";
		
		public const string UpdateMyUserSetting = "updatemyusersetting";

		public const string DeleteMyUserSettings = "deletemyusersettings";

		public const string DeleteMyUserSetting = "deletemyusersetting";
	}
}
