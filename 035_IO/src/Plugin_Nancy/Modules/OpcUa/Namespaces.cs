// Namespaces that the OPC UA service imports with no member called; each holds an empty class so
// that the imports resolve. The validator it names stands in the OPC UA plugin
// (Plugin_OPCUA.ClientCertificateValidator), whose instances the service copies.
namespace IO.Swagger.Helpers.OpcUa
{
    internal static class OpcUaHelpersNamespace
    {
    }
}

namespace Plugin_OPCUA.Proxy
{
    internal static class ProxyNamespace
    {
    }
}

namespace Plugin_OPCUA.Proxy.V2
{
    internal static class ProxyV2Namespace
    {
    }
}
