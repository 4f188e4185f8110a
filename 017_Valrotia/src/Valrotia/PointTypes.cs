using System;

namespace Valrotia
{
    /// <summary>
    /// Parts of a canonical type: a point whose type the hub does not fix has the standard
    /// (empty) type; the array flag tells an array from a scalar.
    /// </summary>
    public static class CanonicalType
    {
        public const short StandardCanonicalType = (short)VariantType.VT_EMPTY;
        public const short ArrayFlag = (short)VariantType.VT_ARRAY;
        public const short ScalarFlag = 0;
        public const short Array = (short)VariantType.VT_ARRAY;
    }

    /// <summary>
    /// The canonical type of a point without a value and the array flag, as an enumeration.
    /// </summary>
    public enum CnsType : short
    {
        Null = VariantType.VT_EMPTY,
        Array = VariantType.VT_ARRAY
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
