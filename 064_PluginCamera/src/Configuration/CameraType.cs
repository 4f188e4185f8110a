/*
 * Camera kinds as combinable flags; ALL holds all four, NONE none.
 */
using System;
using System.Xml.Serialization;

namespace Plugin_Camera.Configuration
{
    [Flags]
    public enum CameraType
    {
        USB = 1,
        RTSP = 2,
        MJPEG = 4,
        JPEG = 8,
        NONE = 0,
        ALL = 15,
    }

}
