using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model
{
    /// <summary>
    /// The type of a Modbus point's value (035's ModbusPointType; sent by name).
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ModbusPointType
    {
        Int8 = 0,
        Int16 = 1,
        Int32 = 2,
        Int64 = 3,
        UInt8 = 4,
        UInt16 = 5,
        UInt32 = 6,
        UInt64 = 7,
        Float = 8,
        Double = 9
    }
}
