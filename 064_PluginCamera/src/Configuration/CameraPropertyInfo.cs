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

    public class SetupPropertyInfo : CameraPropertyInfo
    {
        public SetupPropertyInfo(CameraProperty prop)
            : base(prop)
        { }

        public override object GetValue(CameraSetupInfo camera)
        {
            return base.GetValue(camera);
        }

        public override bool SetValue(CameraSetupInfo camera, object value)
        {
            return base.SetValue(camera, value);
        }
    }

    public class AccordPropertyInfo : CameraPropertyInfo
    {
        public CameraControlProperty ControlProperty;

        public AccordPropertyInfo(CameraProperty prop)
            : base(prop)
        { }

        public override object GetValue(CameraSetupInfo camera)
        {
            return base.GetValue(camera);
        }

        /// <summary>
        /// Always returns true and ignores value.
        /// </summary>
        public override bool SetValue(CameraSetupInfo camera, object value)
        {
            return true;
        }

    }

}
