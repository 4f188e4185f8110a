/*
 * Exposes a single untyped Data object shared for usage metrics.
 */
namespace Valrotia.DataHub {
    public interface IUsageMetricsSharedData {
        object Data { get; }
    }
}
