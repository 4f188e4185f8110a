/*
 * Holds an editable object's configuration in its stored version 1.1 layout and turns it into the
 * current-format configuration. Each property is a plain field-backed accessor, so a reader fills
 * the object in first and only then calls ConvertToCurrent. Conversion walks the whole tree.
 * Scalar values are copied straight across. Parameter categories, localization resources and child
 * configurations each convert themselves through the same interface, so nested children are
 * rebuilt depth-first as new current-format objects.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
  /// <summary>
  /// Derives from DependencyObject but declares no dependency properties. Every value lives in an
  /// ordinary field below, so setting a property raises no change notification for WPF bindings.
  /// </summary>
  public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
  {
    #region Private fields

    string _ControlID;
    string _ControlName;
    string _ControlNameKey;
    string _Owner;
    string _DefaultUICulture;

    string _DescriptionKey;
    string _Description;
    string _ShortDescription;

    string _Category;
    string _CategoryKey;

    string _SortKey;
    string _Folder;

    string _ConfigFileName;
    string _ControlFileName;

    ContentAlignment _DataBindingIconAlignment;

    bool _IsDTC;
    bool _IsHiddenFromDesigner;
    bool _SupportsCommonParameters;
    bool _IsContainer;

    string _InitializationString;

    /// <summary>
    /// X and Y are doubles, while Z is an int. All three are copied unchanged by the conversion.
    /// </summary>
    double _X;
    double _Y;
    int _Z;

    /// <summary>
    /// GroupX and GroupY are stored separately from X and Y, and each pair is copied as-is, with no
    /// offset applied between them.
    /// </summary>
    double _GroupX;
    double _GroupY;

    double _Width;
    double _Height;

    bool _IsLocked;

    /// <summary>
    /// ConvertToCurrent enumerates these collections, so each one must be non-null before it runs.
    /// An empty collection simply adds nothing to the new object.
    /// </summary>
    ObservableCollection<ParameterCategory> _ParameterCategories;
    ObservableCollection<LocalizationResource> _LocalizationResources;

    /// <summary>
    /// Holds configurations of this same version 1.1 type, which is what makes the conversion
    /// recursive.
    /// </summary>
    ObservableCollection<EditableObjectConfig> _Children;

    string _HelpFileName;

    string _HostingDynamicElementName;

    string _LastEditedBy;
    /// <summary>
    /// Kept as a string and copied verbatim. Nothing here parses it or converts it to a date.
    /// </summary>
    string _LastEditedDateTime;

    /// <summary>
    /// Copied unchanged by the conversion, so the converted object carries whatever value was
    /// stored here rather than a new one.
    /// </summary>
    string _Version;


    #endregion


    #region Public accessors


    public string ControlID
    {
      set { _ControlID = value; }
      get { return _ControlID; }
    }
    public string ControlName
    {
      set { _ControlName = value; }
      get { return _ControlName; }
    }
    public string ControlNameKey
    {
      set { _ControlNameKey = value; }
      get { return _ControlNameKey; }
    }
    public string Owner
    {
      set { _Owner = value; }
      get { return _Owner; }
    }
    public string DefaultUICulture
    {
      set { _DefaultUICulture = value; }
      get { return _DefaultUICulture; }
    }
    public string DescriptionKey
    {
      set { _DescriptionKey = value; }
      get { return _DescriptionKey; }
    }
    public string Description
    {
      set { _Description = value; }
      get { return _Description; }
    }
    public string ShortDescription
    {
      set { _ShortDescription = value; }
      get { return _ShortDescription; }
    }
    public string Category
    {
      set { _Category = value; }
      get { return _Category; }
    }
    public string CategoryKey
    {
      set { _CategoryKey = value; }
      get { return _CategoryKey; }
    }
    public string SortKey
    {
      set { _SortKey = value; }
      get { return _SortKey; }
    }
    public string Folder
    {
      set { _Folder = value; }
      get { return _Folder; }
    }
    public string ConfigFileName
    {
      set { _ConfigFileName = value; }
      get { return _ConfigFileName; }
    }
    public string ControlFileName
    {
      set { _ControlFileName = value; }
      get { return _ControlFileName; }
    }
    public ContentAlignment DataBindingIconAlignment
    {
      set { _DataBindingIconAlignment = value; }
      get { return _DataBindingIconAlignment; }
    }
    public bool IsDTC
    {
      set { _IsDTC = value; }
      get { return _IsDTC; }
    }
    public bool IsHiddenFromDesigner
    {
      set { _IsHiddenFromDesigner = value; }
      get { return _IsHiddenFromDesigner; }
    }
    public bool SupportsCommonParameters
    {
      set { _SupportsCommonParameters = value;}
      get { return _SupportsCommonParameters;}
    }
    public bool IsContainer
    {
      set { _IsContainer = value; }
      get { return _IsContainer; }
    }
    public string InitializationString
    {
      set { _InitializationString = value; }
      get { return _InitializationString; }
    }
    public double X
    {
      set { _X = value; }
      get { return _X; }
    }
    public double Y
    {
      set { _Y = value; }
      get { return _Y; }
    }
    public int Z
    {
      set { _Z = value; }
      get { return _Z; }
    }
    public double GroupX
    {
      set { _GroupX = value; }
      get { return _GroupX; }
    }
    public double GroupY
    {
      set { _GroupY = value; }
      get { return _GroupY; }
    }
    public double Width
    {
      set { _Width = value; }
      get { return _Width; }
    }
    public double Height
    {
      set { _Height = value; }
      get { return _Height; }
    }
    public bool IsLocked
    {
      set { _IsLocked = value; }
      get { return _IsLocked; }
    }
    public ObservableCollection<ParameterCategory> ParameterCategories
    {
      set { _ParameterCategories = value;}
      get { return _ParameterCategories;}
    }
    public ObservableCollection<LocalizationResource> LocalizationResources
    {
      set { _LocalizationResources = value; }
      get { return _LocalizationResources; }
    }
    public ObservableCollection<EditableObjectConfig> Children
    {
      set { _Children = value; }
      get { return _Children; }
    }
    public string HelpFileName
    { 
      set { _HelpFileName = value; } 
      get { return _HelpFileName; } 
    }
    public string HostingDynamicElementName
    {
      set { _HostingDynamicElementName = value; }
      get { return _HostingDynamicElementName; }
    }
    public string LastEditedBy
    {
      set { _LastEditedBy = value; }
      get { return _LastEditedBy; }
    }
    public string LastEditedDateTime
    {
      set { _LastEditedDateTime = value; }
      get { return _LastEditedDateTime; }
    }
    public string Version
    {
      set { _Version = value; }
      get { return _Version; }
    }

    #endregion


    #region IVersionedClassConverter interface implementation ( IVersionedClassConverter )

    /// <summary>
    /// Builds a new current-format object and copies every field across. The old object is never
    /// changed.
    /// </summary>
    Object IVersionedClassConverter.ConvertToCurrent()
    {
      // The fully qualified name is needed because this namespace declares its own
      // EditableObjectConfig. The loops below only call Add, so the new object's collections must
      // already exist when it is constructed.
      DataHubWebView.EditableObjectConfig ScriptConfig = new global::Valrotia.DataHubWebView.EditableObjectConfig();

      // Strings are copied by reference. Because strings are immutable, neither object can change
      // the other through these values.
      ScriptConfig.ControlID = ControlID;
      ScriptConfig.ControlName = ControlName;
      ScriptConfig.ControlNameKey = ControlNameKey;
      ScriptConfig.Owner = Owner;
      ScriptConfig.DefaultUICulture = DefaultUICulture;
      ScriptConfig.DescriptionKey = DescriptionKey;
      ScriptConfig.Description = Description;
      ScriptConfig.ShortDescription = ShortDescription;
      ScriptConfig.Category = Category;
      ScriptConfig.CategoryKey = CategoryKey;
      ScriptConfig.SortKey = SortKey;
      ScriptConfig.Folder = Folder;
      ScriptConfig.ConfigFileName = ConfigFileName;
      ScriptConfig.ControlFileName = ControlFileName;
      ScriptConfig.DataBindingIconAlignment = DataBindingIconAlignment;
      ScriptConfig.IsDTC = IsDTC;
      ScriptConfig.IsHiddenFromDesigner = IsHiddenFromDesigner;
      ScriptConfig.SupportsCommonParameters = SupportsCommonParameters;
      ScriptConfig.IsContainer = IsContainer;
      ScriptConfig.InitializationString = InitializationString;
      ScriptConfig.GroupX = GroupX;
      ScriptConfig.GroupY = GroupY;
      ScriptConfig.X = X;
      ScriptConfig.Y = Y;
      ScriptConfig.Z = Z;
      ScriptConfig.Width = Width;
      ScriptConfig.Height = Height;
      ScriptConfig.IsLocked = IsLocked;

      // Each category converts itself, and that in turn converts its parameters. If a converted
      // item is not the current ParameterCategory, the as cast yields null instead of throwing,
      // and that null is what gets added.
      foreach (ParameterCategory Param in ParameterCategories)
        ScriptConfig.ParameterCategories.Add(((IVersionedClassConverter)Param).ConvertToCurrent() as global::Valrotia.DataHubWebView.ParameterCategory);

      foreach (LocalizationResource LocalRes in LocalizationResources)
        ScriptConfig.LocalizationResources.Add(((IVersionedClassConverter)LocalRes).ConvertToCurrent() as global::Valrotia.DataHubWebView.LocalizationResource);

      // Each child runs this same method. A tree three levels deep therefore yields three levels
      // of new objects, and no version 1.1 child is placed in the new tree.
      foreach (EditableObjectConfig Child in Children)
        ScriptConfig.Children.Add(((IVersionedClassConverter)Child).ConvertToCurrent() as global::Valrotia.DataHubWebView.EditableObjectConfig);

      ScriptConfig.HelpFileName = HelpFileName;
      ScriptConfig.HostingDynamicElementName = HostingDynamicElementName;
      ScriptConfig.LastEditedBy = LastEditedBy;
      ScriptConfig.LastEditedDateTime = LastEditedDateTime; ;
      ScriptConfig.Version = Version;
      
      // The declared return type is Object, so callers cast the result to the current
      // EditableObjectConfig.
      return ScriptConfig;
    }


    #endregion
  }
}
