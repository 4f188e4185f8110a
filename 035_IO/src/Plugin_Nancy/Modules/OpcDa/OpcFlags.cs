using System; 

namespace Plugin_Nancy.Modules.OpcDa { 

    /// <summary>
    /// The values are single bits even without [Flags]. OPC2 and OPC3 are separate bits, as are
    /// FORCE_DA3 and NEVER_DA3.
    /// </summary>
    public enum OpcClientFlags   {
        AUTO_PROPERTIES = 0x00000001, /* item properties are automatically added */ 
        ACTIVE = 0x00000002, /* OPC hooks are active for this link */ 
        AUTO_ITEMS = 0x00000004, /* added items are read and given model points */ 
        READ_ONLY = 0x00000008, /* read only mode; no writes */ 
        MANUAL_ITEMS = 0x00000010, /* create points as needed from item path */ 
        OVERRIDE_TIME = 0x00000020, /* override point timestamp */ 
        LOAD_EU = 0x00000040, 
        OPC2 = 0x00000100, /* to indicate OPC Version 2.0 */ 
        OPC3 = 0x00000200, /* to indicate OPC Version 3.0 */ 
        FORCE_DA3 = 0x00001000, /* to indicate force DA3 even for old servers */ 
        NEVER_DA3 = 0x00002000, /* to indicate command line forced DA1/2 mode */ 
        NEVER_BROWSE_TO = 0x00004000,
        NO_IN_PROCESS_SERVER = 0x00008000, /* prohibit local servers moving into proc */ 
        READABLE = 0x00100000, /* link source is readable */ 
        WRITABLE = 0x00200000, /* link source is writeable */ 
        ZERO_BAD_DATA = 0x00400000, /* write zero when source is bad */ 
        SEND_ONLY_GOOD = 0x00800000, /* ignore point updates with bad status */
        // The names the OPC DA service writes these bits under.
        OPCFLAG_HEARTBEAT = ACTIVE, OPCFLAG_FORCET_DA3 = FORCE_DA3, OPCFLAG_NEVERT_DA3 = NEVER_DA3, OPCFLAG_LOADALLPOINTS = AUTO_ITEMS,
        OPCFLAG_MANUAL_SELECTION = MANUAL_ITEMS, OPCFLAG_NEVERBROWSETO = NEVER_BROWSE_TO, OPCFLAG_NOINPROC = NO_IN_PROCESS_SERVER,
        OPCFLAG_READONLY = READ_ONLY, OPCFLAG_SEND_ONLY_GOOD_DATA = SEND_ONLY_GOOD, OPCFLAG_REQUEST_DATA_TIMESTAMP = OVERRIDE_TIME,
        OPCFLAG_USE_PROPERTIES = AUTO_PROPERTIES, OPCFLAG_ZERO_FAILED_QUALITY = ZERO_BAD_DATA, OPCFLAG_LOAD_METADATA = LOAD_EU
    };

    /// <summary>
    /// These are whole codes, not bits: READ_ASYNC_CACHE_2 (3) equals
    /// READ_ADVISE|READ_SYNC_CACHE_2. Compare values with ==, never with a bit test.
    /// </summary>
    public enum OpcReadMethods {
        READ_ADVISE = 0x00000001, /* standard OPC advise mechanism */ 
        READ_SYNC_CACHE_2 = 0x00000002, /* synchronous cache read (v2.0 i/f) */ 
        READ_ASYNC_CACHE_2 = 0x00000003, /* asynchronous cache read (v2.0 i/f) */ 
        READ_SYNC_DEVICE_2 = 0x00000007 /* synchronous device read (v2.0 i/f) */ 
    };

    /// <summary>
    /// These are codes 1 to 4, and WRITE_SYNC_VQT (3) overlaps 1|2 bitwise. Compare whole values.
    /// </summary>
    public enum OpcWriteMethods {
        WRITE_SYNC_2 = 0x00000001, /* synchronous write (v2.0 i/f) */ 
        WRITE_ASYNC_2 = 0x00000002, /* asynchronous write (v2.0 i/f) */ 
        WRITE_SYNC_VQT = 0x00000003, /* write VQT synchronous */ 
        WRITE_ASYNC_VQT = 0x00000004 /* write VQT asynchronous */
    };
}
