/*
 * Pairs a ModbusIoBlockType with its display text and two flags, input and discrete.
 * UiModbusConfig builds the fixed list of these offered for choice.
 */
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Modbus
{
    public class IoBlockTypeDefinition
    {
        public string Description { get; set; }
        public bool IsInput { get; set; }
        public bool IsDiscrete { get; set; }
        public ModbusIoBlockType IoType { get; set; }


        public IoBlockTypeDefinition(ModbusIoBlockType ioType, string description, bool isInput, bool isDiscrete)
        {
            Description = description;
            IsInput = isInput;
            IsDiscrete = isDiscrete;
            IoType = ioType;
        }
    }
}
