using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// Modbus I/O Block Types
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusIoBlockType
    {
        /// <summary>
        /// JSON carries the names MB_AI etc.; renaming breaks saved block definitions.
        /// </summary>
        MB_AI, // ANALOG_INPUT
        MB_AO, // ANALOG_OUTPUT 4X
        MB_DI, // DIGITAL_INPUT
        MB_DO  // DIGITAL_OUTPUT 0X
    }
}
