/*
 * Bit flags for filtering logs and traces: facilities say which connection side a message
 * concerns, and severities give its level. LogFacilities and TraceFacility use the same bit
 * values, as do LogSeverities and TraceSeverity, so a mask of one kind carries over to the other
 * by a cast.
 */
using System;

namespace RemoteConfig.Extras
{
    [Flags]
    public enum LogFacilities
    {
        None = 0,
        DHF_TCP_SERVER = 0x00000001,
        DHF_TCP_SLAVE = 0x00000002,
        DHF_TCP_MASTER = 0x00000004,
        DHF_OPC_CLIENT = 0x00000008,
        DHF_OPC_SERVER = 0x00000010,
        DHF_DDE_CLIENT = 0x00000020,
        DHF_DDE_SERVER = 0x00000040,
        DHF_GENERAL = 0x00000080,
        /// <summary>
        /// DHF_CLIENTS is 0x2|0x8|0x20 = 0x2A; DHF_SERVERS below is 0x1|0x4|0x10|0x40 = 0x55.
        /// </summary>
        DHF_CLIENTS = DHF_TCP_SLAVE | DHF_OPC_CLIENT | DHF_DDE_CLIENT,
        DHF_SERVERS = DHF_TCP_SERVER | DHF_TCP_MASTER | DHF_OPC_SERVER | DHF_DDE_SERVER
    }

    [Flags]
    public enum LogSeverities
    {
        None = 0,
        DHTL_ERROR = 0x00000001,
        DHTL_WARNING = 0x00000002,
        DHTL_INFO = 0x00000004,
        DHTL_DEBUG = 0x00000008,
    }

    [Flags]
    public enum TraceFacility
    {
        TCP_SERVER = 0x00000001,
        TCP_SLAVE = 0x00000002,
        TCP_MASTER = 0x00000004,
        OPC_CLIENT = 0x00000008,
        OPC_SERVER = 0x00000010,
        DDE_CLIENT = 0x00000020,
        DDE_SERVER = 0x00000040,
        GENERAL = 0x00000080,
        CLIENTS = TCP_SLAVE | OPC_CLIENT | DDE_CLIENT,
        SERVERS = TCP_SERVER | TCP_MASTER | OPC_SERVER | DDE_SERVER,
        /// <summary>
        /// ALL is 0x2A | 0x55 | 0x80 = 0xFF, every facility bit.
        /// </summary>
        ALL = CLIENTS | SERVERS | GENERAL
    }

    /// <summary>
    /// The source of an event log message that is not one of the hub's trace facilities: APIEvent
    /// for the program's own messages about its data connection.
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// 0x100 lies above the highest facility bit, 0x80, so it cannot overlap a facility value.
        /// </summary>
        APIEvent = 0x00000100,
    }

    [Flags]
    public enum TraceSeverity
    {
        ERROR = 0x00000001,
        WARN = 0x00000002,
        INFO = 0x00000004,
        DEBUG = 0x00000008,
        /// <summary>
        /// ALL is 0x0f, the four severity bits together.
        /// </summary>
        ALL = 0x0000000f,
    }
}
