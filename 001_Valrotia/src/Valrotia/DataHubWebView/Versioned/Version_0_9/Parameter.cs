/*
 * Describes one control parameter as stored in the 0.9 format, with its value, binding expressions
 * and editor settings, and upgrades it to the current Parameter. ConvertToCurrent copies the plain
 * fields across directly and copies each nullable flag only when it has a value. Options the 0.9
 * format does not carry get fixed values. The properties are simple field-backed accessors without
 * change notification.
 */
using Valrotia.DataHubWebView.Controls;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
  {
  public class Parameter : DependencyObject, Valrotia.DataHubWebView.IVersionedClassConverter
    {
    private string _ParameterName;
    private object _Value;
    private ParameterBindingType _BindingType;
    private string _SimpleBindingExpression;
    private string _PointBindingExpression;
    private string _ScriptBindingExpression;
    private DataHubPointAttributes _DataPointAttribute;
    private bool _ValueIsNumeric;
    private bool _ValueSupportsVQT;
    private string _Default;
    /// <summary>
    /// The four nullable flags separate a flag that was not stored from an explicit false; null
    /// means the upgrade leaves the current Parameter's own default for that option.
    /// </summary>
    private bool? _InitializeFromTargetPath;
    private bool? _IsReadOnly;
    private string _TargetPath;
    private string _EditorType;
    private string _EditorTypeClass;
    private bool? _IgnoreBindingErrors;
    private bool? _HideParameter;
    /// <summary>
    /// IsCommonParameter is a plain bool, so unlike the nullable flags it is always copied, false
    /// included.
    /// </summary>
    private bool _IsCommonParameter;

    public string ParameterName
        {
        get { return _ParameterName; }
        set { _ParameterName = value; }
        }

    public object Value
        {
        get { return _Value; }
        set { _Value = value; }
        }

    public ParameterBindingType BindingType
        {
        get { return _BindingType; }
        set { _BindingType = value; }
        }

    public string SimpleBindingExpression
        {
        get { return _SimpleBindingExpression; }
        set { _SimpleBindingExpression = value; }
        }

    public string PointBindingExpression
        {
        get { return _PointBindingExpression; }
        set { _PointBindingExpression = value; }
        }

    public string ScriptBindingExpression
        {
        get { return _ScriptBindingExpression; }
        set { _ScriptBindingExpression = value; }
        }

    public DataHubPointAttributes DataPointAttribute
        {
        get { return _DataPointAttribute; }
        set { _DataPointAttribute = value; }
        }

    public bool ValueIsNumeric
        {
        get { return _ValueIsNumeric; }
        set { _ValueIsNumeric = value; }
        }

    public bool ValueSupportsVQT
        {
        get { return _ValueSupportsVQT; }
        set { _ValueSupportsVQT = value; }
        }

    public string Default
        {
        get { return _Default; }
        set { _Default = value; }
        }

    public bool? InitializeFromTargetPath
        {
        get { return _InitializeFromTargetPath; }
        set { _InitializeFromTargetPath = value; }
        }

    public bool? IsReadOnly
        {
        get { return _IsReadOnly; }
        set { _IsReadOnly = value; }
        }

    public string TargetPath
        {
        get { return _TargetPath; }
        set { _TargetPath = value; }
        }

    public string EditorType
        {
        get { return _EditorType; }
        set { _EditorType = value; }
        }

    public string EditorTypeClass
        {
        get { return _EditorTypeClass; }
        set { _EditorTypeClass = value; }
        }

    public bool? IgnoreBindingErrors
        {
        get { return _IgnoreBindingErrors; }
        set { _IgnoreBindingErrors = value; }
        }

    public bool? HideParameter
        {
        get { return _HideParameter; }
        set { _HideParameter = value; }
        }

    public bool IsCommonParameter
        {
        get { return _IsCommonParameter; }
        set { _IsCommonParameter = value; }
        }

    /// <summary>
    /// Explicit interface implementation, so it runs only through an IVersionedClassConverter cast;
    /// it returns the new Parameter typed as object.
    /// </summary>
    object Valrotia.DataHubWebView.IVersionedClassConverter.ConvertToCurrent()
      {
       /* The upgrader needs to parse this, at least the method signature */
         
         Valrotia.DataHubWebView.Parameter result;
         result = new Valrotia.DataHubWebView.Parameter();
         // Straight copies with no checks, so null strings and default enum or bool values pass
         // through unchanged.
         result.BindingType                   = this.BindingType;
         result.Default                       = this.Default;
         result.TargetPath                    = this.TargetPath;
         result.ParameterName                 = this.ParameterName;
         result.Value                         = this.Value;
         result.SimpleBindingExpression       = this.SimpleBindingExpression;
         result.PointBindingExpression        = this.PointBindingExpression;
         result.ScriptBindingExpression       = this.ScriptBindingExpression;
         result.DataPointAttribute            = this.DataPointAttribute;
         result.ValueIsNumeric                = this.ValueIsNumeric;
         result.ValueSupportsVQT              = this.ValueSupportsVQT;
         result.EditorType                    = this.EditorType;
         result.EditorTypeClass               = this.EditorTypeClass;
         result.IsCommonParameter             = this.IsCommonParameter;   
         // No 0.9 field maps to this, so it is set to an empty string rather than left to the new
         // object's default.
         result.EditorItemsSourceParameterName = string.Empty; 
         
         /*
         * General Upgrades
         */
         
         result.WriteWhenBindingTypeIsNone    = true;
         
         // Together with WriteWhenBindingTypeIsNone above, these fix the write behaviour for every
         // upgraded parameter: expanded editors are on, and neither the never-write nor the
         // always-write override is set.
         result.UseExpandedEditors            = true;
         result.NeverWrite                    = false;
         result.AlwaysWrite                   = false;

         /* Bindable by default */
         result.IsBindable                    = true;

         // Only a stored true or false is copied; null keeps the new Parameter's own default.
         if ( this.InitializeFromTargetPath.HasValue )
            result.InitializeFromTargetPath = this.InitializeFromTargetPath.Value;
            
         // Set to false unconditionally, like the three initialization options after IsReadOnly
         // below, since the 0.9 class holds none of them.
         result.TargetPathUsesCustomAttachedProperties = false;
         
         // For example, a stored IsReadOnly of null leaves result.IsReadOnly at whatever the new
         // Parameter starts with, while a stored false is written through and overrides that
         // default.
         if ( this.IsReadOnly.HasValue )
            result.IsReadOnly = this.IsReadOnly.Value;
            
         result.InitializeOnSecondPass = false;
         result.ResetToDefaultWhenEditorInitializes = false;
         result.InitializeEditorToReadOnly = false;
            
         // Same rule as above: IgnoreBindingErrors and HideParameter are copied only when the
         // stored value is not null.
         if ( this.IgnoreBindingErrors.HasValue )
            result.IgnoreBindingErrors = this.IgnoreBindingErrors.Value;
            
         if ( this.HideParameter.HasValue )
           result.HideParameter = this.HideParameter.Value;

        return result;
      }
   }
  }
