// Stand-in for the binary encoding of the OPC UA .NET stack (not served): the encoder and decoder
// of the OPC UA binary format (little-endian numbers, length-prefixed UTF-8 strings and byte
// strings, 100 ns ticks since 1601 for dates) that the plugin's structure expanders (057) use,
// and the message context and encodeable types around them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Opc.Ua
{
    /// <summary>
    /// A structure that knows its data type and encoding ids.
    /// </summary>
    public interface IEncodeable
    {
        ExpandedNodeId TypeId { get; }
        ExpandedNodeId BinaryEncodingId { get; }
        ExpandedNodeId XmlEncodingId { get; }
    }

    /// <summary>
    /// The encodeable types known by their encoding ids.
    /// </summary>
    public class EncodeableFactory
    {
        readonly Dictionary<ExpandedNodeId, Type> m_types = new Dictionary<ExpandedNodeId, Type>();

        public static EncodeableFactory GlobalFactory { get; } = new EncodeableFactory();

        public void AddEncodeableType(ExpandedNodeId encodingId, Type systemType)
        {
            lock (m_types) m_types[encodingId] = systemType;
        }

        public Type GetSystemType(ExpandedNodeId typeId)
        {
            Type type;
            lock (m_types) return m_types.TryGetValue(typeId, out type) ? type : null;
        }
    }

    /// <summary>
    /// The tables an encoder or decoder resolves namespace and server indexes with.
    /// </summary>
    public class ServiceMessageContext
    {
        public static ServiceMessageContext GlobalContext { get; } = new ServiceMessageContext();

        public NamespaceTable NamespaceUris { get; set; } = new NamespaceTable();
        public StringTable ServerUris { get; set; } = new StringTable();
        public EncodeableFactory Factory { get; set; } = EncodeableFactory.GlobalFactory;
    }

    public static class EncodeableObject
    {
        /// <summary>
        /// Only the default encoding is offered, so a named data encoding of a structure is refused.
        /// </summary>
        public static ServiceResult ApplyDataEncoding(ServiceMessageContext context, QualifiedName dataEncoding, ref object value)
        {
            if (QualifiedName.IsNull(dataEncoding)) return ServiceResult.Good;
            if (value is ExtensionObject || value is IEncodeable) return new ServiceResult(StatusCodes.BadDataEncodingUnsupported);
            return new ServiceResult(StatusCodes.BadDataEncodingInvalid);
        }
    }

    public interface IEncoder
    {
        ServiceMessageContext Context { get; }
        void WriteBoolean(string fieldName, bool value);
        void WriteSByte(string fieldName, sbyte value);
        void WriteByte(string fieldName, byte value);
        void WriteInt16(string fieldName, short value);
        void WriteUInt16(string fieldName, ushort value);
        void WriteInt32(string fieldName, int value);
        void WriteUInt32(string fieldName, uint value);
        void WriteInt64(string fieldName, long value);
        void WriteUInt64(string fieldName, ulong value);
        void WriteFloat(string fieldName, float value);
        void WriteDouble(string fieldName, double value);
        void WriteString(string fieldName, string value);
        void WriteDateTime(string fieldName, DateTime value);
        void WriteGuid(string fieldName, Guid value);
        void WriteByteString(string fieldName, byte[] value);
    }

    public interface IDecoder
    {
        ServiceMessageContext Context { get; }
        bool ReadBoolean(string fieldName);
        sbyte ReadSByte(string fieldName);
        byte ReadByte(string fieldName);
        short ReadInt16(string fieldName);
        ushort ReadUInt16(string fieldName);
        int ReadInt32(string fieldName);
        uint ReadUInt32(string fieldName);
        long ReadInt64(string fieldName);
        ulong ReadUInt64(string fieldName);
        float ReadFloat(string fieldName);
        double ReadDouble(string fieldName);
        string ReadString(string fieldName);
        DateTime ReadDateTime(string fieldName);
        Guid ReadGuid(string fieldName);
        byte[] ReadByteString(string fieldName);
    }

    /// <summary>
    /// Writes values in the OPC UA binary encoding.
    /// </summary>
    public class BinaryEncoder : IEncoder, IDisposable
    {
        readonly MemoryStream m_stream = new MemoryStream();
        readonly BinaryWriter m_writer;

        public BinaryEncoder(ServiceMessageContext context)
        {
            Context = context;
            m_writer = new BinaryWriter(m_stream, new UTF8Encoding(false));
        }

        public ServiceMessageContext Context { get; private set; }

        public void WriteBoolean(string fieldName, bool value) => m_writer.Write(value);
        public void WriteSByte(string fieldName, sbyte value) => m_writer.Write(value);
        public void WriteByte(string fieldName, byte value) => m_writer.Write(value);
        public void WriteInt16(string fieldName, short value) => m_writer.Write(value);
        public void WriteUInt16(string fieldName, ushort value) => m_writer.Write(value);
        public void WriteInt32(string fieldName, int value) => m_writer.Write(value);
        public void WriteUInt32(string fieldName, uint value) => m_writer.Write(value);
        public void WriteInt64(string fieldName, long value) => m_writer.Write(value);
        public void WriteUInt64(string fieldName, ulong value) => m_writer.Write(value);
        public void WriteFloat(string fieldName, float value) => m_writer.Write(value);
        public void WriteDouble(string fieldName, double value) => m_writer.Write(value);
        public void WriteGuid(string fieldName, Guid value) => m_writer.Write(value.ToByteArray());

        public void WriteString(string fieldName, string value) => WriteByteString(fieldName, value == null ? null : Encoding.UTF8.GetBytes(value));

        public void WriteByteString(string fieldName, byte[] value)
        {
            if (value == null) { m_writer.Write(-1); return; }
            m_writer.Write(value.Length);
            m_writer.Write(value);
        }

        /// <summary>
        /// Dates go as 100 ns ticks since 1601-01-01 UTC; DateTime.MinValue as 0.
        /// </summary>
        public void WriteDateTime(string fieldName, DateTime value)
        {
            if (value <= BinaryDecoder.TimeBase) { m_writer.Write(0L); return; }
            m_writer.Write(value.ToUniversalTime().Ticks - BinaryDecoder.TimeBase.Ticks);
        }

        public byte[] CloseAndReturnBuffer()
        {
            m_writer.Flush();
            byte[] buffer = m_stream.ToArray();
            Dispose();
            return buffer;
        }

        public void Dispose() => m_writer.Dispose();
    }

    /// <summary>
    /// Reads values in the OPC UA binary encoding.
    /// </summary>
    public class BinaryDecoder : IDecoder, IDisposable
    {
        internal static readonly DateTime TimeBase = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        readonly BinaryReader m_reader;

        public BinaryDecoder(byte[] buffer, ServiceMessageContext context)
        {
            Context = context;
            m_reader = new BinaryReader(new MemoryStream(buffer ?? new byte[0]), new UTF8Encoding(false));
        }

        public ServiceMessageContext Context { get; private set; }

        T Read<T>(Func<T> read)
        {
            try { return read(); }
            catch (EndOfStreamException e) { throw new ServiceResultException(StatusCodes.BadDecodingError, "The buffer ended before the value.", e); }
        }

        public bool ReadBoolean(string fieldName) => Read(m_reader.ReadBoolean);
        public sbyte ReadSByte(string fieldName) => Read(m_reader.ReadSByte);
        public byte ReadByte(string fieldName) => Read(m_reader.ReadByte);
        public short ReadInt16(string fieldName) => Read(m_reader.ReadInt16);
        public ushort ReadUInt16(string fieldName) => Read(m_reader.ReadUInt16);
        public int ReadInt32(string fieldName) => Read(m_reader.ReadInt32);
        public uint ReadUInt32(string fieldName) => Read(m_reader.ReadUInt32);
        public long ReadInt64(string fieldName) => Read(m_reader.ReadInt64);
        public ulong ReadUInt64(string fieldName) => Read(m_reader.ReadUInt64);
        public float ReadFloat(string fieldName) => Read(m_reader.ReadSingle);
        public double ReadDouble(string fieldName) => Read(m_reader.ReadDouble);
        public Guid ReadGuid(string fieldName) => new Guid(Read(() => m_reader.ReadBytes(16)));

        public string ReadString(string fieldName)
        {
            byte[] bytes = ReadByteString(fieldName);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadByteString(string fieldName)
        {
            int length = ReadInt32(fieldName);
            if (length < 0) return null;
            byte[] bytes = Read(() => m_reader.ReadBytes(length));
            if (bytes.Length != length) throw new ServiceResultException(StatusCodes.BadDecodingError, "The buffer ended inside a string.");
            return bytes;
        }

        public DateTime ReadDateTime(string fieldName)
        {
            long ticks = ReadInt64(fieldName);
            if (ticks <= 0) return DateTime.MinValue;
            return new DateTime(TimeBase.Ticks + ticks, DateTimeKind.Utc);
        }

        public void Dispose() => m_reader.Dispose();
    }
}
