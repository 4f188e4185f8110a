using System; 

namespace Plugin_Nancy.Modules.Logging { 

    /// <summary>
    /// 0x1 and 0x10 are not defined here. Bits from 0x1000 upward are tray and debug options.
    /// </summary>
    [Flags] internal enum OdbcFlags   {
        STORE_AND_FORWARD = 0x00000002, /* save stream to secondary; forward to primary */
        NO_STORE_TO_SECONDARY = 0x00000004, /* discard data instead of storing */ 
        STORE_ALWAYS = 0x00000008, /* store data even if connected */ 
        ALLOW_CACHE_RESTART = 0x00000020, /* allow connect to restart cache */ 
        NO_FLUSH_ON_WRITE = 0x00000040, /* file close required to flush */ 
        SHOW_TRAY_MENU = 0x00001000, /* show tray menu item */ 
        ODBC_THREAD_DEBUG = 0x00002000
    };
}
