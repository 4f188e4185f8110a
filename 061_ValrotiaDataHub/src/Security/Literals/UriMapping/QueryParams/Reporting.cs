/*
 * Names the query parameter that selects a report.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Reporting {
		public const string Report = "report";
	}
}
