/*
 * Log levels as single bits; Error, Warning, Info and Debug are aliases equal to the DHTL_ values.
 */
namespace Valrotia
{
    public enum LogLevel
    {
        DHTL_ERROR = 0x0001,
        DHTL_WARNING = 0x0002,
        DHTL_INFO = 0x0004,
        DHTL_DEBUG = 0x0008,
        Error = DHTL_ERROR,
        Warning = DHTL_WARNING,
        Info = DHTL_INFO,
        Debug = DHTL_DEBUG,
    }
}
