/*
 * Names encodings; the JSON holds "Unknown", "Binary" or "Xml" rather than 0, 1 or 2.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OpcUaEncodingType
    {
        Unknown, Binary, Xml
    }
}
