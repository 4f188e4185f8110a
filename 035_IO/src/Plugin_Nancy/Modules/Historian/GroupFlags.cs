namespace Plugin_Nancy.Modules.Historian { 
    /// <summary>
    /// The low four bits choose the deadband kind. The name, channel and disabled bits are
    /// independent of it.
    /// </summary>
    internal enum GroupFlags   {
        None = 0,
        DEADBAND_ABSOLUTE = 0x00000001, /* use absolute value deadband */ 
        DEADBAND_RELATIVE = 0x00000002, /* use relative value deadband */ 
        DEADBAND_TIME = 0x00000004, /* use time deadband */ 
        DEADBAND_COUNT = 0x00000008, /* use count deadband */ 
        NAME_BY_DATE = 0x00000010, /* append date to file name */ 
        USE_DEFAULT = 0x00000020, /* use default channel */ 
        DISABLED = 0x00001000, 
        /// <summary>
        /// 0x1|0x2|0x4|0x8 = 0xF isolates the deadband bits from the rest.
        /// </summary>
        DEADBAND_MASK = (DEADBAND_ABSOLUTE|DEADBAND_RELATIVE|DEADBAND_TIME|DEADBAND_COUNT)
    };
}
