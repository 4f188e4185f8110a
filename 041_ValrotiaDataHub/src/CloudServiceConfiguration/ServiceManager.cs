/*
 * Exposes a read-only service domain, fixed at "localhost" here.
 */
namespace Valrotia.DataHub.CloudServiceConfiguration
{
    public static class ServiceManager
    {
        private static string m_ServiceDomain = "localhost";

        public static string ServiceDomain => m_ServiceDomain;
    }
}
