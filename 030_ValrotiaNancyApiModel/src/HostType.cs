/*
 * Names host kinds; Json.NET reads and writes each one as its member name rather than a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum HostType
    {
        Local,
        SkkyHub,
        Azure
    }
}
