/*
 * Holds every setting of a 1.1 parameter as plain properties and converts it into the current
 * Parameter. ConvertToCurrent copies the core value and binding fields in an object initializer,
 * then assigns the rest one statement at a time. The four Nullable<Boolean> settings
 * (InitializeFromTargetPath, IsReadOnly, IgnoreBindingErrors, HideParameter) are copied only when
 * they hold a value, so an unset 1.1 value leaves whatever the new Parameter starts with.
 * IsBindable has no 1.1 counterpart and is set to true on every converted parameter.
 */
using System;
using System.Windows;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
    /// <summary>
    /// Derives from DependencyObject but keeps every member in ordinary backing fields, not
    /// dependency properties, so no WPF change notification or binding applies to them.
    /// </summary>
    public class Parameter : System.Windows.DependencyObject, IVersionedClassConverter
    {
        private String _ParameterName;
        private Object _Value;
        private ParameterBindingType _BindingType;
        private String _SimpleBindingExpression;
        private String _PointBindingExpression;
        private String _ScriptBindingExpression;

        private DataHubPointAttributes _DataPointAttribute;
        private Boolean _ValueIsNumeric;
        private Boolean _ValueSupportsVQT;
        private Boolean _WriteWhenBindingTypeIsNone;

        private String _Default;
        /// <summary>
        /// This and the other Nullable&lt;Boolean&gt; fields tell "not set" apart from false;
        /// ConvertToCurrent copies them only when HasValue is true.
        /// </summary>
        private Nullable<Boolean> _InitializeFromTargetPath;
        private Boolean _InitializeOnSecondPass;
        private Nullable<Boolean> _IsReadOnly;
        private Boolean _InitializeEditorToReadOnly;
        private Boolean _ResetToDefaultWhenEditorInitializes;
        private Boolean _AlwaysWrite;
        private Boolean _NeverWrite;
        private String _TargetPath;
        private Boolean _TargetPathUsesCustomAttachedProperties;
        private String _EditorType;
        private String _EditorTypeClass;
        private String _EditorItemsSourceParameterName;
        private Boolean _UseExpandedEditors;
        private Nullable<Boolean> _IgnoreBindingErrors;
        private Nullable<Boolean> _HideParameter;
        /// <summary>
        /// Without an access modifier this field is private by the C# default, like the others.
        /// </summary>
        Boolean _IsCommonParameter;

        public String ParameterName { get { return _ParameterName; } set { _ParameterName = value; } }
        /// <summary>
        /// Conversion copies the reference, so when Value is a reference type the old and new
        /// Parameter share the same instance.
        /// </summary>
        public Object Value { get { return _Value; } set { _Value = value; } }
        /// <summary>
        /// When never set, this holds the zero value of ParameterBindingType, which conversion
        /// copies as is.
        /// </summary>
        public ParameterBindingType BindingType { get { return _BindingType; } set { _BindingType = value; } }
        public String SimpleBindingExpression { get { return _SimpleBindingExpression; } set { _SimpleBindingExpression = value; } }
        public String PointBindingExpression { get { return _PointBindingExpression; } set { _PointBindingExpression = value; } }
        public String ScriptBindingExpression { get { return _ScriptBindingExpression; } set { _ScriptBindingExpression = value; } }
        public DataHubPointAttributes DataPointAttribute { get { return _DataPointAttribute; } set { _DataPointAttribute = value; } }
        public Boolean ValueIsNumeric { get { return _ValueIsNumeric; } set { _ValueIsNumeric = value; } }
        public Boolean ValueSupportsVQT { get { return _ValueSupportsVQT; } set { _ValueSupportsVQT = value; } }
        public Boolean WriteWhenBindingTypeIsNone { get { return _WriteWhenBindingTypeIsNone; } set { _WriteWhenBindingTypeIsNone = value; } }
        public String Default { get { return _Default; } set { _Default = value; } }
        public Nullable<Boolean> InitializeFromTargetPath { get { return _InitializeFromTargetPath; } set { _InitializeFromTargetPath = value; } }
        public Boolean InitializeOnSecondPass { get { return _InitializeOnSecondPass; } set { _InitializeOnSecondPass = value; } }
        public Nullable<Boolean> IsReadOnly { get { return _IsReadOnly; } set { _IsReadOnly = value; } }
        public Boolean InitializeEditorToReadOnly { get { return _InitializeEditorToReadOnly; } set { _InitializeEditorToReadOnly = value; } }
        public Boolean ResetToDefaultWhenEditorInitialized { get { return _ResetToDefaultWhenEditorInitializes; } set { _ResetToDefaultWhenEditorInitializes = value; } }
        public Boolean AlwaysWrite { get { return _AlwaysWrite; } set { _AlwaysWrite = value; } }
        public Boolean NeverWrite { get { return _NeverWrite; } set { _NeverWrite = value; } }
        public String TargetPath { get { return _TargetPath; } set { _TargetPath = value; } }
        public Boolean TargetPathUsesCustomAttachedProperties { get { return _TargetPathUsesCustomAttachedProperties; } set { _TargetPathUsesCustomAttachedProperties = value; } }
        public String EditorType { get { return _EditorType; } set { _EditorType = value; } }
        public String EditorTypeClass { get { return _EditorTypeClass; } set { _EditorTypeClass = value; } }
        public String EditorItemsSourceParameterName { get { return _EditorItemsSourceParameterName; } set { _EditorItemsSourceParameterName = value; } }
        public Boolean UseExpandedEditors { get { return _UseExpandedEditors; } set { _UseExpandedEditors = value; } }
        public Nullable<Boolean> IgnoreBindingErrors { get { return _IgnoreBindingErrors; } set { _IgnoreBindingErrors = value; } }
        public Nullable<Boolean> HideParameter { get { return _HideParameter; } set { _HideParameter = value; } }
        public Boolean IsCommonParameter { get { return _IsCommonParameter; } set { _IsCommonParameter = value; } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Returns a new current-version object and leaves this instance untouched; being explicit,
        /// it needs a cast to IVersionedClassConverter.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // The initializer covers the value, binding-expression, data-point and default fields;
            // everything after it is assigned as separate statements.
            Valrotia.DataHubWebView.Parameter converted = new Valrotia.DataHubWebView.Parameter
            {
                ParameterName = ParameterName,
                Value = Value,
                BindingType = BindingType,
                SimpleBindingExpression = SimpleBindingExpression,
                PointBindingExpression = PointBindingExpression,
                ScriptBindingExpression = ScriptBindingExpression,
                DataPointAttribute = DataPointAttribute,
                ValueIsNumeric = ValueIsNumeric,
                ValueSupportsVQT = ValueSupportsVQT,
                WriteWhenBindingTypeIsNone = WriteWhenBindingTypeIsNone,
                Default = Default,
            };

            // Example: with InitializeFromTargetPath null the new Parameter keeps its own starting
            // value; with true or false that value is taken through .Value and assigned.
            if (InitializeFromTargetPath.HasValue)
                converted.InitializeFromTargetPath = InitializeFromTargetPath.Value;

            if (IsReadOnly.HasValue)
                converted.IsReadOnly = IsReadOnly.Value;

            // Plain Boolean flags from here on are copied unconditionally, so a false in the 1.1
            // data always overwrites the new object's value.
            converted.InitializeOnSecondPass = InitializeOnSecondPass;

            converted.InitializeEditorToReadOnly = InitializeEditorToReadOnly;
            // The 1.1 property name ends in Initialized while its backing field and the current
            // property end in Initializes; this line is where the two names are paired up.
            converted.ResetToDefaultWhenEditorInitializes = ResetToDefaultWhenEditorInitialized;
            converted.AlwaysWrite = AlwaysWrite;
            converted.NeverWrite = NeverWrite;
            converted.TargetPath = TargetPath;
            converted.TargetPathUsesCustomAttachedProperties = TargetPathUsesCustomAttachedProperties;
            converted.EditorType = EditorType;
            converted.EditorTypeClass = EditorTypeClass;
            converted.EditorItemsSourceParameterName = EditorItemsSourceParameterName;
            converted.UseExpandedEditors = UseExpandedEditors;
            // Set regardless of any 1.1 field, so every converted parameter comes out bindable.
            converted.IsBindable = true;

            if (IgnoreBindingErrors.HasValue)
                converted.IgnoreBindingErrors = IgnoreBindingErrors.Value;

            if (HideParameter.HasValue) 
                converted.HideParameter = HideParameter.Value;

            converted.IsCommonParameter = IsCommonParameter;

            return converted;
        }

        #endregion
    }
}
