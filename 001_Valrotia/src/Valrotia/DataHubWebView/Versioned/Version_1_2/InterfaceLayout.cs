/*
 * Stores an interface layout read in its 1.2 form and converts it into the current layout class.
 * The setters store values directly, with no validation. The conversion creates the current
 * InterfaceLayout, converts every child through that child's own ConvertToCurrent, and copies each
 * setting. It leaves out a setting only where a zero, null, empty or all-zero colour value means
 * the current class should keep its default.
 */
using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Versioned.Version_1_2
{
    /// <summary>
    /// The properties are ordinary field-backed members, not registered dependency properties. They
    /// accept any value, including zero ports or a null Version.
    /// </summary>
    public class InterfaceLayout : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// ConvertToCurrent iterates this collection without a null check, so it must be assigned
        /// before conversion.
        /// </summary>
        private ObservableCollection<EditableObjectConfig> _Children;
        private int _Width;
        private int _Height;
        private int _GridSize;
        private Brush _GridBackground;
        private Color _GridLineColor;
        private string _BackgroundImageSource;
        private Stretch _BackgroundImageStretch;
        private RunModeBackground _RunModeBackground;

        private string _HostName;
        private string _PageName;
        private string _FileName;
        private int _Port;
        private int _WebPort;
        private string _Domains;
        private string _Owner;
        private string _Description;
        private string _LastEditedBy;
        /// <summary>
        /// The field is stored as text. It is never parsed or checked as a date anywhere in this
        /// class.
        /// </summary>
        private string _LastEditedDateTime;
        private double _Zoom;
        private string _Version;
        private string _AppVersion;

        public ObservableCollection<EditableObjectConfig> Children
        {
            get
            {
                return
                 _Children;
            }
            set
            {
                _Children = value;
            }
        }
        public int Width
        {
            get
            {
                return
                 _Width;
            }
            set
            {
                _Width = value;
            }
        }
        public int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }
        public int GridSize
        {
            get { return _GridSize; }
            set { _GridSize = value; }
        }
        public Brush GridBackground
        {
            get { return _GridBackground; }
            set { _GridBackground = value; }
        }
        public Color GridLineColor
        {
            get { return _GridLineColor; }
            set { _GridLineColor = value; }
        }
        public string BackgroundImageSource
        {
            get { return _BackgroundImageSource; }
            set { _BackgroundImageSource = value; }
        }
        public Stretch BackgroundImageStretch
        {
            get { return _BackgroundImageStretch; }
            set { _BackgroundImageStretch = value; }
        }

        public RunModeBackground RunModeBackground
        {
            get { return _RunModeBackground; }
            set { _RunModeBackground = value; }
        }

        public string HostName
        {
            get { return _HostName; }
            set { _HostName = value; }
        }

        public string PageName
        {
            get { return _PageName; }
            set { _PageName = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }


        public int Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        public int WebPort
        {
            get { return _WebPort; }
            set
            {
                _WebPort = value;
            }
        }
        public string Domains
        {
            get
            {
                return _Domains;
            }
            set
            {
                _Domains = value;
            }
        }
        public string Owner
        {
            get
            {
                return _Owner;
            }
            set
            {
                _Owner = value;
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }
        public string LastEditedBy
        {
            get
            {
                return _LastEditedBy;
            }
            set
            {
                _LastEditedBy = value;
            }
        }
        public string LastEditedDateTime
        {
            get
            {
                return _LastEditedDateTime;
            }
            set
            {
                _LastEditedDateTime = value;
            }
        }
        public double Zoom
        {
            get
            {
                return _Zoom;
            }
            set
            {
                _Zoom = value;
            }
        }
        public string Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
            }
        }
        public string AppVersion
        {
            get
            {
                return _AppVersion;
            }
            set
            {
                _AppVersion = value;
            }
        }

        /// <summary>
        /// The method reads only this object's state and returns a separate current-format layout.
        /// Calling it again converts the children again and produces another new object.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            DataHubWebView.InterfaceLayout retVal = new DataHubWebView.InterfaceLayout();

            foreach (var item in this.Children)
            {
                // Each child must implement IVersionedClassConverter or the cast throws. The
                // result is added as a DataHubWebView.EditableObjectConfig.
                retVal.Children.Add(((IVersionedClassConverter)item).ConvertToCurrent() as DataHubWebView.EditableObjectConfig);
            }

            // The size and grid values use zero as the not-set marker. For example, Height 0 and
            // GridSize 20 leave retVal.Height at its default and set retVal.GridSize to 20.
            if (this.Width != 0)
                retVal.Width = this.Width;
            if (this.Height != 0)
                retVal.Height = this.Height;
            if (this.GridSize != 0)
                retVal.GridSize = this.GridSize;
            // A null brush is skipped. Otherwise the same brush reference is assigned to the new
            // layout.
            if (this.GridBackground != null)
                retVal.GridBackground = this.GridBackground;
            // Transparent black, with every channel at zero, is treated as unset, so a colour with
            // alpha 0 but non-zero RGB is still copied.
            if (this.GridLineColor != Color.FromArgb(0, 0, 0, 0))
                retVal.GridLineColor = this.GridLineColor;
            // An empty string is skipped as well as null, so an empty path cannot replace the
            // current default image source.
            if (!string.IsNullOrEmpty(this.BackgroundImageSource))
                retVal.BackgroundImageSource = this.BackgroundImageSource;

            // Enum values are copied unconditionally, so even the enum's zero member replaces the
            // current default.
            retVal.BackgroundImageStretch = this.BackgroundImageStretch;
            retVal.RunModeBackground = this.RunModeBackground;
            retVal.HostName = this.HostName;
            retVal.PageName = this.PageName;
            retVal.FileName = this.FileName;
            // Ports are copied even when they are 0, unlike Width, Height and GridSize above.
            retVal.Port = this.Port;
            retVal.WebPort = this.WebPort;
            retVal.Domains = this.Domains;
            retVal.Owner = this.Owner;
            retVal.Description = this.Description;
            retVal.LastEditedBy = this.LastEditedBy;
            retVal.LastEditedDateTime = this.LastEditedDateTime;
            retVal.Zoom = this.Zoom;
            retVal.Version = this.Version;
            retVal.AppVersion = this.AppVersion;

            // The returned layout holds the converted children together with a mix of copied
            // values and retained defaults.
            return retVal;
        }
    }
}
