using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Modbus String Types
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusStringType
    {
        /// <summary>
        /// None is the zero default, so a string type never set serializes as "None"; renaming
        /// changes stored JSON.
        /// </summary>
        None,   // no string conversion
        ASCII,  // convert register data values to ASCII codepoints
        UTF8,   // convert register data values to UTF8 codepoints
        UTF16   // convert register data values to UTF16 codepoints
    }
}
