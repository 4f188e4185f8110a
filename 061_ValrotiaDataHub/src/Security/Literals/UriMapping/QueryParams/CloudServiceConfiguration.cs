/*
 * Query parameter names for cloud service configuration. They name the service domain, region,
 * type, host, instance, user, organization, short name, action and event filters.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams
{
	public static class CloudServiceConfiguration
	{
		public const string ServiceDomain = "servicedomain";

		public const string ServiceRegion = "serviceregion";

		public const string ServiceType = "servicetype";

		public const string HostName = "hostname";

		public const string InstanceName = "instancename";

		public const string User = "user";

		public const string Organization = "organization";

		public const string ShortName = "shortname";

		/// <summary>
		/// Action names the operation requested by the Control method keys of
		/// ServiceAdministration.
		/// </summary>
		public const string Action = "action";

		public const string EventCategory = "eventcategory";

		public const string EventName = "eventname";
	}
}
