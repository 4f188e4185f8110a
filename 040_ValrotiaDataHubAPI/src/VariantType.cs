//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Value language type associated with a DataHub point
  public enum VariantType
  {
    /// <summary>
    /// Codes follow the COM VARIANT type numbers, so a type code maps straight onto a member. 15
    /// and 32 to 35 have no member here.
    /// </summary>
    EMPTY = 0,
    NULL = 1,
    I2 = 2,
    I4 = 3,
    R4 = 4,
    R8 = 5,
    CY = 6,
    DATE = 7,
    BSTR = 8,
    DISPATCH = 9,
    ERROR = 10,
    BOOL = 11,
    VARIANT = 12,
    UNKNOWN = 13,
    DECIMAL = 14,
    I1 = 16,
    UI1 = 17,
    UI2 = 18,
    UI4 = 19,
    I8 = 20,
    UI8 = 21,
    INT = 22,
    UINT = 23,
    VOID = 24,
    HRESULT = 25,
    PTR = 26,
    SAFEARRAY = 27,
    CARRAY = 28,
    USERDEFINED = 29,
    LPSTR = 30,
    LPWSTR = 31,
    RECORD = 36,
    INT_PTR = 37,
    UINT_PTR = 38,
    /// <summary>
    /// ARRAY is a flag bit OR'd with an element code, e.g. ARRAY | R8 for an array of doubles.
    /// </summary>
    ARRAY = 0x2000
  }
  //////////////////////////////////////////////////////////////////////
}
