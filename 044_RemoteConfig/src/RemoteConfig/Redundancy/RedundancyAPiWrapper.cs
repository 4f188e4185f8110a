/*
 * Exposes the generated redundancy API client through the feature API interface for redundancy
 * configuration.
 */
namespace RemoteConfig.Redundancy
{
	using Api = Valrotia.NancyApi.Api;

	public class RedundancyApiWrapper : Api.RedundancyApi, IFeatureApi<Valrotia.NancyApi.Model.RedundancyConfiguration>
	{
		public RedundancyApiWrapper()
		{
		}
	}
}
