/*
 * Camera source kinds as bit flags; ALL ORs the four kinds into 0x0F, and NONE is zero.
 */
using System;

namespace RemoteConfig.Camera
{
    [Flags]
    public enum CameraType
    {
        USB = 0x00000001,
        RTSP = 0x00000002,
        MJPEG = 0x00000004,
        JPEG = 0x00000008,
        NONE = 0,
        ALL = USB | RTSP | MJPEG | JPEG,
    }
}
