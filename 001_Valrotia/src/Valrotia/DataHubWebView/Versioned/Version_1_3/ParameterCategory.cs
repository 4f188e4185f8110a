/*
 * Holds one version 1.3 parameter category, made up of a name, its parameters and four default
 * flags, and converts it to the current ParameterCategory. Conversion creates the new object,
 * copies the name, converts every parameter through its own IVersionedClassConverter, then copies
 * the flags.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
  public class ParameterCategory : DependencyObject , IVersionedClassConverter
  {
    /// <summary>
    /// Fields start null or false. Parameters in particular must be assigned before conversion, or
    /// the foreach below throws NullReferenceException.
    /// </summary>
    private string _ParameterCategoryName;
    private ObservableCollection<Parameter> _Parameters;
    private bool _InitializeFromTargetPathDefault;
    private bool _IsReadOnlyDefault;
    private bool _IgnoreBindingErrorsDefault;
    private bool _HideParameterDefault;

    public string ParameterCategoryName
    {
      get
      {
        return this._ParameterCategoryName;
      }
      set
      {
        this._ParameterCategoryName = value;
      }
    }

    public ObservableCollection<Parameter> Parameters
    {
      get
      {
        return this._Parameters;
      }
      set
      {
        this._Parameters = value;
      }
    }

    public bool InitializeFromTargetPathDefault
    {
      get
      {
        return this._InitializeFromTargetPathDefault;
      }
      set
      {
        this._InitializeFromTargetPathDefault = value;
      }
    }

    public bool IsReadOnlyDefault
    {
      get
      {
        return this._IsReadOnlyDefault;
      }
      set
      {
        this._IsReadOnlyDefault = value;
      }
    }

    public bool IgnoreBindingErrorsDefault
    {
      get
      {
        return this._IgnoreBindingErrorsDefault;
      }
      set
      {
        this._IgnoreBindingErrorsDefault = value;
      }
    }

    public bool HideParameterDefault
    {
      get
      {
        return this._HideParameterDefault;
      }
      set
      {
        this._HideParameterDefault = value;
      }
    }

    /// <summary>
    /// Reachable only through the interface. It returns object, which EditableObjectConfig's
    /// conversion narrows with an as cast.
    /// </summary>
    object IVersionedClassConverter.ConvertToCurrent()
    {
        Valrotia.DataHubWebView.ParameterCategory parameterCategory = new Valrotia.DataHubWebView.ParameterCategory();
        parameterCategory.ParameterCategoryName = this.ParameterCategoryName;
        // Parameters are converted one by one and appended in order. A conversion that returns
        // some other type becomes a null entry through the as cast rather than an exception.
        foreach (Parameter parameter in this.Parameters)
          parameterCategory.Parameters.Add(((IVersionedClassConverter) parameter).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
        // The four defaults are plain booleans assigned after construction, so whatever the
        // current type's constructor set is overwritten by these stored values.
        parameterCategory.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
        parameterCategory.IsReadOnlyDefault = this.IsReadOnlyDefault;
        parameterCategory.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
        parameterCategory.HideParameterDefault = this.HideParameterDefault;
        return (object) parameterCategory;
    }
  }
}
