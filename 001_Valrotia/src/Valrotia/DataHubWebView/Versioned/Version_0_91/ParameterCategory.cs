/*
 * Holds a version 0.91 parameter category and converts it to the current ParameterCategory type by
 * copying its name and default flags and converting each contained Parameter through that
 * Parameter's own IVersionedClassConverter implementation.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;


namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
  /// <summary>
  /// Contains lists of Parameters, which represents the static information about the editable portion of a dynamic control. 
  /// This data is serialized to disk only.
  /// </summary>
  public class ParameterCategory : DependencyObject, IVersionedClassConverter
  {
    public string ParameterCategoryName { get; set; }
    public ObservableCollection<Parameter> Parameters { get; set; }

    /// <summary>
    /// These four flags are copied unchanged by ConvertToCurrent.
    /// </summary>
    public bool InitializeFromTargetPathDefault { get; set; }
    public bool IsReadOnlyDefault { get; set; }
    public bool IgnoreBindingErrorsDefault { get; set; }
    public bool HideParameterDefault { get; set; }

    object IVersionedClassConverter.ConvertToCurrent()
    {
      Valrotia.DataHubWebView.ParameterCategory newVersion = new Valrotia.DataHubWebView.ParameterCategory();
      newVersion.ParameterCategoryName = this.ParameterCategoryName;
      // Parameters must not be null here, or the loop throws; items are converted in order, so the
      // new collection keeps the original parameter order.
      foreach (Parameter p in this.Parameters)
        newVersion.Parameters.Add(((IVersionedClassConverter)p).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);

      newVersion.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
      newVersion.IsReadOnlyDefault = this.IsReadOnlyDefault;
      newVersion.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
      newVersion.HideParameterDefault = this.HideParameterDefault;

      return newVersion;
    }
  }
}
