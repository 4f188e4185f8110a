/*
 * Holds a layout's settings in the form used by version 0.91 and turns them into the current
 * InterfaceLayout. The properties are filled first, and then ConvertToCurrent is called through
 * the IVersionedClassConverter interface. That call builds a new current layout and converts each
 * child config through its own converter. Grid values are copied only when they differ from their
 * empty value. Settings that have no 0.91 field get fixed values, and the remaining fields are
 * copied straight across.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
    /// <summary>
    /// Each property only wraps a field, with no change notification. ConvertToCurrent is
    /// implemented explicitly, so callers must cast to IVersionedClassConverter to reach it.
    /// </summary>
    public class InterfaceLayout : DependencyObject, IVersionedClassConverter
    {        
        /// <summary>
        /// Must hold a collection before ConvertToCurrent runs, because the loop there enumerates
        /// it without a null check.
        /// </summary>
        ObservableCollection<EditableObjectConfig> _Children;
        int _Width;
        int _Height;
        int _GridSize;
        Brush _GridBackground;
        Color _GridLineColor;
        string _HostName;
        string _PageName;
        string _FileName;
        int _Port;
        int _WebPort;
        string _Domains;
        string _Owner;
        string _Description;
        string _LastEditedBy;
        string _LastEditedDateTime;
        double _Zoom;
        string _Version;

        public ObservableCollection<EditableObjectConfig> Children
        {
            get { return _Children; }
            set { _Children = value; }
        }
        public int Width
        {
            get { return _Width; }
            set { _Width = value; }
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

        #region InterfaceLayout 0.91 Properties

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

        #endregion

        /// <summary>
        /// Returns the result as object. Callers cast it to the current InterfaceLayout.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.InterfaceLayout result = new Valrotia.DataHubWebView.InterfaceLayout();
            //Read in collection of EditableObjectDefs
            foreach (Valrotia.DataHubWebView.Versioned.Version_0_91.EditableObjectConfig curConfig in Children)
            {
                // The as cast yields null for a child whose conversion is not a current
                // EditableObjectConfig, and that null is still added to Children.
                result.Children.Add(((IVersionedClassConverter)curConfig).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig); 
            }
            // Zero, null and transparent black mean unset here, so the new layout keeps its own
            // starting values for these. For example, Width 0 leaves result.Width untouched, while
            // Width 800 overwrites it.
            if (Width != 0)
                result.Width = Width;
            if (Height != 0)
                result.Height = Height;

            if (GridSize != 0)
                result.GridSize = GridSize;

            if (GridBackground != null)
                result.GridBackground = GridBackground;
            // Only a colour with alpha, red, green and blue all 0 is skipped. Any other colour,
            // even one that is transparent but not black, is copied.
            if (GridLineColor != Color.FromArgb(0, 0, 0, 0))
                result.GridLineColor = GridLineColor;
            // The 0.91 fields have nothing for a background image, so the current layout gets an
            // empty source and Uniform stretch.
            result.BackgroundImageSource = string.Empty;
            result.BackgroundImageStretch = Stretch.Uniform;

            //With the Update 45 version in 0.91 we are going to change the run mode to always be background and foreground.
            result.RunModeBackground = RunModeBackground.UseBoth;
            
            // From here on, values are copied without checks, so a null string or a zero port
            // replaces whatever the new layout started with.
            result.HostName = HostName;

            result.PageName = PageName;
            result.FileName = FileName;
            result.Port = Port;
            result.WebPort = WebPort;
            result.Domains = Domains;
            result.Owner = Owner;
            result.Description = Description;
            result.LastEditedBy = LastEditedBy;
            result.LastEditedDateTime = LastEditedDateTime;
            result.Zoom = Zoom;
            result.Version = Version;
            // The current layout's AppVersion takes the same 0.91 Version string as its Version.
            result.AppVersion = Version;
            return result;
        }
    }
}
