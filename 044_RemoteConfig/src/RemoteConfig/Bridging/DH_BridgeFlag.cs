/*
 * Internal bits for bridge direction, clamping and transform kind, grouped by nibble: direction
 * 0x00F, clamps 0x0F0, transforms 0xF00, and Disabled at 0x1000.
 */
namespace RemoteConfig.Bridging
{
    internal enum DH_BridgeFlag
    {
        Forward         = 0x0001,
        Inverse         = 0x0002,
        ForceConsistency= 0x0004,
        ClampMin        = 0x0010,
        ClampMax        = 0x0020,
        DirectCopy      = 0x0100,
        LinearTransform = 0x0200,
        LinearRangeMap  = 0x0400,
        Disabled        = 0x1000,
    };
}
