using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using Accord.Video.DirectShow;

namespace Plugin_Camera.Configuration
{
    /// <summary>
    /// Models a camera property.
    /// </summary>
    [XmlRoot]
    [XmlInclude(typeof(AccordProperty))]
    [XmlInclude(typeof(ConfigProperty))]
    [XmlInclude(typeof(SetupProperty))]
    public class CameraProperty : DependencyObject, IEquatable<CameraProperty>
    {
        /// <summary>
        /// Name DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(CameraProperty), null);

        /// <summary>
        /// Auto, MinValue and MaxValue are plain fields, not DependencyProperties, so WPF bindings
        /// get no change notice for them.
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute]
        public bool Auto;

        /// <summary>
        /// PointName DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty PointNameProperty =  DependencyProperty.Register("PointName", typeof(string), typeof(CameraProperty), null);

        /// <summary>
        /// IsWritable DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty IsWritableProperty = DependencyProperty.Register("IsWritable", typeof(bool), typeof(CameraProperty), new PropertyMetadata(false));

        /// <summary>
        /// MinValue and MaxValue have no DefaultValue, so the serializer always writes them, even
        /// when they are 0.
        /// </summary>
        [XmlAttribute]
        public double MinValue;

        [XmlAttribute]
        public double MaxValue;

        /// <summary>
        /// CanWrite DependencyProperty. This and IsEnabled name their default (false), which
        /// Mono's WindowsBase does not take from the type.
        /// </summary>
        public static readonly DependencyProperty CanWriteProperty = DependencyProperty.Register("CanWrite", typeof(bool), typeof(CameraProperty), new PropertyMetadata(false));

        /// <summary>
        /// IsEnabled DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(CameraProperty), new PropertyMetadata(false));

        /// <summary>
        /// CameraTypes DependencyProperty: by default a property applies to every camera type.
        /// </summary>
        public static readonly DependencyProperty CameraTypesProperty = DependencyProperty.Register("CameraTypes", typeof(CameraType), typeof(CameraProperty), new PropertyMetadata(CameraType.ALL));

        /// <summary>
        /// The value the property starts with, its kind and flags, as the default properties give
        /// them.
        /// </summary>
        [XmlAttribute]
        public string DataValue;

        [XmlAttribute]
        public CameraPropertyType Type;

        [DefaultValue(0)]
        [XmlAttribute]
        public int Flags;

        /// <summary>
        /// The camera setup the property belongs to; not written to XML.
        /// </summary>
        [XmlIgnore]
        public CameraSetup Owner;

        /// <summary>
        /// Name of DataPoint that represents the property / or the Name (Exposure, FPS, etc.)
        /// </summary>
        [DefaultValue("")]
        [XmlAttribute]
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Name of DataPoint that represents the property.
        /// </summary>
        [DefaultValue("")]
        [XmlAttribute]
        public string PointName
        {
            get { return (string)GetValue(PointNameProperty); }
            set { SetValue(PointNameProperty, value); }
        }

        /// <summary>
        /// Does the camera support writing its value.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsWritable
        {
            get { return (bool)GetValue(IsWritableProperty); }
            set { SetValue(IsWritableProperty, value); }
        }

        /// <summary>
        /// Can the DataPoint be written.
        /// </summary>
        [XmlAttribute]
        public bool CanWrite
        {
            get { return (bool)GetValue(CanWriteProperty); }
            set { SetValue(CanWriteProperty, value); }
        }

