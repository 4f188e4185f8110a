using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Modbus Transform Modes
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusTransformMode
    {
        /// <summary>
        /// Member names go over JSON; Direct is the zero default for unset transform modes.
        /// </summary>
        Direct, // no transforms. used with integer, signed or unsigned
        Linear, // y = mx+b. used with signed or unsigned
        Range   // linear map continuous domain to a numeric range. used with signed or unsigned
    }
}
