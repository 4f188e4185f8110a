using System; 

namespace Plugin_Nancy.Modules.Redundancy {

    /// <summary>
    /// The same bits as Bridging.BridgeFlag, plus NO_FORCE_BACKWARD at 0x4000.
    /// </summary>
    [Flags] internal enum BridgeFlags   {
        NONE = 0,
        FORWARD = 0x00000001, /* item forward active */ 
        INVERSE = 0x00000002, /* item inverse active */ 
        FORCE_FORWARD = 0x00000004, /* force forward direction on first update */ 
        CLAMP_MIN = 0x00000010, /* clamp before spline */ 
        CLAMP_MAX = 0x00000020, /* clamp before spline */ 
        DIRECT = 0x00000100, /* direct scaling */ 
        LINEAR = 0x00000200, /* linear scaling */ 
        RANGE = 0x00000400, /* range scaling */ 
        DISABLED = 0x00001000, /* communication disabled */ 
        RUNNING = 0x00002000, /* communication active */ 
        NO_FORCE_BACKWARD = 0x00004000
    };

    /// <summary>
    /// The low bits choose the switch test and preference, the middle bits control copying and
    /// statistics, and the high bits invert the test or set modes.
    /// </summary>
    [Flags] internal enum DomainSwitchFlag   {
        NONE = 0,
        NEVER = 0x00000001, /* 'never' == others false */ 
        ANY_QUALITY = 0x00000002, /* test: any quality */ 
        QUALITY = 0x00000004, /* test: quality status */ 
        ANY_VALUE = 0x00000008, /* test: any value */ 
        VALUE = 0x00000010, /* test: value match */ 
        PREFER_1 = 0x00000020, /* required status = domain 1 */ 
        PREFER_2 = 0x00000040, /* required status = domain 2 */ 
        ALWAYS_COPY_MODEL = 0x00000080, /* copy domain 2 values when disconnected */ 
        NO_COPY = 0x00000100, /* no copy operation in primary mode */ 
        NEVER_COPY_MODEL = 0x00000200, /* never copy values */ 
        USE_PATTERN = 0x00000400, /* match names as a pattern */ 
        ON_TIME = 0x00000800, 
        SHOW_DOMAIN_STATS = 0x00010000, 
        ACCEPT_UNINITIALIZED = 0x00020000, /* accept uninitialized values */ 
        VALID_UNINITIALIZED = 0x00040000, 
        /// <summary>
        /// Adding INVERT_LOGIC negates a test bit. For example, NOT_QUALITY = 0x4|0x1000000 =
        /// 0x1000004.
        /// </summary>
        INVERT_LOGIC = 0x01000000, /* all false test counts */ 
        ANY_NOT_QUALITY = (ANY_QUALITY|INVERT_LOGIC), 
        NOT_QUALITY = (QUALITY|INVERT_LOGIC), 
        ANY_NOT_VALUE = (ANY_VALUE|INVERT_LOGIC), 
        NOT_VALUE = (VALUE|INVERT_LOGIC), 
        READ_ONLY = 0x10000000, /* Variables are read-only in secondary mode */ 
        FILL_ON_PAUSE = 0x20000000
    };
}
