/*
 * Log facility codes, one bit each, with the same DHF_ values as LogFacilities.
 */
namespace Valrotia
{
    public enum LogFacility
    {
        DHF_TCP_SERVER = 0x0001,
        DHF_TCP_SLAVE = 0x0002,
        DHF_TCP_MASTER = 0x0004,
        DHF_OPC_CLIENT = 0x0008,
        DHF_OPC_SERVER = 0x0010,
        DHF_DDE_CLIENT = 0x0020,
        DHF_DDE_SERVER = 0x0040,
        DHF_GENERAL = 0x0080,
    }
}
