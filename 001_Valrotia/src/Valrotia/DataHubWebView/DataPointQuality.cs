/*
 * Quality codes for a data point, each a fixed hexadecimal value; the values are not consecutive,
 * so other integers cast to this enum have no name.
 */
namespace Valrotia.DataHubWebView
{
    public enum DataPointQuality
    {
        Bad = 0x00,
        ConfigError = 0x04,
        NotConnected = 0x08,
        DeviceFailure = 0x0C,
        SensorFailure = 0x10,
        LastKnown = 0x14,
        CommFailure = 0x18,
        OutOfService = 0x1C,
        Initializing = 0x20,
        Uncertain = 0x40,
        LastUsable = 0x44,
        SensorCalibration = 0x50,
        EguExceeded = 0x54,
        SubNormal = 0x58,
        Good = 0xC0,
        LocalOverride = 0xD8
    }
}
