/*
 * Lets a boxed integer of one width be reread as another width by writing it into one field of an
 * overlapping struct and reading a different field. Create stores the value through the field that
 * matches its runtime type, and each To* helper then reads its own field from that same storage.
 */
using System;
using System.Runtime.InteropServices;

namespace Plugin_Modbus
{
    /// <summary>
    /// Explicit layout puts every field at offset 0, so all eight share one 8-byte block sized by
    /// the widest field.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct ConvertUnion
    {
        [FieldOffset(0)]
        public sbyte Sbyte;

        [FieldOffset(0)]
        public byte Byte;

        [FieldOffset(0)]
        public int Int;

        [FieldOffset(0)]
        public uint Uint;

        [FieldOffset(0)]
        public short Short;

        [FieldOffset(0)]
        public ushort Ushort;

        [FieldOffset(0)]
        public Int64 Long;

        [FieldOffset(0)]
        public UInt64 Ulong;

        public static ConvertUnion Create(object value)
        {
            // A null value throws NullReferenceException here.
            Type type = value.GetType();
            // The struct starts all zero, so bytes beyond the width written stay zero; a runtime
            // type outside the eight listed (float, decimal, string) leaves every field 0.
            ConvertUnion retVal = new ConvertUnion();
            if (type == typeof(UInt64))
                retVal.Ulong = (UInt64)value;
            else
                if (type == typeof(Int64))
                    retVal.Long = (Int64)value;
                else
                    if (type == typeof(UInt32))
                        retVal.Uint = (UInt32)value;
                    else
                        if (type == typeof(Int32))
                            retVal.Int = (Int32)value;
                        else
                            if (type == typeof(UInt16))
                                retVal.Ushort = (UInt16)value;
                            else
                                if (type == typeof(Int16))
                                    retVal.Short = (Int16)value;
                                else
                                    if (type == typeof(Byte))
                                        retVal.Byte = (Byte)value;
                                    else
                                        if (type == typeof(SByte))
                                            retVal.Sbyte = (SByte)value;
            return retVal;
        }
        /// <summary>
        /// These reinterpret bits and do no range conversion: ToInt16((ushort)65535) returns -1,
        /// and on a little-endian machine ToInt32((short)-1) returns 65535 because the upper two
        /// bytes remain zero.
        /// </summary>
        public static SByte ToInt8(object value) { return ConvertUnion.Create(value).Sbyte; }
        public static Int16 ToInt16(object value) { return ConvertUnion.Create(value).Short; }
        public static Int32 ToInt32(object value) { return ConvertUnion.Create(value).Int; }
        public static Int64 ToInt64(object value) { return ConvertUnion.Create(value).Long; }
        public static Byte ToUInt8(object value) { return ConvertUnion.Create(value).Byte; }
        public static UInt16 ToUInt16(object value) { return ConvertUnion.Create(value).Ushort; }
        public static UInt32 ToUInt32(object value) { return ConvertUnion.Create(value).Uint; }
        public static UInt64 ToUInt64(object value) { return ConvertUnion.Create(value).Ulong; }
    }
}
