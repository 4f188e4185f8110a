using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_1_0
{
    #region Parameter

    /// <summary>
    /// This is a replacement class for Parameter that uses basic types instead of 
    /// type that have been refactored.
    /// </summary>
    public class Parameter : DependencyObject, IVersionedClassConverter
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
        private bool _WriteWhenBindingTypeIsNone;
        private string _Default;
        private bool? _InitializeFromTargetPath;
        private bool _InitializeOnSecondPass;
        private bool? _IsReadOnly;
        private bool _InitializeEditorToReadOnly;
        private bool _ResetToDefaultWhenEditorInitializes;
        private bool _AlwaysWrite;
        private bool _NeverWrite;
        private string _TargetPath;
        private bool _TargetPathUsesCustomAttachedProperties;
        private string _EditorType;
        private string _EditorTypeClass;
        private string _EditorItemsSourceParameterName;
        private bool _UseExpandedEditors;
        private bool? _IgnoreBindingErrors;
        private bool? _HideParameter;        
        private bool _IsCommonParameter;        

        /// <summary>
        /// Converts the legacy Parameter to the latest version of Parameter
        /// </summary>
        /// <returns></returns>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // A new current Parameter is built on every call; nothing is cached, so converting
            // twice yields two separate objects.
            Valrotia.DataHubWebView.Parameter param = new Valrotia.DataHubWebView.Parameter();
            param.ParameterName = ParameterName;
            param.Value = Value;
            param.BindingType = BindingType;
            param.SimpleBindingExpression = SimpleBindingExpression;
            param.PointBindingExpression = PointBindingExpression;
            param.ScriptBindingExpression = ScriptBindingExpression;

            param.DataPointAttribute = DataPointAttribute;
            param.ValueIsNumeric = ValueIsNumeric;
            param.ValueSupportsVQT = ValueSupportsVQT;

            param.WriteWhenBindingTypeIsNone = WriteWhenBindingTypeIsNone;
            param.Default = Default;

            // The nullable flags are copied only when the saved view set them, so a null leaves
            // the current Parameter's own default in place instead of forcing false.
            if (InitializeFromTargetPath != null)
            {
                // The cast is guarded by the null check above; moving it outside the check would
                // throw on views saved without this flag.
                param.InitializeFromTargetPath = (bool)InitializeFromTargetPath;
            }

            param.InitializeOnSecondPass = InitializeOnSecondPass;

            if (IsReadOnly != null)
            {
                param.IsReadOnly = (bool)IsReadOnly;
            }
            param.InitializeEditorToReadOnly = InitializeEditorToReadOnly;
            // The legacy property is named ResetToDefaultWhenEditorInitialized while the current
            // one ends in Initializes; the two names must stay paired here by hand.
            param.ResetToDefaultWhenEditorInitializes = ResetToDefaultWhenEditorInitialized;
            param.AlwaysWrite = AlwaysWrite;
            param.NeverWrite = NeverWrite;


            // TargetPath is copied as a plain string with no checks; an empty or null path reaches
            // the current Parameter unchanged.
            param.TargetPath = TargetPath;
            param.TargetPathUsesCustomAttachedProperties = TargetPathUsesCustomAttachedProperties;
            param.EditorType = EditorType;
            param.EditorTypeClass = EditorTypeClass;
            param.EditorItemsSourceParameterName = EditorItemsSourceParameterName;
            param.UseExpandedEditors = UseExpandedEditors;
            // IsBindable has no legacy counterpart, so every converted Parameter is marked
            // bindable regardless of what the saved view held.
            param.IsBindable = true;
            // Same rule as InitializeFromTargetPath: a null here keeps the current default.
            if (IgnoreBindingErrors != null)
            {
                param.IgnoreBindingErrors = (bool)IgnoreBindingErrors;
            }

            // Same rule: HideParameter is copied only when the saved view set it.
            if (HideParameter != null)
            {
                param.HideParameter = (bool)HideParameter;
            }
            // Value and the binding expressions are assigned as references, so the legacy and
            // current objects share the same Value instance after conversion.
            param.IsCommonParameter = IsCommonParameter;

            return param;
        }

        /// <summary>
        /// This property is the name of the parameter.
        /// </summary>
        public string ParameterName
        {
            get { return _ParameterName; }
            set { _ParameterName = value; }
        }

        /// <summary>
        /// This property is the value of the parameter.
        /// </summary>
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        /// <summary>
        /// This property is the binding type of the parameter.
        /// </summary>
        public ParameterBindingType BindingType
        {
            get { return _BindingType; }
            set { _BindingType = value; }
        }

        /// <summary>
        /// This property is the simple binding expression for the parameter.
        /// </summary>
        public string SimpleBindingExpression
        {
            get { return _SimpleBindingExpression; }
            set { _SimpleBindingExpression = value; }
        }

        /// <summary>
        /// This property is the point binding expression for the parameter.
        /// </summary>
        public string PointBindingExpression
        {
            get { return _PointBindingExpression; }
            set { _PointBindingExpression = value; }
        }

        /// <summary>
        /// This property is the scripting binding expression for the parameter.
        /// </summary>
        public string ScriptBindingExpression
        {
            get { return _ScriptBindingExpression; }
            set { _ScriptBindingExpression = value; }
        }

        /// <summary>
        /// This property is the DataPointAttribute of the parameter.
        /// </summary>
        public DataHubPointAttributes DataPointAttribute
        {
            get { return _DataPointAttribute; }
            set { _DataPointAttribute = value; }
        }

        /// <summary>
        /// This property is the value is numeric for the parameter.
        /// </summary>
        public bool ValueIsNumeric
        {
            get { return _ValueIsNumeric; }
            set { _ValueIsNumeric = value; }
        }

        /// <summary>
        /// This property is the value is supports VQT for the parameter.
        /// </summary>
        public bool ValueSupportsVQT
        {
            get { return _ValueSupportsVQT; }
            set { _ValueSupportsVQT = value; }
        }

        /// <summary>
        /// This property is the write when binding type is none for the parameter.
        /// </summary>
        public bool WriteWhenBindingTypeIsNone
        {
            get { return _WriteWhenBindingTypeIsNone; }
            set { _WriteWhenBindingTypeIsNone = value; }
        }

        /// <summary>
        /// This property is the value of the parameter if it has not been configured.
        /// </summary>
        public string Default
        {
            // Default is held as a string, unlike Value, which is an object.
            get { return _Default; }
            set { _Default = value; }
        }

        /// <summary>
        /// This property is the initialize from the target path of the parameter.
        /// </summary>
        public bool? InitializeFromTargetPath
        {
            // Nullable so that conversion can tell "not saved" from an explicit false.
            get { return _InitializeFromTargetPath; }
            set { _InitializeFromTargetPath = value; }
        }

        /// <summary>
        /// This property is the initialize on second pass of the parameter.
        /// </summary>
        public bool InitializeOnSecondPass
        {
            get { return _InitializeOnSecondPass; }
            set { _InitializeOnSecondPass = value; }
        }

        /// <summary>
        /// This property determines whether or not the parameter is read only to the end user.
        /// </summary>
        public bool? IsReadOnly
        {
            // Nullable for the same reason as InitializeFromTargetPath; null means the current
            // default is kept.
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; }
        }

        /// <summary>
        /// This property indicates whether the internal editor for this parameter should be initialized to read only.
        /// </summary>
        public bool InitializeEditorToReadOnly
        {
            get { return _InitializeEditorToReadOnly; }
            set { _InitializeEditorToReadOnly = value; }
        }

        /// <summary>
        /// This property is whether or not the parameter's Value should be reset to the default when the editor
        /// is initialized.
        /// </summary>
        public bool ResetToDefaultWhenEditorInitialized
        {
            // The backing field and the current property end in Initializes; only this public name
            // differs.
            get { return _ResetToDefaultWhenEditorInitializes; }
            set { _ResetToDefaultWhenEditorInitializes = value; }
        }

        /// <summary>
        /// This property determines whether or not the parameter should always be written when updating configurations
        /// </summary>
        public bool AlwaysWrite
        {
            get { return _AlwaysWrite; }
            set { _AlwaysWrite = value; }
        }

        /// <summary>
        /// This property determines whether or not the parameter should always be 
        /// excluded from the configurations when updating configurations
        /// </summary>
        public bool NeverWrite
        {
            // Nothing here stops both AlwaysWrite and NeverWrite from being true; both values are
            // passed on as they are.
            get { return _NeverWrite; }
            set { _NeverWrite = value; }
        }

        /// <summary>
        /// This property is the target path for the parameter.
        /// </summary>
        public string TargetPath
        {
            get { return _TargetPath; }
            set { _TargetPath = value; }
        }

        /// <summary>
        /// Defines whether the properties in the target path should be set using 
        /// WriteCustomPropertyAttachedToTarget() or WriteProperty().
        /// </summary>
        public bool TargetPathUsesCustomAttachedProperties
        {
            get { return _TargetPathUsesCustomAttachedProperties; }
            set { _TargetPathUsesCustomAttachedProperties = value; }
        }

        /// <summary>
        /// This property is the editor type for the parameter.
        /// </summary>
        public string EditorType
        {
            get { return _EditorType; }
            set { _EditorType = value; }
        }

        /// <summary>
        /// This property is the editor type class for the parameter.
        /// </summary>
        public string EditorTypeClass
        {
            get { return _EditorTypeClass; }
            set { _EditorTypeClass = value; }
        }

        /// <summary>
        /// A special property read by the property editor that specifies the name of another parameter that is interpreted as an IEnumerable to set to the 
        /// ItemsSource of the editor's internal control.
        /// </summary>
        public string EditorItemsSourceParameterName
        {
            get { return _EditorItemsSourceParameterName; }
            set { _EditorItemsSourceParameterName = value; }
        }

        /// <summary>
        /// This property indicates whether the parameter prefers to use editors with expanded content.
        /// </summary>
        public bool UseExpandedEditors
        {
            get { return _UseExpandedEditors; }
            set { _UseExpandedEditors = value; }
        }

        /// <summary>
        /// This property determines whether or not to prevent the plugin from encountering 
        /// exceptions it there is an invalid binding.
        /// </summary>
        public bool? IgnoreBindingErrors
        {
            // Nullable; only a non-null value is carried over by ConvertToCurrent.
            get { return _IgnoreBindingErrors; }
            set { _IgnoreBindingErrors = value; }
        }

        /// <summary>
        /// This property determines whether or not the parameter should be hidden when the configuration is viewed 
        /// using the Fields tab or Host Configuration.
        /// </summary>
        public bool? HideParameter
        {
            // Nullable; only a non-null value is carried over by ConvertToCurrent.
            get { return _HideParameter; }
            set { _HideParameter = value; }
        }

        /// <summary>
        /// This property determines whether this parameter is a common parameter.
        /// </summary>
        public bool IsCommonParameter
        {
            get { return _IsCommonParameter; }
            set { _IsCommonParameter = value; }
        }
    }

    #endregion

}
