/*
 * Names certificate store kinds, serialized by their names, so renaming a member changes the JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaCertificateStoreType
    {
        Rejected,
        Temporary,
        PrivateUa,
        GlobalUa
    }
}
