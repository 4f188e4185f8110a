using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Modbus Sign Types
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusSignType
    {
        /// <summary>
        /// Applies to Direct, Linear and Range transforms; names are serialized as text.
        /// </summary>
        Signed,     // signed abs
        Unsigned    // unsigned abs
    }
}
