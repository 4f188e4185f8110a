/*
 * Bundles a Modbus command with the communication response that later answers it.
 */
using Cet.IO;
using Cet.IO.Protocols;

namespace Plugin_Modbus
{
    public class ModbusCommandResponse 
    {
        public ModbusCommand     Command;
        public CommResponse Response;

        public ModbusCommandResponse(ModbusCommand cmd, CommResponse response) 
        { Command = cmd; Response = response; }        
    }
}
