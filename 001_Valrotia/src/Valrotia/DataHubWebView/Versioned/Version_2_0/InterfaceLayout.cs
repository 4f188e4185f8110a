/*
 * Maps a whole page layout held in the Version_2_0 shape onto a new
 * Valrotia.DataHubWebView.InterfaceLayout. Every property is a plain field wrapper whose setter
 * only stores the value. ConvertToCurrent first walks the two child collections and converts each
 * item through its own IVersionedClassConverter implementation, appending the results in order. It
 * then copies the scalar settings. Size, grid and background-image values are copied only when
 * they differ from their type's default, so an unset value leaves the target's initial value in
 * place. Every other setting is copied as it is. Both child collections must be non-null before
 * conversion.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_2_0
{
  public class InterfaceLayout : DependencyObject, IVersionedClassConverter
  {
    private ObservableCollection<InterfaceLayoutPlatform> _PlatformSupport;
    /// <summary>
    /// During conversion every child is cast to IVersionedClassConverter, so an item that does not
    /// implement it makes the cast throw InvalidCastException.
    /// </summary>
    private ObservableCollection<EditableObjectConfig> _Children;
    private int _Width;
    private int _Height;
    private int _GridSize;
    private Brush _GridBackground;
    /// <summary>
    /// A struct, so a never-assigned value is transparent black with A, R, G and B all 0, which
    /// ConvertToCurrent treats as not set.
    /// </summary>
    private Color _GridLineColor;
    private string _BackgroundImageSource;
    private Stretch _BackgroundImageStretch;
    private bool _AutoResolveUris;
    private RunModeBackground _RunModeBackground;
    private BadDataAdornmentDefaultType _BadDataAdornmentDefault;
    private string _PageLoadStartedScript;
    private string _PageLoadCompleteScript;
    private string _ShortcutKeyFilterPattern;
    private string _ShortcutKeyPatternToHandleHere;
    private string _ShortcutKeyPressedScript;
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
    /// Kept as text; it is copied unchanged and never parsed here.
    /// </summary>
    private string _LastEditedDateTime;
    private double _Zoom;
    private string _Version;
    private string _AppVersion;

    public ObservableCollection<InterfaceLayoutPlatform> PlatformSupport
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _PlatformSupport; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _PlatformSupport = value; }
    }
    public ObservableCollection<EditableObjectConfig> Children
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Children; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Children = value; }
    }
    public int Width
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Width; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Width = value; }
    }
    public int Height
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Height; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Height = value; }
    }
    public int GridSize
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _GridSize; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _GridSize = value; }
    }
    public Brush GridBackground
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _GridBackground; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _GridBackground = value; }
    }
    public Color GridLineColor
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _GridLineColor; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _GridLineColor = value; }
    }
    public string BackgroundImageSource
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _BackgroundImageSource; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _BackgroundImageSource = value; }
    }
    public Stretch BackgroundImageStretch
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _BackgroundImageStretch; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _BackgroundImageStretch = value; }
    }
    public bool AutoResolveUris
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _AutoResolveUris; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _AutoResolveUris = value; }
    }
    public RunModeBackground RunModeBackground
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _RunModeBackground; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _RunModeBackground = value; }
    }
    public BadDataAdornmentDefaultType BadDataAdornmentDefault
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _BadDataAdornmentDefault; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _BadDataAdornmentDefault = value; }
    }
    public string PageLoadStartedScript
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _PageLoadStartedScript; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _PageLoadStartedScript = value; }
    }
    public string PageLoadCompleteScript
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _PageLoadCompleteScript; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _PageLoadCompleteScript = value; }
    }
    public string ShortcutKeyFilterPattern
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _ShortcutKeyFilterPattern; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _ShortcutKeyFilterPattern = value; }
    }
    public string ShortcutKeyPatternToHandleHere
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _ShortcutKeyPatternToHandleHere; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _ShortcutKeyPatternToHandleHere = value; }
    }
    public string ShortcutKeyPressedScript
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _ShortcutKeyPressedScript; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _ShortcutKeyPressedScript = value; }
    }
    public string HostName
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _HostName; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _HostName = value; }
    }
    public string PageName
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _PageName; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _PageName = value; }
    }
    public string FileName
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _FileName; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _FileName = value; }
    }
    public int Port
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Port; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Port = value; }
    }
    public int WebPort
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _WebPort; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _WebPort = value; }
    }
    public string Domains
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Domains; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Domains = value; }
    }
    public string Owner
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Owner; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Owner = value; }
    }
    public string Description
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Description; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Description = value; }
    }
    public string LastEditedBy
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _LastEditedBy; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _LastEditedBy = value; }
    }
    public string LastEditedDateTime
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _LastEditedDateTime; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _LastEditedDateTime = value; }
    }
    public double Zoom
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Zoom; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Zoom = value; }
    }
    public string Version
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _Version; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _Version = value; }
    }
    public string AppVersion
    {
      [System.Diagnostics.DebuggerStepThrough()]
      get { return _AppVersion; }
      [System.Diagnostics.DebuggerStepThrough()]
      set { _AppVersion = value; }
    }

    /// <summary>
    /// The target's PlatformSupport and Children lists are appended to, not replaced, so the new
    /// InterfaceLayout must already hold non-null collections or the Add calls throw.
    /// </summary>
    object IVersionedClassConverter.ConvertToCurrent()
    {
      var obj =  new Valrotia.DataHubWebView.InterfaceLayout();

      // PlatformSupport must not be null here, because foreach over a null collection throws
      // NullReferenceException. LocalizationResource instead substitutes an empty collection.
      foreach (var item in this.PlatformSupport)
      {
        // The as cast yields null when the converted object is not a
        // Valrotia.DataHubWebView.InterfaceLayoutPlatform, and that null is added rather than
        // skipped. A null item passes the interface cast, and then the ConvertToCurrent call on it
        // throws.
        obj.PlatformSupport.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.InterfaceLayoutPlatform);
      }
      foreach (var item in this.Children)
      {
        // Children keep their order, so the target list mirrors the source index by index, for
        // example source item 2 becomes target item 2. The same null rules as for PlatformSupport
        // apply.
        obj.Children.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
      }

      // Zero counts as not set. For example, Width 0 leaves obj.Width at whatever the new object
      // was constructed with, while Width 800 overwrites it. Height and GridSize follow the same
      // rule.
      if (this.Width != 0)
        obj.Width = this.Width;
      if (this.Height != 0)
        obj.Height = this.Height;
      if (this.GridSize != 0)
        obj.GridSize = this.GridSize;
      // A null brush keeps the target's own GridBackground, and any non-null brush is passed to
      // the target's setter.
      if (this.GridBackground != null)
        obj.GridBackground = this.GridBackground;
      // Color.FromArgb(0, 0, 0, 0) matches a never-assigned Color field, so a colour is copied
      // only if at least one channel is nonzero. For example, #00000000 keeps the target's colour,
      // while #00FF0000 (transparent red) and #FF808080 both replace it.
      if (this.GridLineColor != Color.FromArgb(0, 0, 0, 0))
        obj.GridLineColor = this.GridLineColor;
      // Null and the empty string both count as no image; any other text, even whitespace, is
      // copied.
      if (!string.IsNullOrEmpty(this.BackgroundImageSource))
        obj.BackgroundImageSource = this.BackgroundImageSource;

      // From here on, values are copied with no default check. An enum left at its zero value, a
      // null script or a zero port therefore overwrites whatever the target was constructed with.
      obj.BackgroundImageStretch = this.BackgroundImageStretch;
      obj.AutoResolveUris = this.AutoResolveUris;
      obj.RunModeBackground = this.RunModeBackground;
      // These lines read the backing fields rather than the properties. The getters return the
      // same fields with no extra logic, so the copied values are identical.
      obj.BadDataAdornmentDefault = this._BadDataAdornmentDefault;
      obj.PageLoadStartedScript = this._PageLoadStartedScript;
      obj.PageLoadCompleteScript = this._PageLoadCompleteScript;
      obj.ShortcutKeyFilterPattern = this._ShortcutKeyFilterPattern;
      obj.ShortcutKeyPatternToHandleHere = this._ShortcutKeyPatternToHandleHere;
      obj.ShortcutKeyPressedScript = this._ShortcutKeyPressedScript;
      obj.HostName = this.HostName;
      obj.PageName = this.PageName;
      obj.FileName = this.FileName;
      // Both ports are copied as raw ints, with no range check, so 0 or a negative number passes
      // through unchanged.
      obj.Port = this.Port;
      obj.WebPort = this.WebPort;
      obj.Domains = this.Domains;
      obj.Owner = this.Owner;
      obj.Description = this.Description;
      obj.LastEditedBy = this.LastEditedBy;
      obj.LastEditedDateTime = this.LastEditedDateTime;
      // Zoom is copied even when it is 0.0, and no range is enforced here.
      obj.Zoom = this.Zoom;
      obj.Version = this.Version;
      obj.AppVersion = this.AppVersion;
      return obj;
    }
  }
}
