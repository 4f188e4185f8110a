/*
 * Holds a page layout as stored in the 0.9 format and upgrades it to the current InterfaceLayout.
 * ConvertToCurrent creates a fresh current layout and converts each child through the child's own
 * ConvertToCurrent. It then copies the layout settings across and fills settings the 0.9 format
 * lacks with fixed values. The properties are plain field-backed accessors with no change
 * notification, so they must be filled before the upgrade runs.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
  {
  /// <summary>
  /// Derives from DependencyObject but registers no dependency properties; every member is a plain
  /// field-backed property.
  /// </summary>
  public class InterfaceLayout : DependencyObject, Valrotia.DataHubWebView.IVersionedClassConverter
    {
    private ObservableCollection<EditableObjectConfig> _Children;

    private int _Width;
    private int _Height;
    private int _GridSize;
    private Brush _GridBackground;
    private Color _GridLineColor;
    private string _HostName;
    private string _PageName;
    private string _FileName;
    private int _Port;
    private int _WebPort;
    private string _Domains;
    private string _Owner;
    private string _Description;
    private string _LastEditedBy;
    private string _LastEditedDateTime;
    private double _Zoom;
    private string _Version;
    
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

    /// <summary>
    /// Implemented explicitly, so it is reachable only through an IVersionedClassConverter
    /// reference, which is why the child loop casts each item before calling it. The result comes
    /// back typed as object, so callers narrow it with as.
    /// </summary>
    object Valrotia.DataHubWebView.IVersionedClassConverter.ConvertToCurrent()
      {
       /* The upgrader needs to parse this, at least the method signature */
         
         Valrotia.DataHubWebView.InterfaceLayout result;
         result = new Valrotia.DataHubWebView.InterfaceLayout();
         
         // Children must be non-null, and each child must implement IVersionedClassConverter or
         // the cast throws InvalidCastException. A child whose result is not an
         // EditableObjectConfig is added as null, and the children keep their order.
         foreach ( var item in this.Children )
           result.Children.Add( ( (Valrotia.DataHubWebView.IVersionedClassConverter)item ).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig );

        // These four checks treat zero, null, or a colour equal to ARGB 0,0,0,0 as not set,
        // leaving the new layout's own default in place; for example, a stored Width of 0 keeps
        // whatever width the new layout starts with.
        if ( this.Width != 0 )
          result.Width                     = this.Width;
          
        if ( this.Height != 0 )  
          result.Height                    = this.Height;
          
        if ( this.GridSize != 0 ) 
           result.GridSize                  = this.GridSize;
            
         if ( this.GridBackground != null )
           result.GridBackground            = this.GridBackground;
            
         if ( this.GridLineColor != Color.FromArgb( 0, 0, 0, 0 ) )
           result.GridLineColor             = this.GridLineColor;
           
         // Unlike the sizes above, these values are copied as they stand, so null strings and a
         // Port or Zoom of 0 pass through unchanged.
         result.HostName                  = this.HostName;
         result.PageName                  = this.PageName;
         result.FileName                 = this.FileName;
         result.Port                      = this.Port;
         result.WebPort                   = this.WebPort;
         result.Domains                   = this.Domains;
         result.Owner                     = this.Owner;
         result.Description               = this.Description;
         result.LastEditedBy              = this.LastEditedBy;
         result.LastEditedDateTime        = this.LastEditedDateTime;
         result.Zoom                      = this.Zoom;
         result.Version                   = this.Version;
         
         // The 0.9 class has no background image or run-mode setting, so every upgraded layout
         // gets an empty image source, uniform stretch and UseBoth.
         result.BackgroundImageSource     = string.Empty;
         result.BackgroundImageStretch    = Stretch.Uniform;
         result.RunModeBackground         = RunModeBackground.UseBoth;
         // AppVersion takes the stored Version, so both report the same value after the upgrade.
         result.AppVersion = this.Version;

         return result;
      }
    }
   }
