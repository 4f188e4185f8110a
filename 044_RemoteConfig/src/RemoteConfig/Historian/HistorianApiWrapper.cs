/*
 * Exposes the historian API client as the feature API for historian configuration, constructed
 * with a null client configuration.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Historian
{
	public class HistorianApiWrapper : HistorianApi, IFeatureApi<HistorianConfiguration>
	{
		#region Constructors

		public HistorianApiWrapper() : base((Configuration)null) { }
		#endregion
	}
}
