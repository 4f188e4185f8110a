// Stand-in for the byte buffers of the Cet.IO library (not served): a growable writer, a reader
// over a snapshot of it, and little-endian integer reads, as the Modbus plugin (023) calls them.
using System;
using System.Collections.Generic;

namespace Cet.IO
{
    /// <summary>
    /// A buffer whose bytes can be taken as one array.
    /// </summary>
    public interface IByteArray
    {
        byte[] Data { get; }
    }

    /// <summary>
    /// Appends bytes; the front can be dropped once it has been consumed.
    /// </summary>
    public class ByteArrayWriter : IByteArray
    {
        readonly List<byte> bytes = new List<byte>();

        public int Length
        {
            get { return bytes.Count; }
        }

        public byte[] Data
        {
            get { return bytes.ToArray(); }
        }

        public void WriteByte(byte value)
        {
            bytes.Add(value);
        }

        /// <summary>
        /// Big-endian, as Modbus puts 16-bit values on the wire.
        /// </summary>
        public void WriteUInt16BE(int value)
        {
            bytes.Add((byte)(value >> 8));
            bytes.Add((byte)value);
        }

        public void WriteBytes(byte[] source, int offset, int count)
        {
            for (int i = 0; i < count; i++)
                bytes.Add(source[offset + i]);
        }

        /// <summary>
        /// Drops the first count bytes (all of them when count is larger).
        /// </summary>
        public void RemoveStart(int count)
        {
            bytes.RemoveRange(0, Math.Min(Math.Max(count, 0), bytes.Count));
        }

        /// <summary>
        /// A reader over the bytes written so far.
        /// </summary>
        public ByteArrayReader ToReader()
        {
            return new ByteArrayReader(Data);
        }
    }

    /// <summary>
    /// Reads a byte array in order. Position is the index of the last byte read (-1 before the
    /// first read), so the bytes up to and including Position have been consumed.
    /// </summary>
    public class ByteArrayReader
    {
        readonly byte[] data;

        public ByteArrayReader(byte[] data)
        {
            this.data = data;
            Position = -1;
        }

        public int Position { get; set; }

        public int Length
        {
            get { return data.Length; }
        }

        /// <summary>
        /// The bytes not read yet.
        /// </summary>
        public int Remaining
        {
            get { return data.Length - Position - 1; }
        }

        public byte GetByte(int index)
        {
            return data[index];
        }

        public byte ReadByte()
        {
            return data[++Position];
        }

        public int ReadUInt16BE()
        {
            int high = ReadByte();
            return (high << 8) | ReadByte();
        }
    }

    public static class ByteArrayHelpers
    {
        public static short ReadInt16LE(byte[] buffer, int offset)
        {
            return (short)(buffer[offset] | (buffer[offset + 1] << 8));
        }

        public static int ReadInt32LE(byte[] buffer, int offset)
        {
            return ReadInt16LE(buffer, offset) & 0xFFFF | ReadInt16LE(buffer, offset + 2) << 16;
        }

        public static long ReadInt64LE(byte[] buffer, int offset)
        {
            return (uint)ReadInt32LE(buffer, offset) | (long)ReadInt32LE(buffer, offset + 4) << 32;
        }
    }
}
