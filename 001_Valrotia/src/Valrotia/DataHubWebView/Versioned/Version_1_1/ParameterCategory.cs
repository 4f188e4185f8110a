/*
 * Holds a version 1.1 group of parameters with four default flags and converts it into the
 * current-format parameter category. Conversion copies the name, then asks each contained
 * parameter to convert itself through the same interface, then copies the flags. The result is a
 * new category holding new parameter instances, in the original order.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
  public class ParameterCategory : DependencyObject, IVersionedClassConverter
  {
    #region Private fields

    string _ParameterCategoryName;

    /// <summary>
    /// Must be non-null before conversion, because ConvertToCurrent enumerates it.
    /// </summary>
    ObservableCollection<Parameter> _Parameters;

    /// <summary>
    /// These default flags are copied unchanged. Nothing in this class applies them to the
    /// individual parameters.
    /// </summary>
    bool _InitializeFromTargetPathDefault;
    bool _IsReadOnlyDefault;
    bool _IgnoreBindingErrorsDefault;
    bool _HideParameterDefault;
    
    #endregion


    #region Public accessors


    public string ParameterCategoryName
    {
      set { _ParameterCategoryName = value; }
      get { return _ParameterCategoryName; }
    }
    public ObservableCollection<Parameter> Parameters
    {
      set { _Parameters = value; }
      get { return _Parameters; }
    }
    public bool InitializeFromTargetPathDefault
    {
      set { _InitializeFromTargetPathDefault = value; }
      get { return _InitializeFromTargetPathDefault; }
    }
    public bool IsReadOnlyDefault
    {
      set { _IsReadOnlyDefault = value; }
      get { return _IsReadOnlyDefault; }
    }
    public bool IgnoreBindingErrorsDefault
    {
      set { _IgnoreBindingErrorsDefault = value; }
      get { return _IgnoreBindingErrorsDefault; }
    }
    public bool HideParameterDefault
    {
      set { _HideParameterDefault = value; }
      get { return _HideParameterDefault; }
    }

    #endregion


    #region IVersionedClassConverter interface implementation ( IVersionedClassConverter )

    Object IVersionedClassConverter.ConvertToCurrent()
    {
      DataHubWebView.ParameterCategory ParameterCategory = new global::Valrotia.DataHubWebView.ParameterCategory();

      ParameterCategory.ParameterCategoryName = ParameterCategoryName;
      // Converted parameters are added in the order they appear here. If a conversion does not
      // return a current Parameter, the as cast adds null.
      foreach (Parameter RootElement in Parameters)
        ParameterCategory.Parameters.Add(((IVersionedClassConverter)RootElement).ConvertToCurrent() as global::Valrotia.DataHubWebView.Parameter);

      ParameterCategory.InitializeFromTargetPathDefault = InitializeFromTargetPathDefault;
      ParameterCategory.IsReadOnlyDefault = IsReadOnlyDefault;
      ParameterCategory.IgnoreBindingErrorsDefault = IgnoreBindingErrorsDefault;
      ParameterCategory.HideParameterDefault = HideParameterDefault;

      return ParameterCategory;
    }


    #endregion
  }
}
