using System; 

namespace Plugin_Nancy.Modules.Bridging { 

    /// <summary>
    /// Direction, clamp, scaling and state bits sit in separate nibbles. The values match
    /// Redundancy.BridgeFlags, which adds NO_FORCE_BACKWARD.
    /// </summary>
    [Flags] internal enum BridgeFlag   {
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
        RUNNING = 0x00002000 /* communication active */
    };
}
