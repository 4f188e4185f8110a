/*
 * Names transport protocols, serialized as the strings "TCP", "HTTP" or "HTTPS".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaProtocolType
    {
        TCP,
        HTTP,
        HTTPS
    }
}
