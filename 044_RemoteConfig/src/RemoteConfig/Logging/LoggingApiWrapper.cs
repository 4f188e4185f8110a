/*
 * Joins LoggingApi with IFeatureApi for LoggingConfiguration and adds no members.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Logging
{
	public class LoggingApiWrapper : LoggingApi, IFeatureApi<LoggingConfiguration>
	{
		public LoggingApiWrapper()
			: base()
		{
		}
	}
}
