namespace Plugin_Nancy.Modules.Email { 
    /// <summary>
    /// Single-bit values: ALWAYS, NEVER and AUTO choose a mode, and ACCEPT_INVALID can be added to
    /// it.
    /// </summary>
    internal enum SSL_FLAGS   {
        SSL_FLAG_ALWAYS = 0x00000001, /* do it always else fail; force restart */ 
        SSL_FLAG_NEVER = 0x00000002, /* never do it; force server support */ 
        SSL_FLAG_AUTO = 0x00000004, /* negotiate; force server support */ 
        SSL_FLAG_ACCEPT_INVALID = 0x00000008 /* ignore errors */
    };
}
