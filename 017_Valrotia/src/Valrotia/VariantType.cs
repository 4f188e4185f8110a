namespace Valrotia
{
    /// <summary>
    /// The type of a point's value as the hub keeps it (DataPoint.CanonicalType): the COM VARIANT
    /// type codes, with .NET names for the same codes. VT_ARRAY is a modifier bit ORed onto an
    /// element type.
    /// </summary>
    public enum VariantType : short
    {
        Invalid = -1,
        VT_EMPTY = 0,
        VT_I2 = 2,
        VT_I4 = 3,
        VT_R4 = 4,
        VT_R8 = 5,
        VT_CY = 6,
        VT_DATE = 7,
        VT_BSTR = 8,
        VT_ERROR = 10,
        VT_BOOL = 11,
        VT_VARIANT = 12,
        VT_DECIMAL = 14,
        VT_I1 = 16,
        VT_U1 = 17,
        VT_U2 = 18,
        VT_U4 = 19,
        VT_I8 = 20,
        VT_U8 = 21,
        VT_INT = 22,
        VT_UINT = 23,
        VT_HRESULT = 25,
        VT_FILETIME = 64,
        VT_BLOB = 65,
        VT_CLSID = 72,
        VT_ARRAY = 0x2000,

        None = VT_EMPTY,
        Empty = VT_EMPTY,
        Int16 = VT_I2,
        Int32 = VT_I4,
        Single = VT_R4,
        Double = VT_R8,
        DateTime = VT_DATE,
        String = VT_BSTR,
        BString = VT_BSTR,
        VARIANT = VT_VARIANT,
        Boolean = VT_BOOL,
        Decimal = VT_DECIMAL,
        SByte = VT_I1,
        Byte = VT_U1,
        UInt16 = VT_U2,
        UInt32 = VT_U4,
        Int64 = VT_I8,
        UInt64 = VT_U8,
        VT_UI1 = VT_U1,
        VT_UI2 = VT_U2,
        VT_UI4 = VT_U4,
        VT_UI8 = VT_U8,
        Int = VT_INT,
        UInt = VT_UINT,
        Array = VT_ARRAY,
        ByteArray = VT_ARRAY | VT_U1
    }

    /// <summary>
    /// VARIANT type codes as plain numbers, to compare with DataPoint.CanonicalType directly.
    /// </summary>
    public static class NTags
    {
        public const short VT_BSTR = (short)VariantType.VT_BSTR;
        public const short VT_BOOL = (short)VariantType.VT_BOOL;
    }
}
