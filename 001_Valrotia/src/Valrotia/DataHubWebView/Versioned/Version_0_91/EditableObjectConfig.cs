using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using System.ComponentModel;

namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
  /// <summary>
  /// Represents the static information about the editable portion of a dynamic control. This data is serialized to disk only.
  /// </summary>
  public class EditableObjectConfig : DependencyObject, IVersionedClassConverter
  {
    /// <summary>
    /// The ID for the control, which is usually the ID related to a built-in control, but might be something different if this config defines a dynamic control.
    /// </summary>
    public string ControlID { get; set; }

    public string ControlName { get; set; }
    public string ControlNameKey { get; set; }
    public string Owner { get; set; }
    public string DefaultUICulture { get; set; }

    public string DescriptionKey { get; set; }
    public string Description { get; set; }
    public string Category { get; set; }
    public string CategoryKey { get; set; }
    public string Folder { get; set; }
    public string ConfigFileName { get; set; }
    public string ControlFileName { get; set; }
    public bool IsDTC { get; set; }

    public bool IsHiddenFromDesigner { get; set; }

    public bool SupportsCommonParameters { get; set; }
    public bool IsContainer { get; set; }
    //HtmlPanel Initialization
    public string InitializationString { get; set; }
    public double X { get; set; }
    public double Y { get; set; }
    public int Z { get; set; }    
    public double GroupX { get; set; }
    public double GroupY { get; set; }
    public double Width { get; set; }
    public double Height { get; set; }
    public ObservableCollection<ParameterCategory> ParameterCategories { get; set; }
    public ObservableCollection<LocalizationResource> LocalizationResources { get; set; }

    public ObservableCollection<EditableObjectConfig> Children { get; set; }

    public string HelpFileName { get; set; }

    public string HostingDynamicElementName { get; set; }

    /// <summary>
    /// Gets or sets a string representing the name of the person who last edited this configuration file.
    /// </summary>
    public string LastEditedBy { get; set; }

    /// <summary>
    /// Gets or sets a string representing the last date/time this configuration file was edited.
    /// </summary>
    public string LastEditedDateTime { get; set; }

    /// <summary>
    /// Gets or sets the DataHubWebView Version of this configuration file.
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Builds the current-format config from this older one, copying each field that both formats
    /// share and filling the ones the old format lacks with fixed defaults. Nested child configs
    /// are converted recursively, so the whole tree is upgraded in one call.
    /// </summary>
    object IVersionedClassConverter.ConvertToCurrent()
    {
      Valrotia.DataHubWebView.EditableObjectConfig newVersion = new Valrotia.DataHubWebView.EditableObjectConfig();
      newVersion.ControlID = this.ControlID;
      newVersion.ControlName = this.ControlName;
      newVersion.ControlNameKey = this.ControlNameKey;
      newVersion.Owner = this.Owner;
      newVersion.DefaultUICulture = this.DefaultUICulture;

      newVersion.Description = this.Description;
      // The old format has no short description, so an empty string is written instead of leaving
      // it unset.
      newVersion.ShortDescription = string.Empty;

      newVersion.DescriptionKey = this.DescriptionKey;
      newVersion.Category = this.Category;
      newVersion.CategoryKey = this.CategoryKey;
      // The old format has no sort key, so every converted control starts with an empty one.
      newVersion.SortKey = string.Empty;   

      newVersion.Folder = this.Folder;
      newVersion.ConfigFileName = this.ConfigFileName;
      newVersion.ControlFileName = this.ControlFileName;
      newVersion.DataBindingIconAlignment = Controls.ContentAlignment.TopRight;  //Default used since it does not exist in the converted version.

      newVersion.IsDTC = this.IsDTC;
      newVersion.IsHiddenFromDesigner = this.IsHiddenFromDesigner;
      newVersion.SupportsCommonParameters = this.SupportsCommonParameters;
      newVersion.IsContainer = this.IsContainer;
      newVersion.InitializationString = this.InitializationString;
      newVersion.GroupX = this.GroupX;
      newVersion.GroupY = this.GroupY;
      newVersion.X = this.X;
      newVersion.Y = this.Y;
      newVersion.Z = this.Z;
      newVersion.Width = this.Width;
      newVersion.Height = this.Height;

      // Always cleared, whatever was saved, so every converted control can be edited again.
      newVersion.IsLocked = false;    //Control should be editable by the control adapter

      // Throws if ParameterCategories is null, so a deserialized old config must always have the
      // collection present, even when it is empty. A converter result of the wrong type is added
      // as null through the cast.
      foreach (ParameterCategory p in this.ParameterCategories)
        newVersion.ParameterCategories.Add(((IVersionedClassConverter)p).ConvertToCurrent() as Valrotia.DataHubWebView.ParameterCategory);
      // Same rule as for parameter categories: the collection must not be null, and each resource
      // converts itself.
      foreach (LocalizationResource p in this.LocalizationResources)
        newVersion.LocalizationResources.Add(((IVersionedClassConverter)p).ConvertToCurrent() as Valrotia.DataHubWebView.LocalizationResource);

      // Recursion depth follows the nesting depth of the saved children, and Children must not be
      // null at any level.
      foreach (EditableObjectConfig child in Children)
        newVersion.Children.Add(((IVersionedClassConverter)child).ConvertToCurrent() as Valrotia.DataHubWebView.EditableObjectConfig);

      newVersion.HelpFileName = this.HelpFileName;
      newVersion.HostingDynamicElementName = this.HostingDynamicElementName;

      //Optional Fields
      newVersion.LastEditedBy = this.LastEditedBy;
      newVersion.LastEditedDateTime = this.LastEditedDateTime;
      newVersion.Version = this.Version;

      return newVersion;
    }
  }
}
