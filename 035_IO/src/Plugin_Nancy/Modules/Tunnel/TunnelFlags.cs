using System; 

namespace Plugin_Nancy.Modules.Tunnel {

    /// <summary>
    /// Transport options sit below 0x40 and state bits start at 0x8000. The sync and authority
    /// options start at 0x01000000.
    /// </summary>
    [Flags] public enum TcpConnectionFlags {
        NONE = 0,
        USE_SSL = 0x00000001, /* use secure sockets layer (SSL) */ 
        USE_WEBSOCKET = 0x00000002, /* use DHTP websockets */ 
        VALIDATE_SSL = 0x00000004, /* validate server SSL certificate */ 
        VALIDATE_HOST = 0x00000008, /* validate host vs SSL name */ 
        USE_PROXY = 0x00000010, /* use HTTP proxy server */ 
        USE_HTTP_CONNECT = 0x00000020, /* use HTTP proxy CONNECT semantics */ 
        DISABLED = 0x00008000, /* disabled through configuration */ 
        USE_BINARY = 0x00010000, /* communicate as binary not ASCII */ 
        EMBEDDED = 0x00020000, /* used when embedded in another TCP */ 
        READABLE = 0x00100000, /* TCP communicates with points */ 
        WRITABLE = 0x00200000, /* connection can be written */ 
        SYNC_SEND = 0x01000000, 
        SYNC_RECV = 0x02000000, 
        SYNC_TIME = 0x04000000, 
        AUTHORITATIVE = 0x10000000, 
        NONAUTHORITATIVE = 0x20000000, 
        OVERRIDE_TIME = 0x40000000,
        // The names the tunnel service reads and writes these bits under.
        USE_WEB_SOCKET = USE_WEBSOCKET, PROXY = USE_PROXY, PROXY_HTTP = USE_HTTP_CONNECT,
        BINARY_ENCODING = USE_BINARY, EMBEDDED_ENCODING = EMBEDDED, OVERRIDE_TIMESTAMP = OVERRIDE_TIME,
        IS_READ_ONLY = READABLE, IS_WRITE_ONLY = WRITABLE, IS_READ_WRITE = READABLE | WRITABLE, MASK_PUBTYPE = READABLE | WRITABLE,
        SYNC_SENDS = SYNC_SEND, SYNC_RECEIVES = SYNC_RECV,
        IS_AUTHORITATIVE = AUTHORITATIVE, IS_NON_AUTHORITATIVE = NONAUTHORITATIVE, MASK_AUTHORITY = AUTHORITATIVE | NONAUTHORITATIVE
    };

    /// <summary>
    /// Per-type bits add to the generic SEND_STALE bit.
    /// </summary>
    [Flags] public enum TcpStaleFlags {
        SEND_STALE = 0x00000001, /* generic send non-good points */ 
        SEND_STALE_BOOLEAN = 0x00000002, /* send non-good boolean points */ 
        SEND_STALE_INTEGER = 0x00000004, /* send non-good integer points */ 
        SEND_STALE_FLOAT = 0x00000008, /* send non-good float points */ 
        SEND_STALE_STRING = 0x00000010, /* send non-good string points */ 
        /// <summary>
        /// 0x2|0x4|0x8|0x10 = 0x1E. This leaves out the generic SEND_STALE bit (0x1).
        /// </summary>
        SEND_STALE_ALL = (SEND_STALE_BOOLEAN | SEND_STALE_INTEGER | SEND_STALE_FLOAT | SEND_STALE_STRING)
    };
}
