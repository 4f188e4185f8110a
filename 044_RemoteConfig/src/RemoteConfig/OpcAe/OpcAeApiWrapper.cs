/*
 * Exposes the generated OPC-AE client as a feature API, built by passing a null Configuration to
 * its base.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.OpcAe {
	public class OpcAeApiWrapper : OpcaeApi, IFeatureApi<OpcAeConfiguration>{
		public OpcAeApiWrapper() : base((Configuration)null) {
			
		}
	}
}
