/*
 * Holds one parameter definition in the version 1.4 shape and turns it into the current
 * Valrotia.DataHubWebView.Parameter. Each 1.4 property sits in a plain backing field, and
 * ConvertToCurrent reads them and writes them onto a freshly built current object that the caller
 * then owns. Values pass through without translation, except that the five nullable flags are
 * written only when they carry a value. The conversion is reachable only through an
 * IVersionedClassConverter reference, as LocalizationResource does for label keys.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    /// <summary>
    /// Derives from DependencyObject yet registers no dependency properties; every member is an
    /// ordinary property over a private field, so setting one raises no change notification and the
    /// object only holds data until it is converted.
    /// </summary>
    public class Parameter : DependencyObject,
        IVersionedClassConverter
    {
        /// <summary>
        /// Fields stored in the 1.4 layout; ConvertToCurrent copies each one to the matching
        /// property on the current Parameter.
        /// </summary>
        private string _ParameterName;
        private object _Value;
        private ParameterBindingType _BindingType;

        private string _SimpleBindingExpression;
        private string _PointBindingExpression;
        private string _ScriptBindingExpression;

        private DataHubPointAttributes _DataPointAttribute;
        private bool _ValueIsNumeric;
        private bool _ValueSupportsVQT;
        private bool _ValueSupportsTableData;
        private bool _ValueSupportsVectorData;
        private bool _WriteWhenBindingTypeIsNone;
        private string _Default;

        /// <summary>
        /// The nullable flags tell apart a missing value (null) from an explicit true or false;
        /// ConvertToCurrent relies on that difference to decide whether to overwrite the new
        /// object's own setting.
        /// </summary>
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
        private string _EditorArgument;
        private string _EditorItemsSourceParameterName;
        private bool _UseExpandedEditors;

        private bool _IsBindable;
        private bool? _IgnoreBindingErrors;

        private bool? _HideParameter;
        private bool? _IsEventHandler;
        private string _EventPath;
        private bool _IsCommonParameter;
        private string _HelpInfo;

        /// <summary>
        /// Each property reads and writes its field directly, with no validation; null strings are
        /// accepted and later copied unchanged.
        /// </summary>
        public string ParameterName { get => _ParameterName; set => _ParameterName = value; }
        public object Value { get => _Value; set => _Value = value; }
        public ParameterBindingType BindingType { get => _BindingType; set => _BindingType = value; }

        public string SimpleBindingExpression { get => _SimpleBindingExpression; set => _SimpleBindingExpression = value; }
        public string PointBindingExpression { get => _PointBindingExpression; set => _PointBindingExpression = value; }
        public string ScriptBindingExpression { get => _ScriptBindingExpression; set => _ScriptBindingExpression = value; }

        public DataHubPointAttributes DataPointAttribute { get => _DataPointAttribute; set => _DataPointAttribute = value; }
        public bool ValueIsNumeric { get => _ValueIsNumeric; set => _ValueIsNumeric = value; }
        public bool ValueSupportsVQT { get => _ValueSupportsVQT; set => _ValueSupportsVQT = value; }
        public bool ValueSupportsTableData { get => _ValueSupportsTableData; set => _ValueSupportsTableData = value; }
        public bool ValueSupportsVectorData { get => _ValueSupportsVectorData; set => _ValueSupportsVectorData = value; }
        public bool WriteWhenBindingTypeIsNone { get => _WriteWhenBindingTypeIsNone; set => _WriteWhenBindingTypeIsNone = value; }
        public string Default { get => _Default; set => _Default = value; }

        public bool? InitializeFromTargetPath { get => _InitializeFromTargetPath; set => _InitializeFromTargetPath = value; }
        public bool InitializeOnSecondPass { get => _InitializeOnSecondPass; set => _InitializeOnSecondPass = value; }
        public bool? IsReadOnly { get => _IsReadOnly; set => _IsReadOnly = value; }
        public bool InitializeEditorToReadOnly { get => _InitializeEditorToReadOnly; set => _InitializeEditorToReadOnly = value; }
        /// <summary>
        /// The 1.4 name ends in Initialized while its backing field and the current Parameter's
        /// property end in Initializes; ConvertToCurrent maps one onto the other, so a rename on
        /// either side must also update that line.
        /// </summary>
        public bool ResetToDefaultWhenEditorInitialized { get => _ResetToDefaultWhenEditorInitializes; set => _ResetToDefaultWhenEditorInitializes = value; }
        public bool AlwaysWrite { get => _AlwaysWrite; set => _AlwaysWrite = value; }
        public bool NeverWrite { get => _NeverWrite; set => _NeverWrite = value; }

        public string TargetPath { get => _TargetPath; set => _TargetPath = value; }
        public bool TargetPathUsesCustomAttachedProperties { get => _TargetPathUsesCustomAttachedProperties; set => _TargetPathUsesCustomAttachedProperties = value; }

        public string EditorType { get => _EditorType; set => _EditorType = value; }
        public string EditorTypeClass { get => _EditorTypeClass; set => _EditorTypeClass = value; }
        public string EditorArgument { get => _EditorArgument; set => _EditorArgument = value; }
        public string EditorItemsSourceParameterName { get => _EditorItemsSourceParameterName; set => _EditorItemsSourceParameterName = value; }
        public bool UseExpandedEditors { get => _UseExpandedEditors; set => _UseExpandedEditors = value; }

        public bool IsBindable { get => _IsBindable; set => _IsBindable = value; }
        public bool? IgnoreBindingErrors { get => _IgnoreBindingErrors; set => _IgnoreBindingErrors = value; }
        
        public bool? HideParameter { get => _HideParameter; set => _HideParameter = value; }
        public bool? IsEventHandler { get => _IsEventHandler; set => _IsEventHandler = value; }
        public string EventPath { get => _EventPath; set => _EventPath = value; }
        public bool IsCommonParameter { get => _IsCommonParameter; set => _IsCommonParameter = value; }
        public string HelpInfo { get => _HelpInfo; set => _HelpInfo = value; }

        /// <summary>
        /// Builds the current Parameter field by field, in groups that mirror the declarations
        /// above; a property added to either class is not carried across until a line is added
        /// here. The result is a new object, and this 1.4 instance is not modified.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            var newParam = new Valrotia.DataHubWebView.Parameter();

            newParam.ParameterName = this.ParameterName;
            // Value is an untyped object, assigned to the new Parameter without any conversion in
            // this method.
            newParam.Value = this.Value;
            newParam.BindingType = this.BindingType;

            newParam.SimpleBindingExpression = this.SimpleBindingExpression;
            newParam.PointBindingExpression = this.PointBindingExpression;
            newParam.ScriptBindingExpression = this.ScriptBindingExpression;

            newParam.DataPointAttribute = this.DataPointAttribute;
            newParam.ValueIsNumeric = this.ValueIsNumeric;
            newParam.ValueSupportsVQT = this.ValueSupportsVQT;
            newParam.ValueSupportsTableData = this.ValueSupportsTableData;
            newParam.ValueSupportsVectorData = this.ValueSupportsVectorData;
            newParam.WriteWhenBindingTypeIsNone = this.WriteWhenBindingTypeIsNone;
            newParam.Default = this.Default;

            // Copied only when set. Example: IsReadOnly null leaves whatever the new Parameter
            // already holds, while IsReadOnly false writes false and overrides it.
            if (this.InitializeFromTargetPath.HasValue)
                newParam.InitializeFromTargetPath = this.InitializeFromTargetPath.Value;

            if (this.IsReadOnly.HasValue)
                newParam.IsReadOnly = this.IsReadOnly.Value;

            // These plain bools are always written, so a 1.4 object that never set them passes
            // false on and replaces any other starting value in the new Parameter.
            newParam.InitializeOnSecondPass = this.InitializeOnSecondPass;
            newParam.InitializeEditorToReadOnly = this.InitializeEditorToReadOnly;
            newParam.ResetToDefaultWhenEditorInitializes = this.ResetToDefaultWhenEditorInitialized;
            newParam.AlwaysWrite = this.AlwaysWrite;
            newParam.NeverWrite = this.NeverWrite;

            newParam.TargetPath = this.TargetPath;
            newParam.TargetPathUsesCustomAttachedProperties = this.TargetPathUsesCustomAttachedProperties;

            newParam.EditorType = this.EditorType;
            newParam.EditorTypeClass = this.EditorTypeClass;
            newParam.EditorArgument = this.EditorArgument;
            newParam.EditorItemsSourceParameterName = this.EditorItemsSourceParameterName;            
            newParam.UseExpandedEditors = this.UseExpandedEditors;

            newParam.IsBindable = this.IsBindable;

            // Same rule as the flags above: IgnoreBindingErrors, HideParameter and IsEventHandler
            // change the new object only when they hold true or false.
            if (this.IgnoreBindingErrors.HasValue)
                newParam.IgnoreBindingErrors = this.IgnoreBindingErrors.Value;

            if (this.HideParameter.HasValue)
                newParam.HideParameter = this.HideParameter.Value;

            if (this.IsEventHandler.HasValue)
                newParam.IsEventHandler = this.IsEventHandler.Value;

            newParam.EventPath = this.EventPath;
            newParam.IsCommonParameter = this.IsCommonParameter;
            newParam.HelpInfo = this.HelpInfo;

            // The caller receives the new object typed as object and casts it to the current
            // Parameter type it expects.
            return newParam;
        }
    }
}
