namespace Valrotia
{
	/// <summary>
	/// Backed by uint because HIDDEN uses bit 31.
	/// </summary>
	public enum CommandAuthFlags : uint
    {
        /* Rights */
        NONE            = 0x00000000,
        READ            = 0x00000001,
        WRITE           = 0x00000002,
        CREATE          = 0x00000004,
        DELETE          = 0x00000008,
        MODEL           = 0x00000010,
        CONFIG          = 0x00000020,
        CONNECT         = 0x00000040,

        /* Use restrictions */
        USE_TCP         = 0x00000100,
        USE_DDE         = 0x00000200,
        USE_OPC         = 0x00000400,
        USE_SRR         = 0x00000800,
        FORCE           = 0x00001000,
        /// <summary>
        /// The hub runs the command off its main thread.
        /// </summary>
        ProcessInBackgroundThread = 0x00002000,
        /* A command that carries out a task: it changes the configuration */
        Task            = CONFIG,

        /// <summary>
        /// RSRV1 spans bits 16-19, overlapping LICENSED, STREAMED and SERVEROK.
        /// </summary>
        RSRV1           = 0x000F0000,
        DCREATE         = 0x01000000,
        DAUTO           = 0x02000000,
        USER            = 0x04000000,
        STOP            = 0x10000000,
        LOAD            = 0x20000000,
        /// <summary>
        /// ALL leaves bits 16-19, DOMNCMD and HIDDEN clear.
        /// </summary>
        ALL             = 0x3FF0FFFF,

        /* Security registration flags */
		LICENSED        = 0x00010000,
		STREAMED        = 0x00020000,
		SERVEROK        = 0x00040000,
        /* Who knows if a request to a server might come from another server. */
		DOMNCMD         = 0x40000000,
		HIDDEN          = 0x80000000,
        INTERNAL        = 0x08000000,
        /// <summary>
        /// META is HIDDEN | DOMNCMD | INTERNAL plus the three registration bits.
        /// </summary>
        META            = 0xC8070000,
        /// <summary>
        /// 0xF41 is READ | CONNECT plus all four USE_ restrictions.
        /// </summary>
        ANON_SECURITY   = 0xF41,
        /// <summary>
        /// The right the hub asks for its own configuration commands.
        /// </summary>
        Builtin         = CONFIG,

        /* Caller restrictions */
        AtLeastUser     = USER,        //!< Only a logged-in user may run the command
        NotUnderCluster = 0x00004000,  //!< Not forwarded to the other members of a cluster
        DenyWebView     = 0x00008000,  //!< Refused to WebView clients
    }
}
