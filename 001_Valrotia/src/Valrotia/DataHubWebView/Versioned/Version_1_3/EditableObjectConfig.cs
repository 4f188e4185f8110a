/*
 * Holds one version 1.3 editable control description as a tree of plain fields, and converts it
 * into the current EditableObjectConfig type. Each setting lives in a private field behind a
 * pass-through property, so reading and writing run no checks and have no side effects.
 * ConvertToCurrent builds a new current-type object and copies every scalar setting across. It
 * then walks the three collections and converts each element through that element's own
 * IVersionedClassConverter implementation, recursing into Children. Nothing here creates the
 * collections, so they must be populated before conversion is called.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
  /// <summary>
  /// Derives from DependencyObject but registers no dependency properties. All state sits in
  /// ordinary fields, so setting a property raises no change notification.
  /// </summary>
  public class EditableObjectConfig : DependencyObject , IVersionedClassConverter
  {
    /// <summary>
    /// None of these backing fields is initialized here. Strings and collections start null, and
    /// numbers and flags start at zero or false until a reader or caller assigns them.
    /// </summary>
    private string _ControlID;
    private string _ControlName;
    private string _ControlNameKey;
    private string _Owner;
    private string _DefaultUICulture;
    private string _DescriptionKey;
    private string _Description;
    private string _ShortDescription;
    private string _Category;
    private string _CategoryKey;
    private string _SortKey;
    private string _Folder;
    private string _ConfigFileName;
    private string _ControlFileName;
    /// <summary>
    /// Assigned directly to the current object in ConvertToCurrent, with no mapping between enum
    /// values.
    /// </summary>
    private ContentAlignment _DataBindingIconAlignment;
    private bool _IsDTC;
    private bool _IsHiddenFromDesigner;
    private bool _SupportsCommonParameters;
    private bool _IsContainer;
    private string _InitializationString;
    /// <summary>
    /// X and Y are doubles while Z is an int. These and GroupX and GroupY are copied verbatim, with
    /// no rounding or offsetting.
    /// </summary>
    private double _X;
    private double _Y;
    private int _Z;
    private double _GroupX;
    private double _GroupY;
    private double _Width;
    private double _Height;
    private bool _IsLocked;
    /// <summary>
    /// The three collections stay null unless assigned. ConvertToCurrent enumerates each with
    /// foreach, which throws NullReferenceException on a null collection, so an instance with any
    /// collection unset cannot be converted.
    /// </summary>
    private ObservableCollection<ParameterCategory> _ParameterCategories;
    private ObservableCollection<LocalizationResource> _LocalizationResources;
    /// <summary>
    /// Self-referencing list that makes this type a tree; conversion recurses down it one call per
    /// nesting level.
    /// </summary>
    private ObservableCollection<EditableObjectConfig> _Children;
    private string _HelpFileName;
    private string _HostingDynamicElementName;
    private string _LastEditedBy;
    /// <summary>
    /// Kept as text rather than a DateTime and copied as text, so no parsing or culture handling
    /// happens during conversion.
    /// </summary>
    private string _LastEditedDateTime;
    private string _Version;

    /// <summary>
    /// Every property below is a direct get/set over its field with no validation, so null or empty
    /// values pass straight through to the converted object.
    /// </summary>
    public string ControlID
    {
      get
      {
        return this._ControlID;
      }
      set
      {
        this._ControlID = value;
      }
    }

    public string ControlName
    {
      get
      {
        return this._ControlName;
      }
      set
      {
        this._ControlName = value;
      }
    }

    public string ControlNameKey
    {
      get
      {
        return this._ControlNameKey;
      }
      set
      {
        this._ControlNameKey = value;
      }
    }

    public string Owner
    {
      get
      {
        return this._Owner;
      }
      set
      {
        this._Owner = value;
      }
    }

    public string DefaultUICulture
    {
      get
      {
        return this._DefaultUICulture;
      }
      set
      {
        this._DefaultUICulture = value;
      }
    }

    public string DescriptionKey
    {
      get
      {
        return this._DescriptionKey;
      }
      set
      {
        this._DescriptionKey = value;
      }
    }

    public string Description
    {
      get
      {
        return this._Description;
      }
      set
      {
        this._Description = value;
      }
    }

    public string ShortDescription
    {
      get
      {
        return this._ShortDescription;
      }
      set
      {
        this._ShortDescription = value;
      }
    }

    public string Category
    {
      get
      {
        return this._Category;
      }
      set
      {
        this._Category = value;
      }
    }

    public string CategoryKey
    {
      get
      {
        return this._CategoryKey;
      }
      set
      {
        this._CategoryKey = value;
      }
    }

    public string SortKey
    {
      get
      {
        return this._SortKey;
      }
      set
      {
        this._SortKey = value;
      }
    }

    public string Folder
    {
      get
      {
        return this._Folder;
      }
      set
      {
        this._Folder = value;
      }
    }

    public string ConfigFileName
    {
      get
      {
        return this._ConfigFileName;
      }
      set
      {
        this._ConfigFileName = value;
      }
    }

    public string ControlFileName
    {
      get
      {
        return this._ControlFileName;
      }
      set
      {
        this._ControlFileName = value;
      }
    }

    public ContentAlignment DataBindingIconAlignment
    {
      get
      {
        return this._DataBindingIconAlignment;
      }
      set
      {
        this._DataBindingIconAlignment = value;
      }
    }

    public bool IsDTC
    {
      get
      {
        return this._IsDTC;
      }
      set
      {
        this._IsDTC = value;
      }
    }

    public bool IsHiddenFromDesigner
    {
      get
      {
        return this._IsHiddenFromDesigner;
      }
      set
      {
        this._IsHiddenFromDesigner = value;
      }
    }

    public bool SupportsCommonParameters
    {
      get
      {
        return this._SupportsCommonParameters;
      }
      set
      {
        this._SupportsCommonParameters = value;
      }
    }

    public bool IsContainer
    {
      get
      {
        return this._IsContainer;
      }
      set
      {
        this._IsContainer = value;
      }
    }

    public string InitializationString
    {
      get
      {
        return this._InitializationString;
      }
      set
      {
        this._InitializationString = value;
      }
    }

    public double X
    {
      get
      {
        return this._X;
      }
      set
      {
        this._X = value;
      }
    }

    public double Y
    {
      get
      {
        return this._Y;
      }
      set
      {
        this._Y = value;
      }
    }

    public int Z
    {
      get
      {
        return this._Z;
      }
      set
      {
        this._Z = value;
      }
    }

    public double GroupX
    {
      get
      {
        return this._GroupX;
      }
      set
      {
        this._GroupX = value;
      }
    }

    public double GroupY
    {
      get
      {
        return this._GroupY;
      }
      set
      {
        this._GroupY = value;
      }
    }

    public double Width
    {
      get
      {
        return this._Width;
      }
      set
      {
        this._Width = value;
      }
    }

    public double Height
    {
      get
      {
        return this._Height;
      }
      set
      {
        this._Height = value;
      }
    }

    public bool IsLocked
    {
      get
      {
        return this._IsLocked;
      }
      set
      {
        this._IsLocked = value;
      }
    }

    public ObservableCollection<ParameterCategory> ParameterCategories
    {
      get
      {
        return this._ParameterCategories;
      }
      set
      {
        this._ParameterCategories = value;
      }
    }

    public ObservableCollection<LocalizationResource> LocalizationResources
    {
      get
      {
        return this._LocalizationResources;
      }
      set
      {
        this._LocalizationResources = value;
      }
    }

    public ObservableCollection<EditableObjectConfig> Children
    {
      get
      {
        return this._Children;
      }
      set
      {
        this._Children = value;
      }
    }

    public string HelpFileName
    {
      get
      {
        return this._HelpFileName;
      }
      set
      {
        this._HelpFileName = value;
      }
    }

    public string HostingDynamicElementName
    {
      get
      {
        return this._HostingDynamicElementName;
      }
      set
      {
        this._HostingDynamicElementName = value;
      }
    }

    public string LastEditedBy
    {
      get
      {
        return this._LastEditedBy;
      }
      set
      {
        this._LastEditedBy = value;
      }
    }

    public string LastEditedDateTime
    {
      get
      {
        return this._LastEditedDateTime;
      }
      set
      {
        this._LastEditedDateTime = value;
      }
    }

    public string Version
    {
      get
      {
        return this._Version;
      }
      set
      {
        this._Version = value;
      }
    }

    /// <summary>
    /// This is an explicit interface implementation, so it can only be reached through an
    /// IVersionedClassConverter reference. That is why the loops below cast each element before
    /// calling it. It returns object, and callers cast the result to the current
    /// EditableObjectConfig.
    /// </summary>
    object IVersionedClassConverter.ConvertToCurrent()
    {
        // The fully qualified name separates the current type from this versioned class of the
        // same short name. The loops below call Add on its collections, so they must already exist
        // once construction finishes.
        Valrotia.DataHubWebView.EditableObjectConfig editableObjectConfig = new Valrotia.DataHubWebView.EditableObjectConfig();
        // Scalars are copied first. Strings are references, so both objects end up holding the
        // same immutable string instances.
        editableObjectConfig.ControlID = this.ControlID;
        editableObjectConfig.ControlName = this.ControlName;
        editableObjectConfig.ControlNameKey = this.ControlNameKey;
        editableObjectConfig.Owner = this.Owner;
        editableObjectConfig.DefaultUICulture = this.DefaultUICulture;
        editableObjectConfig.DescriptionKey = this.DescriptionKey;
        editableObjectConfig.Description = this.Description;
        editableObjectConfig.ShortDescription = this.ShortDescription;
        editableObjectConfig.Category = this.Category;
        editableObjectConfig.CategoryKey = this.CategoryKey;
        editableObjectConfig.SortKey = this.SortKey;
        editableObjectConfig.Folder = this.Folder;
        editableObjectConfig.ConfigFileName = this.ConfigFileName;
        editableObjectConfig.ControlFileName = this.ControlFileName;
        editableObjectConfig.DataBindingIconAlignment = this.DataBindingIconAlignment;
        editableObjectConfig.IsDTC = this.IsDTC;
        editableObjectConfig.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
        editableObjectConfig.SupportsCommonParameters = this.SupportsCommonParameters;
        editableObjectConfig.IsContainer = this.IsContainer;
        editableObjectConfig.InitializationString = this.InitializationString;
        editableObjectConfig.GroupX = this.GroupX;
        editableObjectConfig.GroupY = this.GroupY;
        editableObjectConfig.X = this.X;
        editableObjectConfig.Y = this.Y;
        editableObjectConfig.Z = this.Z;
        editableObjectConfig.Width = this.Width;
        editableObjectConfig.Height = this.Height;
        editableObjectConfig.IsLocked = this.IsLocked;
        // Each category converts itself. If the result is not the current ParameterCategory, the
        // as cast yields null instead of throwing, and that null is added as an element.
        foreach (ParameterCategory parameterCategory in this.ParameterCategories)
          editableObjectConfig.ParameterCategories.Add(((IVersionedClassConverter) parameterCategory).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
        // Same pattern for localization resources; items are appended in enumeration order, so
        // their order is preserved.
        foreach (LocalizationResource localizationResource in this.LocalizationResources)
          editableObjectConfig.LocalizationResources.Add(((IVersionedClassConverter) localizationResource).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);
        // Recursive step: each child's ConvertToCurrent converts its own categories, resources and
        // children before returning. For a root with one child that has one grandchild, the calls
        // nest root, child, grandchild, and the grandchild finishes first.
        foreach (EditableObjectConfig child in this.Children)
          editableObjectConfig.Children.Add(((IVersionedClassConverter) child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);
        // The help, hosting and edit-history strings are carried over as stored. Version keeps its
        // old text and is not rewritten to name the current version.
        editableObjectConfig.HelpFileName = this.HelpFileName;
        editableObjectConfig.HostingDynamicElementName = this.HostingDynamicElementName;
        editableObjectConfig.LastEditedBy = this.LastEditedBy;
        editableObjectConfig.LastEditedDateTime = this.LastEditedDateTime;
        editableObjectConfig.Version = this.Version;
        return (object) editableObjectConfig;
    }
  }
}
