namespace Valrotia.DataHub.Security.Literals.UriMapping.Methods.SecurityAdmin {
	/// <summary>
	/// Constant values that represent all the methods available to security administration of
	/// User Ip Rules.
	/// </summary>
	public static class UserIpRule {
		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Returns IExtendedUserIpRuleInfo[], an array of IExtendedIUserIpRuleInfo objects for all
		/// associations (between IP rules and the specified user) that are accessible (in the
		/// Data Context of the application server) to the current principal's organization.
		/// </summary>
		public const string GetUserIpRules = "getuseriprules";

		/// <summary>
		/// Takes a required User Id string query parameter.
		/// 
		/// Accepts an Array of User Ip Rule Id strings applicable to the specified User.
		/// 
		/// Returns an indication of success.
		/// </summary>
		public const string ChangeUserIpRules = "changeuseriprules";

		/// <summary>
		/// Takes required User Id and User Ip Rule Id string query parameters.
		/// 
		/// Returns IExtendedUserIpRuleInfo; an object representing an association
		/// between the specified User and User Ip Rule, among those that are accessible
		/// (in the Data Context of the application server) to the current principal's
		/// organization.
		/// </summary>
		public const string GetUserIpRule = "getuseriprule";

		/// <summary>
		/// Takes required User Id and User Ip Rule Id string query parameters.
		/// 
		/// Accepts an UserIpRule object representing an association to be added as a
		/// new row to the UserIpRule table.
		/// 
		/// The UserId and UserIpRuleId relation must be unique within the set of all
		/// existing rows and must refer to existing Users and UserIpRules.
		/// 
		/// Returns nothing.
		/// </summary>
		public const string AddUserIpRule = "adduseriprule";

		/// <summary>
		/// Takes required User Id and User Ip Rule Id	 string query parameters, and removes
		/// the specified UserIpRule. The queried UserId and UserIpRuleId pair
		/// should not be mapped into any other container in the preset collection of stored
		/// User Ip Rule - Data Domain map directories.
		/// 
		/// Returns nothing. If the specified container refers to a UserIpRule that
		/// cannot be removed, or does not exist, an exception is generated and its error message
		/// returned in the response for this request.
		/// </summary>
		public const string RemoveUserIpRule = "removeuseriprule";

		/// <summary>
		/// Associates a user identity with an IP Rule that will limit access based on Source IP
		/// </summary>
		public const string ChangeUserIpRule = "changeuseriprule";
	}
}
