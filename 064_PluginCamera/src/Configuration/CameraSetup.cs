/*
 * Describes one camera for XML storage: its device identity (kind, moniker or JPEG/MJPEG addresses
 * and login), capture and scaled sizes, FrameMs, Quality, data naming and a list of properties.
 * Copy and CopyFrom duplicate the stored settings plus the SubThread reference, and
 * CameraConfig.Equals relies on Equals here to compare camera lists. Matching works at three
 * levels: Equals for every stored setting, IsSameCamera for the device alone, and IsSameSetup for
 * the name alone. Runtime members (both threads, Id, BytesSent) are kept out of the XML.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace Plugin_Camera.Configuration
{
    [XmlRoot("Camera")]
    public class CameraSetup : DependencyObject, System.IEquatable<CameraSetup>
    {
		public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(CameraSetup));

		public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(CameraSetup));
		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(int), typeof(CameraSetup), new PropertyMetadata(640));
		public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(int), typeof(CameraSetup), new PropertyMetadata(480));
		public static readonly DependencyProperty ScaleWidthProperty = DependencyProperty.Register("ScaleWidth", typeof(int), typeof(CameraSetup), new PropertyMetadata(640));
		public static readonly DependencyProperty ScaleHeightProperty = DependencyProperty.Register("ScaleHeight", typeof(int), typeof(CameraSetup), new PropertyMetadata(480));
		public static readonly DependencyProperty PreserveAspectRatioProperty = DependencyProperty.Register("PreserveAspectRatio", typeof(bool), typeof(CameraSetup), new PropertyMetadata(true));
		public static readonly DependencyProperty FrameMsProperty = DependencyProperty.Register("FrameMs", typeof(int), typeof(CameraSetup), new PropertyMetadata(100));
		public static readonly DependencyProperty QualityProperty = DependencyProperty.Register("Quality", typeof(int), typeof(CameraSetup), new PropertyMetadata(50));
		public static readonly DependencyProperty IsScaledProperty = DependencyProperty.Register("IsScaled", typeof(bool), typeof(CameraSetup), new PropertyMetadata(false));
		public static readonly DependencyProperty ResolutionProperty = DependencyProperty.Register("Resolution", typeof(string), typeof(CameraSetup));
		public static readonly DependencyProperty DataDomainProperty = DependencyProperty.Register("DataDomain", typeof(string), typeof(CameraSetup));
		public static readonly DependencyProperty PointPrefixProperty = DependencyProperty.Register("PointPrefix", typeof(string), typeof(CameraSetup));
		public static readonly DependencyProperty PropertiesProperty = DependencyProperty.Register("Properties", typeof(ObservableCollection<CameraProperty>), typeof(CameraSetup));
		public static readonly DependencyProperty BytesSentProperty = DependencyProperty.Register("BytesSent", typeof(long), typeof(CameraSetup));


        [XmlAttribute]
		public bool IsEnabled { get; set; }

        [XmlAttribute]
		public string Name { get; set; }

        [XmlAttribute]
		public int Width { get; set; }

        [XmlAttribute]
		public int Height { get; set; }

        [XmlAttribute]
		public int ScaleWidth { get; set; }

        [XmlAttribute]
		public int ScaleHeight { get; set; }

        [XmlAttribute]
		public bool PreserveAspectRatio { get; set; }

        [XmlAttribute]
		public int FrameMs { get; set; }

        [XmlAttribute]
		public int Quality { get; set; }

        [XmlAttribute]
		public bool IsScaled { get; set; }

        [XmlAttribute]
		public string Resolution { get; set; }

        [XmlAttribute]
		public string DataDomain { get; set; }

        [XmlAttribute]
		public string PointPrefix { get; set; }

        /// <summary>
        /// With no element name given, each entry is written as its own "Properties" element
        /// directly under the camera rather than inside a wrapper.
        /// </summary>
        [XmlElement]
		public ObservableCollection<CameraProperty> Properties { get; set; }

        /// <summary>
        /// The kind of camera and where it is: the USB device's moniker, or the addresses and
        /// login of an HTTP camera.
        /// </summary>
        [XmlAttribute]
		public CameraType CameraType { get; set; }

        [XmlAttribute]
		public string Moniker { get; set; }

        [XmlAttribute]
		public string JpegUrl { get; set; }

        [XmlAttribute]
		public string MjpegUrl { get; set; }

        [XmlAttribute]
		public string UserName { get; set; }

        [XmlAttribute]
		public string Password { get; set; }

        /// <summary>
        /// The running thread of this camera in the plugin.
        /// </summary>
        [XmlIgnore]
		public CameraThread SubThread { get; set; }

        /// <summary>
        /// The preview thread of the setup dialog editing this camera.
        /// </summary>
        [XmlIgnore]
		public CameraThread Thread { get; set; }

        
		/// <summary>
		/// A public field that is neither serialized nor copied by CopyFrom, so a copy does not
		/// inherit the source's Id.
		/// </summary>
		[XmlIgnore]
		public Guid Id;

        /// <summary>
        /// Not serialized, not copied and not part of Equals, so changing it never makes two setups
        /// unequal.
        /// </summary>
        [XmlIgnore]
		public long BytesSent { get; set; }

        /// <summary>
        /// Every number starts at zero and every flag false, Properties starts as an empty list,
        /// and the login, moniker and URL strings stay null; deserialization then sets whatever
        /// attributes the XML holds.
        /// </summary>
        public CameraSetup()
        {
			Width = Height = ScaleWidth = ScaleHeight = 0;

			FrameMs = 0;
			Quality = 0;

			IsScaled = false;

			Resolution = "";
			IsEnabled = false;
			PreserveAspectRatio = false;
			DataDomain = "";
			PointPrefix = "";
			BytesSent = 0;
			Properties = new ObservableCollection<CameraProperty>();
        }

        /// <summary>
        /// Every setting the file holds is the same, the properties too.
        /// </summary>
        public bool Equals(CameraSetup other)
        {
            // Device identity is checked first through IsSameCamera, then each stored setting; Id,
            // BytesSent and both threads are left out. The Count test is needed because Zip stops
            // at the shorter list: with 3 properties against 2, Zip would compare only two pairs
            // and return true. Property order counts, and a null Properties on either side throws.
            return other != null && IsSameCamera(other) && Name == other.Name && Width == other.Width && Height == other.Height
                && ScaleWidth == other.ScaleWidth && ScaleHeight == other.ScaleHeight && PreserveAspectRatio == other.PreserveAspectRatio
                && FrameMs == other.FrameMs && Quality == other.Quality && IsScaled == other.IsScaled && Resolution == other.Resolution
                && IsEnabled == other.IsEnabled && DataDomain == other.DataDomain && PointPrefix == other.PointPrefix
                && UserName == other.UserName && Password == other.Password
                && Properties.Count == other.Properties.Count && Properties.Zip(other.Properties, (a, b) => a.Equals(b)).All(x => x);
        }

        /// <summary>
        /// The same device: the same kind of camera at the same moniker or addresses.
        /// </summary>
        public bool IsSameCamera(CameraSetup other)
        {
            // Names and settings are ignored; other is dereferenced without a null check.
            return CameraType == other.CameraType && Moniker == other.Moniker && JpegUrl == other.JpegUrl && MjpegUrl == other.MjpegUrl;
        }

        /// <summary>
        /// The same camera entry of the configuration, known by its name, whatever its settings.
        /// </summary>
        public bool IsSameSetup(CameraSetup other)
        {
            // Two entries with the same Name match even when their devices differ, and two null
            // names match each other.
            return Name == other.Name;
        }

        public CameraSetup Copy()
        {
            // Starting from a fresh instance means the members CopyFrom leaves out (Thread, Id,
            // BytesSent) keep their fresh values rather than the source's.
            CameraSetup result = new CameraSetup();
            result.CopyFrom(this);
            return result;
        }

        public void CopyFrom(CameraSetup other)
        {
            Name = other.Name;
            Width = other.Width;
            Height = other.Height;
            ScaleWidth = other.ScaleWidth;
            ScaleHeight = other.ScaleHeight;
            PreserveAspectRatio = other.PreserveAspectRatio;
            FrameMs = other.FrameMs;
            Quality = other.Quality;
            IsScaled = other.IsScaled;
            Resolution = other.Resolution;
            IsEnabled = other.IsEnabled;
            DataDomain = other.DataDomain;
            PointPrefix = other.PointPrefix;
            // The list itself is new, so adding or removing entries on the copy leaves the
            // source's list unchanged; the entries are passed over as they are, not through a Copy
            // call.
            Properties = other.Properties == null ? null : new ObservableCollection<CameraProperty>(other.Properties);
            CameraType = other.CameraType;
            Moniker = other.Moniker;
            JpegUrl = other.JpegUrl;
            MjpegUrl = other.MjpegUrl;
            UserName = other.UserName;
            Password = other.Password;
            // SubThread is carried over so the copy keeps the source's running thread, while
            // Thread, Id and BytesSent are not copied.
            SubThread = other.SubThread;
        }

        public Size ImageSize
        {
            get
            {
                // With Width 1280, Height 720, ScaleWidth 640, ScaleHeight 360 and IsScaled true,
                // the result is 640 x 360; with IsScaled false it is 1280 x 720.
                if (IsScaled)
                    return new Size(this.ScaleWidth, this.ScaleHeight);
                else
                    return new Size(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Height over width of the capture size; HasAspectRatio when both are set.
        /// </summary>
        public bool HasAspectRatio
        {
            // Guards AspectRatio, which divides by Width: both sizes must be positive.
            get { return Width > 0 && Height > 0; }
        }

        public double AspectRatio
        {
            // The cast avoids integer division: 640 x 480 gives 480.0 / 640 = 0.75 rather than 0.
            // With Width 0 the double division yields infinity or NaN instead of an exception,
            // which is why HasAspectRatio is checked first.
            get { return (double)Height / Width; }
        }

        /// <summary>
        /// Captures at the given size, named as the resolution list names it ("640 x 480").
        /// </summary>
        public void UseMaximumResolution(System.Drawing.Size size)
        {
            Width = size.Width;
            Height = size.Height;
            // Only the capture size changes; ScaleWidth, ScaleHeight and IsScaled keep their
            // values. For a 1920 by 1080 size, Resolution becomes "1920 x 1080".
            Resolution = size.Width + " x " + size.Height;
        }

        public void AddDefaultProperties()
        {
            // Appends six entries without looking at what is already there, so a second call adds
            // them again, and Properties must not be null. Brightness appears twice, the second
            // entry with Flags = 1, and every DataValue starts as "0".
            Properties.Add(new CameraProperty() { PointName = "Brightness", Name = "Brightness", DataValue = "0", Type = CameraPropertyType.Brightness });
            Properties.Add(new CameraProperty() { PointName = "Brightness", Name = "Brightness", DataValue = "0", Type = CameraPropertyType.Brightness, Flags = 1 });
            Properties.Add(new CameraProperty() { PointName = "Focus", Name = "Focus", DataValue = "0", Type = CameraPropertyType.Focus });
            Properties.Add(new CameraProperty() { PointName = "Exposure", Name = "Exposure", DataValue = "0", Type = CameraPropertyType.Exposure });
            Properties.Add(new CameraProperty() { PointName = "ExposureDuration", Name = "Exposure Duration", DataValue = "0", Type = CameraPropertyType.ExposureDuration });
            Properties.Add(new CameraProperty() { PointName = "WhiteBalanceDuration", Name = "White Balance", DataValue = "0", Type = CameraPropertyType.WhiteBalanceDuration });
        }
    }
}
