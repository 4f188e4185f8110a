/*
 * Pairs a ModbusPointType with the label shown for it. UiModbusConfig builds the list of these.
 */
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Modbus
{
    public class IoTypeDefinition
    {
        public string Description { get; set; }
        public ModbusPointType Type { get; set; }

        public IoTypeDefinition(ModbusPointType type, string description)
        {
            Type = type;
            Description = description;
        }
    }
}
