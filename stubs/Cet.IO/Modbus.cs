// Stand-in for the Modbus protocol of the Cet.IO library (not served): the command of one
// transaction, the client protocol that sends it over a medium, and the Modbus TCP codec that
// writes requests and reads replies as real frames (MBAP header, function codes 1-6, 15, 16, 22
// and exception replies).
using System;
using Cet.IO.Protocols.Modbus;

namespace Cet.IO.Protocols.Modbus
{
    /// <summary>
    /// The Modbus function codes the codec handles, and the bit that marks an exception reply.
    /// </summary>
    public static class ModbusFunction
    {
        public const byte ReadCoils = 1;
        public const byte ReadDiscreteInputs = 2;
        public const byte ReadHoldingRegisters = 3;
        public const byte ReadInputRegisters = 4;
        public const byte WriteSingleCoil = 5;
        public const byte WriteSingleRegister = 6;
        public const byte WriteMultipleCoils = 15;
        public const byte WriteMultipleRegisters = 16;
        public const byte MaskWriteRegister = 22;
        public const byte ExceptionFlag = 0x80;
    }
}

namespace Cet.IO.Protocols
{
    /// <summary>
    /// One Modbus transaction: the request's unit, function, address range and values, and after
    /// decoding a reply, what the device sent back. Data holds one register per element, or one
    /// bit (0 or 1) per element for coils and discrete inputs.
    /// </summary>
    public class ModbusCommand
    {
        public byte UnitID;
        public byte FunctionCode;
        public int TransId;
        public int Offset;
        public int Count;
        public ushort[] Data;
        public byte ExceptionCode;

        public ModbusCommand(byte unitId, byte functionCode, int transId)
        {
            UnitID = unitId;
            FunctionCode = functionCode;
            TransId = transId;
        }
    }

    /// <summary>
    /// The Modbus client protocol: encodes a command with its codec and hands it to the medium.
    /// </summary>
    public class ModbusClient : IProtocol
    {
        public ModbusClient(IProtocolCodec codec)
        {
            Codec = codec;
        }

        public IProtocolCodec Codec { get; private set; }

        /// <summary>
        /// Sends the command; the result is the medium's (null from a medium that answers later).
        /// </summary>
        public CommResponse ExecuteGeneric(ICommClient medium, ModbusCommand command)
        {
            ClientCommData data = new ClientCommData(this) { UserData = command };
            Codec.ClientEncode(data);
            return medium.Query(data);
        }
    }

    /// <summary>
    /// Modbus TCP framing: a 7-byte MBAP header (transaction id, protocol id 0, length of the
    /// rest, unit id) before the function code and its data, all 16-bit values big-endian.
    /// </summary>
    public class ModbusTcpCodec : IProtocolCodec
    {
        const int HeaderLength = 7;

        public void ClientEncode(ClientCommData data)
        {
            ModbusCommand command = (ModbusCommand)data.UserData;
            ByteArrayWriter pdu = new ByteArrayWriter();
            pdu.WriteByte(command.FunctionCode);
            pdu.WriteUInt16BE(command.Offset);
            switch (command.FunctionCode)
            {
                case ModbusFunction.ReadCoils:
                case ModbusFunction.ReadDiscreteInputs:
                case ModbusFunction.ReadHoldingRegisters:
                case ModbusFunction.ReadInputRegisters:
                    pdu.WriteUInt16BE(command.Count);
                    break;
                case ModbusFunction.WriteSingleCoil:
                    pdu.WriteUInt16BE(command.Data[0] != 0 ? 0xFF00 : 0x0000);
                    break;
                case ModbusFunction.WriteSingleRegister:
                    pdu.WriteUInt16BE(command.Data[0]);
                    break;
                case ModbusFunction.WriteMultipleCoils:
                    byte[] packed = new byte[(command.Count + 7) / 8];
                    for (int i = 0; i < command.Count; i++)
                        if (command.Data[i] != 0)
                            packed[i / 8] |= (byte)(1 << (i % 8));
                    pdu.WriteUInt16BE(command.Count);
                    pdu.WriteByte((byte)packed.Length);
                    pdu.WriteBytes(packed, 0, packed.Length);
                    break;
                case ModbusFunction.WriteMultipleRegisters:
                    pdu.WriteUInt16BE(command.Count);
                    pdu.WriteByte((byte)(command.Count * 2));
                    for (int i = 0; i < command.Count; i++)
                        pdu.WriteUInt16BE(command.Data[i]);
                    break;
                case ModbusFunction.MaskWriteRegister:
                    pdu.WriteUInt16BE(command.Data[0]);
                    pdu.WriteUInt16BE(command.Data[1]);
                    break;
                default:
                    throw new NotSupportedException("Modbus function code " + command.FunctionCode + " is not supported");
            }
            ByteArrayWriter frame = new ByteArrayWriter();
            frame.WriteUInt16BE(command.TransId);
            frame.WriteUInt16BE(0);
            frame.WriteUInt16BE(pdu.Length + 1);
            frame.WriteByte(command.UnitID);
            frame.WriteBytes(pdu.Data, 0, pdu.Length);
            data.OutgoingData = frame;
        }

