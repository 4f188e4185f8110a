/*
 * Defines bit-flag enums for log sources and severity levels; each base member is a separate bit,
 * so values combine with bitwise OR and are tested by masking.
 */
using System;

namespace Plugin_Nancy.Modules.General
{
    [Flags]
    internal enum LogFacilities
    {
        DHF_TCP_SERVER = 0x01,
        DHF_TCP_SLAVE = 0x02,
        DHF_TCP_MASTER = 0x04,
        DHF_OPC_CLIENT = 0x08,
        DHF_OPC_SERVER = 0x10,
        DHF_DDE_CLIENT = 0x20,
        DHF_DDE_SERVER = 0x40,
        DHF_GENERAL = 0x80,
        
        /// <summary>
        /// Equals 0x2A (0x02|0x08|0x20); DHF_GENERAL is in neither group.
        /// </summary>
        DHF_CLIENTS = (DHF_TCP_SLAVE|DHF_OPC_CLIENT|DHF_DDE_CLIENT),
        /// <summary>
        /// Equals 0x55 (0x01|0x04|0x10|0x40), sharing no bit with DHF_CLIENTS.
        /// </summary>
        DHF_SERVERS = (DHF_TCP_SERVER|DHF_TCP_MASTER|DHF_OPC_SERVER|DHF_DDE_SERVER)
    }

    [Flags]
    internal enum LogSeverities
    {
        DHTL_ERROR	 = 0x01,
        DHTL_WARNING = 0x02,
        DHTL_INFO	 = 0x04,
        DHTL_DEBUG	 = 0x08
    }
}
