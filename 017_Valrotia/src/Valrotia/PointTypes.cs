using System;

namespace Valrotia
{
    /// <summary>
    /// The VARIANT type codes that a point's CanonicalType holds: the low bits give the element
    /// type and VT_ARRAY marks an array of it.
    /// </summary>
    public enum DataPointValueType : short
    {
        VT_EMPTY = 0,
        VT_I2 = 2,
        VT_I4 = 3,
        VT_R4 = 4,
        VT_R8 = 5,
        VT_CY = 6,
        VT_DATE = 7,
        VT_BSTR = 8,
        VT_BOOL = 11,
        VT_VARIANT = 12,
        VT_DECIMAL = 14,
        VT_I1 = 16,
        VT_UI1 = 17,
        VT_UI2 = 18,
        VT_UI4 = 19,
        VT_I8 = 20,
        VT_UI8 = 21,
        VT_INT = 22,
        VT_UINT = 23,
        VT_ARRAY = 0x2000
    }

    /// <summary>
    /// Parts of a canonical type: a point whose type the hub does not fix has the standard
    /// (empty) type; the array flag tells an array from a scalar.
    /// </summary>
    public static class CanonicalType
    {
        public const short StandardCanonicalType = (short)DataPointValueType.VT_EMPTY;
        public const short ArrayFlag = (short)DataPointValueType.VT_ARRAY;
        public const short ScalarFlag = 0;
        public const short Array = (short)DataPointValueType.VT_ARRAY;
    }

    /// <summary>
    /// The canonical type of a point without a value and the array flag, as an enumeration.
    /// </summary>
    public enum CnsType : short
    {
        Null = DataPointValueType.VT_EMPTY,
        Array = DataPointValueType.VT_ARRAY
    }

    /// <summary>
    /// The bits of a point's AccessRights: whether a client protocol may read or write it; none
    /// set means not restricted.
    /// </summary>
    public static class AccessRights
    {
        public const short None = 0;
        public const short ProtocolRead = 1;
        public const short ProtocolWrite = 2;
    }

    /// <summary>
    /// The AccessRights bits, as an enumeration.
    /// </summary>
    public enum ePointAccess
    {
        PointAccess_Read = AccessRights.ProtocolRead,
        PointAccess_Write = AccessRights.ProtocolWrite
    }

    /// <summary>
    /// The AccessRights bit of a writable attribute.
    /// </summary>
    public static class TagAttributeAccess
    {
        public const short Write = AccessRights.ProtocolWrite;
    }
}
