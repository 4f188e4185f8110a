/*
 * Modbus bit depths as sequential codes 0 to 4, not as bit counts.
 */
namespace RemoteConfig.Modbus
{
    public enum ModbusBitDepth
    {
        BitDepth1 = 0,
        BitDepth8 = 1,
        BitDepth16 = 2,
        BitDepth32 = 3,
        BitDepth64 = 4,
    }
}
