/*
 * Constant string keys for connection settings and the recent-hosts list.
 */
namespace Valrotia.DataHubWebView.Literals.ApplicationSettings
{
	public static class Connection
	{
		public const string RecentHosts = "RecentHosts";

		public const string Settings = "ConnectionSettings";
	}
}
