/*
 * Names server states, carried in JSON as text such as "Running" rather than as numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InfluxServerStatus
    {
        None, Stopped, Starting, Running
    }
}
