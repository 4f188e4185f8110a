/*
 * Query filters for session administration: organization, user, IP pattern, session fields, date
 * range, and activity fields.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class SessionAdministration {
		public const string Organization = "organization";

		public const string User = "user";

		public const string IpPattern = "ippattern";

		/// <summary>
		/// The value here is "sessionid", while Session and SecureHandshake use "sid".
		/// </summary>
		public const string SessionId = "sessionid";

		public const string SessionName = "sessionname";

		public const string SessionType = "sessiontype";

		public const string SessionStatus = "sessionstatus";

		public const string DateFrom = "datefrom";

		public const string DateTo = "dateto";

		public const string Activity = "activity";

		public const string ActivityNamespace = "activitynamespace";

		public const string ActivityType = "activitytype";

		public const string ActivitySeverity = "activityseverity";

		/// <summary>
		/// These two values drop the "activity" prefix of the member names: "resultstartswith" and
		/// "resultcontains".
		/// </summary>
		public const string ActivityResultStartsWith = "resultstartswith";

		public const string ActivityResultContains = "resultcontains";
	}
}
