using System; 

namespace Plugin_Nancy.Modules.Application { 

    /// <summary>
    /// Single-bit facilities, so a mask can select several at once. DHF_GENERAL belongs to neither
    /// group below.
    /// </summary>
    [Flags] internal enum LogFacilities   {
        DHF_TCP_SERVER = 0x00000001, /* TCP server activity */ 
        DHF_TCP_SLAVE = 0x00000002, /* TCP slave activity */ 
        DHF_TCP_MASTER = 0x00000004, /* TCP master activity */ 
        DHF_OPC_CLIENT = 0x00000008, /* OPC client activity */ 
        DHF_OPC_SERVER = 0x00000010, /* OPC server activity */ 
        DHF_DDE_CLIENT = 0x00000020, /* DDE client activity */ 
        DHF_DDE_SERVER = 0x00000040, /* DDE server activity */ 
        DHF_GENERAL = 0x00000080, /* General activity */ 
        /// <summary>
        /// TCP slave counts as a client: 0x2|0x8|0x20 = 0x2A.
        /// </summary>
        DHF_CLIENTS = (DHF_TCP_SLAVE|DHF_OPC_CLIENT|DHF_DDE_CLIENT), 
        /// <summary>
        /// TCP master counts as a server: 0x1|0x4|0x10|0x40 = 0x55.
        /// </summary>
        DHF_SERVERS = (DHF_TCP_SERVER|DHF_TCP_MASTER|DHF_OPC_SERVER|DHF_DDE_SERVER),
        // The names the event log settings use for the groups.
        FACILITY_CLIENT = DHF_CLIENTS, FACILITY_SERVER = DHF_SERVERS, FACILITY_GENERAL = DHF_GENERAL
    };

    /// <summary>
    /// Each severity is its own bit, so several levels can be enabled in one mask.
    /// </summary>
    [Flags] internal enum LogSeverities   {
        DHTL_ERROR = 0x00000001,
        DHTL_WARNING = 0x00000002,
        DHTL_INFO = 0x00000004,
        DHTL_DEBUG = 0x00000008,
        // The names the event log settings use.
        ERROR = DHTL_ERROR, WARN = DHTL_WARNING, INFO = DHTL_INFO, DEBUG = DHTL_DEBUG
    };
}
