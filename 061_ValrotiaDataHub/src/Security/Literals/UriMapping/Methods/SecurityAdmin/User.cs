namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
    /// <summary>
    /// Constant values that represent all the methods available to security administration of
    /// Users.
    /// </summary>
    public static class User {
	    /// <summary>
	    /// Returns integer - a count of all user accounts in the organization that is the primary
	    /// owner of this DataHub instance. If some user accounts were owned by organizations
	    /// other than the DataHub instance, and the requesting account had permission to observer
	    /// the other organizations -- they would not be counted.
	    /// </summary>
	    public const string GetCountOfMyOrganizationUsers = "getcountofmyorganizationusers";

		/// <summary>
		/// Returns IUser[], an array of User objects that are accessible (in the Data Context of
		/// the application server) to the current principal's organization.
		/// 
		/// This method takes an optional 'includeinactive' boolean query parameter; if present with a
		/// value of true, the returned array will also contains any enabled Users owned by the
		/// organizations with which the principal's organization has a partnership -- if partnerships
		/// of that kind exist.
		/// </summary>
		public const string GetUsers = "getusers";

		/// <summary>
		/// Returns IUser; an User identified by its OID, among those that are accessible (in the Data
		/// Context of the application server) to the current principal's organization. 
		/// </summary>
		public const string GetUser = "getuser";

		/// <summary>
		/// Returns (IUser, IPermittedData); an User identified by its session Id, as well as all
		/// actors, data profiles, application roles, etc. that currently pertain to the user.
		/// </summary>
		public const string GetUserBySessionId = "getuserbysessionid";

		/// <summary>
		/// Returns true/false -- that indicates whether the queried username is available
		/// </summary>
		public const string IsUserNameAvailable = "isusernameavailable";

		/// <summary>
		/// Accepts a User object to be added as a new row to the User table.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddUser = "adduser";

		/// <summary>
		/// Takes a string URL parameter which specifies a particular User. The referenced
		/// User should not be mapped into any other container in the preset collection of
		/// stored User-DataDomain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a User that cannot be
		/// removed, an exception is generated and its error message returned in the response for
		/// this request.
		/// </summary>
		public const string RemoveUser = "removeuser";

		/// <summary>
		/// Modifies an existing User row in the Security database. The User
		/// information must be valid with respect to data User requirements (unique name,
		/// etc.).
		/// 
		/// Takes an User object that must be identified by its unique Id property value.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeUser = "changeuser";

		/// <summary>
		/// This change to a user account also performs normal re-validation of the user's name with
		/// respect to uniqueness and white-space rules.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeUserName = "changeusername";

		/// <summary>
		/// Toggles the user account flag indicating that actively use of the account is permitted. This
		/// state is normally indicated by a 1, while the deactivated state is -1.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string LockUser = "lockuser";

		/// <summary>
		/// Toggles the user account flag indicating that actively use of the account is permitted. This
		/// state is normally indicated by a 1, while the deactivated state is -1.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string UnlockUser = "unlockuser";

		/// <summary>
		/// Finds the user account record identified by the query string and increments the value
		/// of failed attempts counter by one.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string IncrementUserLoginCount = "incrementuserlogincount";

		/// <summary>
		/// Finds the user account record identified by the query string and resets the value of
		/// failed attempts counter to zero.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ResetUserLoginCount = "resetuserlogincount";

		/// <summary>
		/// Toggles the user account flag indicating that is forcing the user to change the
		/// account password.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ForceUserPasswordChange = "forceuserpasswordchange";
	}
}
