/*
 * Adapts the generated LicensingApi client to IFeatureApi<LicensingConfiguration>, adding only a
 * parameterless constructor.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using System.Runtime.CompilerServices;

namespace RemoteConfig.Licensing
{
    /// <summary>
    /// API wrapper for Licensing feature
    /// </summary>
    public class LicensingApiWrapper : LicensingApi, IFeatureApi<LicensingConfiguration>
    {
        /// <summary>
        /// The cast fixes which base constructor overload receives the null.
        /// </summary>
        public LicensingApiWrapper() : base((Configuration)null) { }
    }
}
