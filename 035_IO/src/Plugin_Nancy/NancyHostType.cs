using IO.Swagger.config.Models;

namespace Plugin_Nancy
{
    /// <summary>
    /// The hosts of the configuration API as HostType values: the DataHub itself is a local host.
    /// </summary>
    public static class NancyHostType
    {
        public const HostType DataHub = HostType.Local;
    }
}