        /// <summary>
        /// Is the DataPoint enabled.
        /// </summary>
        [XmlAttribute]     
        public bool IsEnabled
        {
            get { return (bool)GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// The camera types the property applies to.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(CameraType.ALL)]
        public CameraType CameraTypes
        {
            get { return (CameraType)GetValue(CameraTypesProperty); }
            set { SetValue(CameraTypesProperty, value); }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; the derived types need one
        /// too.
        /// </summary>
        public CameraProperty() { }

        /// <summary>
        /// The base version does nothing and reports success.
        /// </summary>
        public virtual bool SetValue(CameraConfig config, CameraSetup camera, double value)
        {
            return true;
        }

        public virtual double GetValue(CameraConfig config, CameraSetup camera)
        {
            return 0;
        }

        /// <summary>
        /// The base version returns null, so callers need a subclass override to get a real copy.
        /// </summary>
        public virtual CameraProperty Copy()
        {
            return null;
        }

        public virtual void CopyFrom(CameraProperty other)
        {
            Name = other.Name;
            PointName = other.PointName;
            Auto = other.Auto;
            IsWritable = other.IsWritable;
            MinValue = other.MinValue;
            MaxValue = other.MaxValue;
            CanWrite = other.CanWrite;
            IsEnabled = other.IsEnabled;
            CameraTypes = other.CameraTypes;
        }

        /// <summary>
        /// The base version compares the fields every property has; subclasses add their own
        /// checks on top of it.
        /// </summary>
        public virtual bool Equals(CameraProperty other)
        {
            return other != null && Name == other.Name && PointName == other.PointName && Auto == other.Auto
                && IsWritable == other.IsWritable && MinValue == other.MinValue && MaxValue == other.MaxValue
                && CanWrite == other.CanWrite && IsEnabled == other.IsEnabled && CameraTypes == other.CameraTypes;
        }

        /// <summary>
        /// The plain-field snapshot the camera thread works with.
        /// </summary>
        public virtual CameraPropertyInfo ToCameraPropertyInfo()
        {
            return new CameraPropertyInfo(this);
        }
    }

    /// <summary>
    /// The kinds of the default camera properties.
    /// </summary>
    public enum CameraPropertyType
    {
        Brightness,
        Focus,
        Exposure,
        ExposureDuration,
        WhiteBalanceDuration
    }

    [XmlRoot]
    public class ConfigProperty : CameraProperty
    {
        /// <summary>
        /// Needed by XmlSerializer.
        /// </summary>
        public ConfigProperty() { }
        public ConfigProperty(string propertyName) 
        {
            Name = propertyName;
        }
    
        public ConfigProperty(string propertyName, bool canWrite)
        {
            Name = propertyName;
            CanWrite = canWrite;
        }
    }


    [XmlRoot]
    public class SetupProperty : ConfigProperty
    {
        public SetupProperty() : base() { }

        public SetupProperty(string propertyName)
            : base(propertyName)
        { }

        public SetupProperty(string propertyName, bool canWrite)
            : base(propertyName, canWrite)
        { }

        public SetupProperty(string propertyName, bool canWrite, double minValue, double maxValue)
            : base(propertyName, canWrite)
        { 
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override CameraProperty Copy()
        {
            // Built through the Name constructor; every other field is then copied by hand, so a
            // new field must be added here as well.
            var x = new SetupProperty(Name);
            x.Auto = Auto;
            x.PointName = PointName;
            x.IsWritable = IsWritable;
            x.MinValue = MinValue;
            x.MaxValue = MaxValue;
            x.CanWrite = CanWrite;
            x.IsEnabled = IsEnabled;

            return (CameraProperty)x;
        }

        public override CameraPropertyInfo ToCameraPropertyInfo()
        {
            return new SetupPropertyInfo(this);
        }
    }

   
    /// <summary>
    /// Camera Property.
    /// </summary>
    [XmlRoot]
    public class AccordProperty : CameraProperty
    {       
        /// <summary>
        /// Control Property.
        /// </summary>
        [XmlAttribute]
        public CameraControlProperty ControlProperty;

      

        public AccordProperty() : base() { }

        public AccordProperty(CameraControlProperty controlProperty, bool canWrite)
            : base()
        {
            // Name is always derived from the control property here.
            Name = controlProperty.ToString();
            ControlProperty = controlProperty;
            CanWrite = canWrite;
        }

        public override CameraProperty Copy()
        {
            // Because the constructor rebuilds Name from ControlProperty, a Name that was changed
            // afterwards is not carried into the copy.
            var x = new AccordProperty(ControlProperty, CanWrite);
            x.Auto = Auto;
            x.PointName = PointName;
            x.IsWritable = IsWritable;
            x.MinValue = MinValue;
            x.MaxValue = MaxValue;
            x.CanWrite = CanWrite;
            x.IsEnabled = IsEnabled;

            return (CameraProperty)x;
        }

        public override void CopyFrom(CameraProperty other)
        {
            // Any other type of property is ignored, and nothing is copied.
            var x = other as AccordProperty;
            if (x == null)
                return;

            ControlProperty = x.ControlProperty;
            base.CopyFrom(other);
        }

        public override bool Equals(CameraProperty other)
        {
            if (other == null)
                return false;

            var x = other as AccordProperty;
            if (x == null)
                return false;

            return base.Equals(other) &&
                ControlProperty == x.ControlProperty;
        }

        public override CameraPropertyInfo ToCameraPropertyInfo()
        {
            return new AccordPropertyInfo(this);
        }

    }
}
