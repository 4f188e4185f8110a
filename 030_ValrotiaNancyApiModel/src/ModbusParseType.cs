using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Modbus Parse Types
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusParseType
    {
        /// <summary>
        /// Read as text in JSON, so member names are part of the wire format.
        /// </summary>
        Integer,    // converted as integer
        Float,      // converted as floating-point
        String      // converted as either UTF8 or UTF16 string
    }
}
