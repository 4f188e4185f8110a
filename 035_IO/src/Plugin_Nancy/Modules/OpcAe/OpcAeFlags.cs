using System; 

namespace Plugin_Nancy.Modules.OpcAe {

    /// <summary>
    /// Filter bits, state bits and access bits combine freely. Readable and Writable use the same
    /// values as the OPC DA and tunnel flags.
    /// </summary>
    [Flags] internal enum OPCAeClientFlags {
        Enabled = 0x0002,
        /* client link is enabled */ 
        ReadOnly = 0x0008,
        /* only read; never write */ 
        FilterByType = 0x0010,
        /* filter events by type */ 
        FilterBySeverity = 0x0100,
        /* filter events by severity */ 
        FilterByCategory = 0x0200,
        /* filter events by category */ 
        FilterByArea = 0x0400,
        /* filter events by area */ 
        FilterBySource = 0x0800,
        /* filter events by source */ 
        UseDetails = 0x1000,
        /* read condition quality details */ 
        UseDetailDomain = 0x2000,
        /* link model and instance data */ 
        AcceptIncompleteAck = 0x4000,
        /* allow incomplete acknowledgement */ 
        KeepEventHistory = 0x8000,
        /* keep condition variable history */ 
        AcceptOutOfOrder = 0x00040000,
        /* accept out of order events */ 
        SkipInitialState = 0x00080000,
        /* skip initial event state */ 
        Readable = 0x00100000,
        /* client source is readable */ 
        Writable = 0x00200000,
        /* client source is writeable */ 
        StripAttributes = 0x00400000,
        /* strip event attributes */ 
        SourceNoArea = 0x00800000 
        /* clients use 'no area' exclusively */
    };

    [Flags] internal enum OPCAEServerFlags {
        /// <summary>
        /// AcceptIncompleteAck (0x4000) and SourceNoArea (0x800000) reuse the same bits as
        /// OPCAeClientFlags.
        /// </summary>
        AcceptIncompleteAck = 0x4000,
        /* incomplete acknowledgement is accepted */ 
        ConfigSendShutdown = 0x00010000,
        /* sends DH shutdown event instead of OPC_AE_BIT_SHUTDOWN */ 
        ConfigAutoRefresh = 0x00020000,
        /* restart and refresh client when config changes */ 
        SourceNoArea = 0x00800000
        /* clients use 'no area' exclusively */
    };

    /// <summary>
    /// Single bits, so a filter can mix types; for example, Tracking|Condition = 0x6.
    /// </summary>
    [Flags] internal enum OPCAeEventTypes {
        Simple = 0x1,
        Tracking = 0x2,
        Condition = 0x4,
    }
}