        /// <summary>
        /// Reads one reply frame from data.IncomingData into the ModbusCommand in data.UserData.
        /// Incomplete (nothing consumed) until the whole frame is there; Error for a frame that is
        /// not Modbus TCP; Exception for an exception reply, with its code.
        /// </summary>
        public CommResponse ClientDecode(ClientCommData data)
        {
            ByteArrayReader reader = data.IncomingData;
            ModbusCommand command = (ModbusCommand)data.UserData;
            int start = reader.Position + 1;
            if (reader.Remaining < HeaderLength)
                return new CommResponse(data, CommResponse.ResponseStatus.Incomplete, null);
            int length = reader.GetByte(start + 4) << 8 | reader.GetByte(start + 5);
            if (reader.Remaining < 6 + length)
                return new CommResponse(data, CommResponse.ResponseStatus.Incomplete, null);

            command.TransId = reader.ReadUInt16BE();
            int protocol = reader.ReadUInt16BE();
            reader.ReadUInt16BE();
            command.UnitID = reader.ReadByte();
            int end = start + 6 + length - 1;
            if (protocol != 0 || length < 2)
            {
                reader.Position = end;
                return new CommResponse(data, CommResponse.ResponseStatus.Error,
                    string.Format("Not a Modbus TCP frame (protocol {0}, length {1})", protocol, length));
            }
            byte function = reader.ReadByte();
            command.FunctionCode = (byte)(function & ~ModbusFunction.ExceptionFlag);
            string error = (function & ModbusFunction.ExceptionFlag) != 0 ? DecodeException(reader, command, end) : DecodeReply(reader, command, end);
            reader.Position = end;
            if (error != null)
                return new CommResponse(data, CommResponse.ResponseStatus.Error, error);
            if ((function & ModbusFunction.ExceptionFlag) != 0)
                return new CommResponse(data, CommResponse.ResponseStatus.Exception,
                    string.Format("Modbus exception {0} to function {1}", command.ExceptionCode, command.FunctionCode));
            return new CommResponse(data, CommResponse.ResponseStatus.Success, null);
        }

        static string DecodeException(ByteArrayReader reader, ModbusCommand command, int end)
        {
            if (end - reader.Position < 1)
                return Malformed(command);
            command.ExceptionCode = reader.ReadByte();
            return null;
        }

        /// <summary>
        /// Reads the reply's data after the function code, up to end (the frame's last byte);
        /// returns what is wrong with it, or null.
        /// </summary>
        static string DecodeReply(ByteArrayReader reader, ModbusCommand command, int end)
        {
            // The bytes each reply holds after its function code, before any counted data.
            int[] fixedLength = { 0, 1, 1, 1, 1, 4, 4, 0, 0, 0, 0, 0, 0, 0, 0, 4, 4, 0, 0, 0, 0, 0, 6 };
            if (command.FunctionCode >= fixedLength.Length || fixedLength[command.FunctionCode] == 0)
                return "Unsupported Modbus function code " + command.FunctionCode;
            if (end - reader.Position < fixedLength[command.FunctionCode])
                return Malformed(command);
            switch (command.FunctionCode)
            {
                case ModbusFunction.ReadCoils:
                case ModbusFunction.ReadDiscreteInputs:
                {
                    int count = reader.ReadByte();
                    if (end - reader.Position < count)
                        return Malformed(command);
                    command.Count = count * 8;
                    command.Data = new ushort[command.Count];
                    for (int i = 0; i < count; i++)
                    {
                        byte bits = reader.ReadByte();
                        for (int b = 0; b < 8; b++)
                            command.Data[i * 8 + b] = (ushort)((bits >> b) & 1);
                    }
                    break;
                }
                case ModbusFunction.ReadHoldingRegisters:
                case ModbusFunction.ReadInputRegisters:
                {
                    int count = reader.ReadByte();
                    if (end - reader.Position < count || count % 2 != 0)
                        return Malformed(command);
                    command.Count = count / 2;
                    command.Data = new ushort[command.Count];
                    for (int i = 0; i < command.Count; i++)
                        command.Data[i] = (ushort)reader.ReadUInt16BE();
                    break;
                }
                case ModbusFunction.WriteSingleCoil:
                case ModbusFunction.WriteSingleRegister:
                {
                    command.Offset = reader.ReadUInt16BE();
                    command.Count = 1;
                    int value = reader.ReadUInt16BE();
                    if (command.FunctionCode == ModbusFunction.WriteSingleCoil)
                        value = value == 0xFF00 ? 1 : 0;
                    command.Data = new ushort[] { (ushort)value };
                    break;
                }
                case ModbusFunction.WriteMultipleCoils:
                case ModbusFunction.WriteMultipleRegisters:
                    command.Offset = reader.ReadUInt16BE();
                    command.Count = reader.ReadUInt16BE();
                    break;
                case ModbusFunction.MaskWriteRegister:
                    command.Offset = reader.ReadUInt16BE();
                    command.Count = 1;
                    command.Data = new ushort[] { (ushort)reader.ReadUInt16BE(), (ushort)reader.ReadUInt16BE() };
                    break;
            }
            return null;
        }

        static string Malformed(ModbusCommand command)
        {
            return "Malformed reply to Modbus function " + command.FunctionCode;
        }
    }
}
