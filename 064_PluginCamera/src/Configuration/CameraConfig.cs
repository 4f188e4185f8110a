/*
 * Holds the plugin's camera list and an on/off flag, stored as XML. Copy and CopyFrom rebuild the
 * list from per-camera copies, and Equals compares the flag and the cameras in order through
 * CameraSetup.Equals.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace Plugin_Camera.Configuration
{
    [XmlRoot]
    public class CameraConfig : DependencyObject, System.IEquatable<CameraConfig>
    {
        public static readonly DependencyProperty CamerasProperty = DependencyProperty.Register("Cameras", typeof(ObservableCollection<CameraSetup>), typeof(CameraConfig));
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(CameraConfig));


		/// <summary>
		/// With no wrapper element, each camera is written as its own "Camera" element directly
		/// under the root.
		/// </summary>
		[XmlElement("Camera")]
		public ObservableCollection<CameraSetup> Cameras { get; set; }

        [XmlAttribute]
		public bool IsEnabled { get; set; }

        public CameraConfig()
		{
			IsEnabled = true;
			Cameras = new ObservableCollection<CameraSetup>();
        }

        public bool Equals(CameraConfig other)
        {
            // SequenceEqual pairs cameras by position, so the same cameras in another order are
            // unequal; a null Cameras on either side throws.
            return other != null && IsEnabled == other.IsEnabled && Cameras.SequenceEqual(other.Cameras);
        }

        public CameraConfig Copy()
        {
            CameraConfig result = new CameraConfig();
            result.CopyFrom(this);
            return result;
        }

        /// <summary>
        /// Takes the other configuration's settings and a copy of each of its cameras.
        /// </summary>
        public void CopyFrom(CameraConfig other)
        {
            IsEnabled = other.IsEnabled;
            // The list and its cameras are new, so adding, removing or editing cameras here leaves
            // the other configuration's list untouched.
            Cameras = new ObservableCollection<CameraSetup>(other.Cameras.Select(x => x.Copy()));
        }
    }
}
