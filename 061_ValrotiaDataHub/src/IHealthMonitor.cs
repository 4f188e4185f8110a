/*
 * Declares a health monitor with data domain names and named point writes.
 */
namespace Valrotia.DataHub {
    public interface IHealthMonitor {
        string ClientDataDomainName { get; }
        string ServerDataDomainNamePrefix { get; }

        void WritePoint( string name, object value );
    }
}
