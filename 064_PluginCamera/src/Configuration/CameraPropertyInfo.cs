using System;
using System.Globalization;
using System.Reflection;
using Accord.Video.DirectShow;

namespace Plugin_Camera.Configuration
{
    /// <summary>
    /// A plain-field snapshot of a CameraProperty, so it can be read without going through the
    /// DependencyObject.
    /// </summary>
    public class CameraPropertyInfo
    {

        public string Name;

        public string PointName;

        public bool Auto;

        public bool IsWritable;

        public bool IsEnabled;

        /// <summary>
        /// Still points to the owning CameraSetup; that object itself is not copied.
        /// </summary>
        public CameraSetup Owner;

        public double MinValue;

        public double MaxValue;

        public bool CanWrite;

        public CameraType CameraTypes;

        public CameraPropertyInfo(CameraProperty prop)
        {
            Name = prop.Name;
            PointName = prop.PointName;
            Auto = prop.Auto;
            IsWritable = prop.IsWritable;
            IsEnabled = prop.IsEnabled;
            Owner = prop.Owner;
            MinValue = prop.MinValue;
            MaxValue = prop.MaxValue;
            CanWrite = prop.CanWrite;
            CameraTypes = prop.CameraTypes;
        }

        /// <summary>
        /// The base version returns null, and subclasses that do not override it return the same.
        /// </summary>
        public virtual object GetValue(CameraSetupInfo camera)
        {
            return null;
        }

        /// <summary>
        /// The base version reports success without storing anything.
        /// </summary>
        public virtual bool SetValue(CameraSetupInfo camera, object value)
        {
            return true;
        }

    }

    /// <summary>
    /// A property of the camera setup itself: the member of CameraSetupInfo of the same name
    /// (Width, FrameMs, IsEnabled, BytesSent...). A name the setup does not have reads as null.
    /// </summary>
    public class SetupPropertyInfo : CameraPropertyInfo
    {
        public SetupPropertyInfo(CameraProperty prop)
            : base(prop)
        { }

        PropertyInfo Member
        {
            get { return typeof(CameraSetupInfo).GetProperty(Name ?? ""); }
        }

        public override object GetValue(CameraSetupInfo camera)
        {
            return Member == null ? base.GetValue(camera) : Member.GetValue(camera);
        }

        /// <summary>
        /// The value is converted to the member's type; false when the setup has no such member
        /// or it cannot be written.
        /// </summary>
        public override bool SetValue(CameraSetupInfo camera, object value)
        {
            PropertyInfo member = Member;
            if (member == null || member.GetSetMethod() == null)
                return false;
            member.SetValue(camera, Convert.ChangeType(value, member.PropertyType, CultureInfo.InvariantCulture));
            return true;
        }
    }

    public class AccordPropertyInfo : CameraPropertyInfo
    {
        public CameraControlProperty ControlProperty;

        public AccordPropertyInfo(CameraProperty prop)
            : base(prop)
        {
            ControlProperty = ((AccordProperty)prop).ControlProperty;
        }

        /// <summary>
        /// The camera control value of a USB camera; null for other cameras or when the device
        /// does not give it.
        /// </summary>
        public override object GetValue(CameraSetupInfo camera)
        {
            VideoCaptureDevice device = camera.Device as VideoCaptureDevice;
            int value;
            CameraControlFlags flags;
            if (device == null || !device.GetCameraProperty(ControlProperty, out value, out flags))
                return base.GetValue(camera);
            return value;
        }

        /// <summary>
        /// Sets the camera control of a USB camera, automatic when Auto is set; false when the
        /// camera is not a USB camera or refuses it.
        /// </summary>
        public override bool SetValue(CameraSetupInfo camera, object value)
        {
            VideoCaptureDevice device = camera.Device as VideoCaptureDevice;
            return device != null && device.SetCameraProperty(ControlProperty, Convert.ToInt32(value, CultureInfo.InvariantCulture), Auto ? CameraControlFlags.Auto : CameraControlFlags.Manual);
        }

    }

}
