using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace Valrotia.DataHubWebView.Versioned.Version_1_0
{
    /// <summary>
    /// Class representing a visual layout
    /// </summary>
    /// <remarks>
    /// Version 1.0 class - used as a reference for converting older configurations
    /// </remarks>
    public class InterfaceLayout : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// Gets or sets the node contents that make up this layout
        /// </summary>
        public ObservableCollection<EditableObjectConfig> Children { get; set; }
        
        /// <summary>
        /// Gets or sets the width of the layout
        /// </summary>
        public int Width { get; set; }
        
        /// <summary>
        /// Gets or sets the height of the layout
        /// </summary>
        public int Height { get; set; }
        
        /// <summary>
        /// Gets or sets the size of the grid
        /// </summary>
        /// <value>The size.</value>
        public int GridSize { get; set; }
        
        /// <summary>
        /// Gets or sets the background brush used to draw the grid
        /// </summary>
        /// <value>The brush.</value>
        public System.Windows.Media.Brush GridBackground { get; set; }

        /// <summary>
        /// Gets or sets the color of the grid lines
        /// </summary>
        public System.Windows.Media.Color GridLineColor { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the host this layout is deployed to
        /// </summary>
        public string HostName { get; set; }
        
        /// <summary>
        /// Gets or sets the name of this layout
        /// </summary>
        public string PageName { get; set; }
        
        /// <summary>
        /// Gets or sets the name of the project file this layout is saved in
        /// </summary>
        public string FileName { get; set; }
        
        /// <summary>
        /// Gets or sets the TCP port to deploy this layout to
        /// </summary>
        public int Port { get; set; }
        
        /// <summary>
        /// Gets or sets the web port to deploy this layout to
        /// </summary>
        public int WebPort { get; set; }
        
        /// <summary>
        /// Gets or sets the domains tags available when editing this layout
        /// </summary>
        public string Domains { get; set; }
        
        /// <summary>
        /// Gets or sets the owner of this layout
        /// </summary>
        public string Owner { get; set; }
        
        /// <summary>
        /// Gets or sets a description for this layout
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Gets or sets who last edited this layout
        /// </summary>
        public string LastEditedBy { get; set; }
        
        /// <summary>
        /// Gets or sets a textual representation of when this layout was last edited
        /// </summary>
        public string LastEditedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the preferred zoom factor for this layout (1.0 = normal size, 1.5 = 150% size)
        /// </summary>
        public double Zoom { get; set; }
        
        /// <summary>
        /// Gets or sets the DataHubWebView version number used to create this layout
        /// </summary>
        public string Version { get; set; }


        /// <summary>
        /// Builds a current-format layout from this version 1.0 layout; this object is only read,
        /// and the converted children are new objects returned by their own converters.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.InterfaceLayout NewLayout = null;

            NewLayout = new Valrotia.DataHubWebView.InterfaceLayout();

            // Children must be set before conversion, since a null collection makes the loop throw
            // before anything else is copied.
            foreach (var Child in this.Children)
            {
                // Each child is cast to IVersionedClassConverter, so every element must implement
                // it or the cast throws; if a converted result is not an EditableObjectConfig,
                // "as" yields null and that null is still added.
                NewLayout.Children.Add(((IVersionedClassConverter)Child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
            }

            // A zero width, height or grid size is read as never saved, so the current layout's
            // own defaults are kept instead of overwriting them with zero.
            if (this.Width != 0)
            {
                NewLayout.Width = this.Width;
            }
            if (this.Height != 0)
            {
                NewLayout.Height = this.Height;
            }
            if (this.GridSize != 0)
            {
                NewLayout.GridSize = this.GridSize;
            }
            if (this.GridBackground != null)
            {
                NewLayout.GridBackground = this.GridBackground;
            }
            // An all-zero ARGB value (fully transparent black), the default for a Color struct,
            // counts as unset here, so a saved grid line colour of exactly that value is never
            // copied and the current default stays.
            if (this.GridLineColor != Color.FromArgb(0, 0, 0, 0))
            {
                NewLayout.GridLineColor = this.GridLineColor;
            }

            // The old format had no background image settings, so converted layouts start with no
            // image, uniform stretch and both run-mode backgrounds.
            NewLayout.BackgroundImageSource = string.Empty;
            NewLayout.BackgroundImageStretch = Stretch.Uniform;
            NewLayout.RunModeBackground = RunModeBackground.UseBoth;
            
            // Text and port fields are copied unconditionally, so nulls and zeros carry over as
            // saved.
            NewLayout.HostName = this.HostName;
            NewLayout.PageName = this.PageName;
            NewLayout.FileName = this.FileName;
            NewLayout.Port = this.Port;
            NewLayout.WebPort = this.WebPort;
            NewLayout.Domains = this.Domains;
            NewLayout.Owner = this.Owner;
            NewLayout.Description = this.Description;
            NewLayout.LastEditedBy = this.LastEditedBy;
            NewLayout.LastEditedDateTime = this.LastEditedDateTime;
            NewLayout.Zoom = this.Zoom;
            NewLayout.Version = this.Version;
            // The version that created the layout is recorded in both Version and AppVersion of
            // the converted layout.
            NewLayout.AppVersion = this.Version;
            return NewLayout;
        }
    }
}
