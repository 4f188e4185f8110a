/*
 * Stores the settings of an interface layout in its 1.1 form and turns them into the current
 * DataHubWebView.InterfaceLayout. The properties only hold values in private fields. The
 * conversion builds a new current-format layout, asks each child to convert itself through its own
 * IVersionedClassConverter, and then copies the layout settings across. Size, grid and
 * background-image values are copied only when they are not zero, null, empty or transparent
 * black, so the new layout keeps its own defaults for those. All other settings are copied as they
 * are.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
    /// <summary>
    /// Although the class derives from DependencyObject, each property is a plain CLR property
    /// backed by a field, so setting one raises no change notification.
    /// </summary>
    public class InterfaceLayout : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// The field is null until it is assigned, and ConvertToCurrent needs it set: its foreach
        /// would throw NullReferenceException on a null collection.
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
        /// The field holds text and is passed on without being parsed.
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
            set { _WebPort = value; }
        }
        public string Domains
        {
            get { return _Domains; }
            set { _Domains = value; }
        }
        public string Owner
        {
            get { return _Owner; }
            set { _Owner = value; }
        }
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        public string LastEditedBy
        {
            get { return _LastEditedBy; }
            set { _LastEditedBy = value; }
        }
        public string LastEditedDateTime
        {
            get { return _LastEditedDateTime; }
            set { _LastEditedDateTime = value; }
        }
        public double Zoom
        {
            get { return _Zoom; }
            set { _Zoom = value; }
        }
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }
        public string AppVersion
        {
            get { return _AppVersion; }
            set { _AppVersion = value; }
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can be reached only through an
        /// IVersionedClassConverter reference. It returns a new object and does not change this
        /// one.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            DataHubWebView.InterfaceLayout retVal = new DataHubWebView.InterfaceLayout();

            // Children are added in the order they are iterated, so the converted layout keeps
            // their sequence. Casting a child that does not implement IVersionedClassConverter
            // throws InvalidCastException.
            foreach (var item in this.Children)
            {
                retVal.Children.Add(((IVersionedClassConverter)item).ConvertToCurrent() as DataHubWebView.EditableObjectConfig);
            }

            // Zero means the value was not set. With Width 0, retVal.Width keeps whatever the
            // current constructor assigned; with Width 800, retVal.Width becomes 800.
            if (this.Width != 0)
                retVal.Width = this.Width;
            if (this.Height != 0)
                retVal.Height = this.Height;
            if (this.GridSize != 0)
                retVal.GridSize = this.GridSize;
            if (this.GridBackground != null)
                retVal.GridBackground = this.GridBackground;
            // A colour with all four ARGB channels at zero counts as no colour, so the current
            // default grid line colour stays in place.
            if (this.GridLineColor != Color.FromArgb(0, 0, 0, 0))
                retVal.GridLineColor = this.GridLineColor;
            // Both a null path and an empty path are skipped, which leaves the current default
            // image source unchanged.
            if (!string.IsNullOrEmpty(this.BackgroundImageSource))
                retVal.BackgroundImageSource = this.BackgroundImageSource;

            // From here on, values are copied without a check, so null strings and zero numbers
            // overwrite the current defaults. For example, Zoom 0 is copied as 0, while Width 0 is
            // skipped above.
            retVal.BackgroundImageStretch = this.BackgroundImageStretch;
            retVal.RunModeBackground = this.RunModeBackground;
            retVal.HostName = this.HostName;
            retVal.PageName = this.PageName;
            retVal.FileName = this.FileName;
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

            return retVal;
        }
    }
}
