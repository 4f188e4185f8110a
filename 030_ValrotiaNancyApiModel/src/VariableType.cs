/*
 * Names variable kinds, serialized by name, so the JSON holds "Double" and not its value 2.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum VariableType
    {
        Point,
        Integer,
        Double,
        String
    }
}
