namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using System.Windows;

    /// <summary>
    /// Defines the parameters for a rule.
    /// </summary>
    public class Parameter : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// The backing object for the ParameterName property.
        /// </summary>
        string _ParameterName = default(string);

        /// <summary>
        /// The backing object for the Value property.
        /// </summary>
        object _Value = default(object);
        
        /// <summary>
        /// The backing object for the BindingType property.
        /// </summary>
        ParameterBindingType _BindingType = default(ParameterBindingType);

        /// <summary>
        /// The backing object for the SimpleBindingExpression property.
        /// </summary>
        string _SimpleBindingExpression = default(string);

        /// <summary>
        /// The backing object for the PointBindingExpression property.
        /// </summary>
        string _PointBindingExpression = default(string);

        /// <summary>
        /// The backing object for the ScriptBindingExpression property.
        /// </summary>
        string _ScriptBindingExpression = default(string);

        /// <summary>
        /// The backing object for the DataPointAttribute property.
        /// </summary>
        DataHubPointAttributes _DataPointAttribute = default(DataHubPointAttributes);
        
        /// <summary>
        /// The backing object for the ValueIsNumeric property.
        /// </summary>
        bool _ValueIsNumeric = default(bool);

        /// <summary>
        /// The backing object for the ValueSupportsVQT property.
        /// </summary>
        bool _ValueSupportsVQT = default(bool);

        /// <summary>
        /// The backing object for the WriteWhenBindingTypeIsNone property.
        /// </summary>
        bool _WriteWhenBindingTypeIsNone = default(bool);

        /// <summary>
        /// The backing object for the Default property.
        /// </summary>
        string _Default = default(string);

        /// <summary>
        /// The backing object for the InitializeFromTargetPath property.
        /// </summary>
        bool? _InitializeFromTargetPath = default(bool?);
        
        /// <summary>
        /// The backing object for the InitializeOnSecondPass property.
        /// </summary>
        bool _InitializeOnSecondPass = default(bool);

        /// <summary>
        /// The backing object for the IsReadOnly property.
        /// </summary>
        bool? _IsReadOnly = default(bool?);

        /// <summary>
        /// The backing object for the InitializeEditorToReadOnly property.
        /// </summary>
        bool _InitializeEditorToReadOnly = default(bool);

        /// <summary>
        /// The backing object for the ResetToDefaultWhenEditorInitialized property.
        /// </summary>
        bool _ResetToDefaultWhenEditorInitializes = default(bool);

        /// <summary>
        /// The backing object for the AlwaysWrite property.
        /// </summary>
        bool _AlwaysWrite = default(bool);

        /// <summary>
        /// The backing object for the NeverWrite property.
        /// </summary>
        bool _NeverWrite = default(bool);

        /// <summary>
        /// The backing object for the TargetPath property.
        /// </summary>
        string _TargetPath = default(string);

        /// <summary>
        /// The backing object for the TargetPathUsesCustomAttachedProperties property.
        /// </summary>
        bool _TargetPathUsesCustomAttachedProperties = default(bool);
        
        /// <summary>
        /// The type of editor to use when editing this parameter in the UI
        /// </summary>
        string _EditorType = default(string);

        /// <summary>
        /// The backing object for EditorTypeClass.
        /// </summary>
        string _EditorTypeClass = default(string);

        /// <summary>
        /// The backing field for the editing argument parameter.
        /// </summary>
        string _EditorArgument = default(string);

        /// <summary>
        /// The backing field for the name of the parameter that is bound to the EditorsItemsSource
        /// property.
        /// </summary>
        string _EditorItemsSourceParameterName = default(string);

        /// <summary>
        /// Indicates whether this parameter will use default values for parameters that can 
        /// be uses with expanded editors.
        /// </summary>
        bool _UseExpandedEditors = default(bool);

        /// <summary>
        /// The backing object for the IsBindable property.
        /// </summary>
        bool _IsBindable = default(bool);

        /// <summary>
        /// The backing object for the IgnoreBindingErrors property.
        /// </summary>
        bool? _IgnoreBindingErrors = default(bool?);

        /// <summary>
        /// The backing object for the HideParameter property.
        /// </summary>
        bool? _HideParameter = default(bool?);

        /// <summary>
        /// The backing object for the IsCommonParameter property.
        /// </summary>
        bool _IsCommonParameter = default(bool);

        /// <summary>
        /// Gets or sets the parameter name in the rule to receive this value.
        /// </summary>
        public string ParameterName
        { get { return _ParameterName; } set { _ParameterName = value; } }

        /// <summary>
        /// Gets or sets the parameter value.
        /// </summary>
        public object Value
        { get { return _Value; } set { _Value = value; } }

        /// <summary>
        /// Gets or sets the value binding method.
        /// </summary>
        public ParameterBindingType BindingType
        { get { return _BindingType; } set { _BindingType = value; } }

        /// <summary>
        /// Gets or sets the binding expression used to bind the value of this parameter.  Aggregates--scripts--may not be used.
        /// </summary>
        public string SimpleBindingExpression
        { get { return _SimpleBindingExpression; } set { _SimpleBindingExpression = value; } }

        /// <summary>
        /// Gets or sets the binding expression used to bind a data point's value to this parameter.
        /// </summary>
        public string PointBindingExpression
        { get { return _PointBindingExpression; } set { _PointBindingExpression = value; } }

        /// <summary>
        /// Gets or sets the binding expression used to bind the result of a custom script to this parameter.
        /// </summary>
        public string ScriptBindingExpression
        { get { return _ScriptBindingExpression; } set { _ScriptBindingExpression = value; } }

        /// <summary>
        /// Gets or sets the point attribute to use on the data point binding.
        /// </summary>
        public DataHubPointAttributes DataPointAttribute 
        { get { return _DataPointAttribute; } set { _DataPointAttribute = value; } }

        /// <summary>
        /// Gets or sets whether the bound value should be converted to a double.
        /// </summary>
        public bool ValueIsNumeric
        { get { return _ValueIsNumeric; } set { _ValueIsNumeric = value; } }

        /// <summary>
        /// Gets or sets whether the value supports VQT formatting or just a simple
        /// double.
        /// </summary>
        public bool ValueSupportsVQT
        { get { return _ValueSupportsVQT; } set { _ValueSupportsVQT = value; } }

        /// <summary>
        /// Gets or sets whether this parameter should be written when no binding is used.
        /// </summary>
        public bool WriteWhenBindingTypeIsNone
        { get { return _WriteWhenBindingTypeIsNone; } set { _WriteWhenBindingTypeIsNone = value; } }
        
        /// <summary>
        /// Gets or sets the default expression to use for this property.
        /// </summary>
        public string Default 
        { get { return _Default; } set { _Default = value; } }
        
        /// <summary>
        /// Gets or sets whether this parameter should be initialized to the target value.
        /// </summary>
        public bool? InitializeFromTargetPath
        { get { return _InitializeFromTargetPath; } set { _InitializeFromTargetPath = value; } }

        /// <summary>
        /// Gets or sets whether this parameter should be initialized on the second pass of 
        /// initializing computed parameters.
        /// </summary>
        public bool InitializeOnSecondPass
        { get { return _InitializeOnSecondPass; } set { _InitializeOnSecondPass = value; } }

        /// <summary>
        /// Gets or sets whether this parameter should be IsReadOnly at runtime.
        /// </summary>
        public bool? IsReadOnly 
        { get { return _IsReadOnly; } set { _IsReadOnly = value; } }

        /// <summary>
        /// Gets or sets whether the editor should be set readonly
        /// </summary>
        public bool InitializeEditorToReadOnly
        { get { return _InitializeEditorToReadOnly; } set { _InitializeEditorToReadOnly = value; } }

        /// <summary>
        /// Gets or sets whether the value should be reverted back to
        /// the default.
        /// </summary>
        public bool ResetToDefaultWhenEditorInitialized
        { get { return _ResetToDefaultWhenEditorInitializes; } set { _ResetToDefaultWhenEditorInitializes = value; } }

        /// <summary>
        /// Gets or sets whether to always write the value of this property.
        /// </summary>
        public bool AlwaysWrite
        { get { return _AlwaysWrite; } set { _AlwaysWrite = value; } }

        /// <summary>
        /// Gets or sets whether to never write the value of this property.
        /// </summary>
        public bool NeverWrite
        { get { return _NeverWrite; } set { _NeverWrite = value; } }

        /// <summary>
        /// Gets the path to the target object.
        /// </summary>
        public string TargetPath
        { get { return _TargetPath; } set { _TargetPath = value; } }

        /// <summary>
        /// Gets whether the target path uses custom attached properties.
        /// </summary>
        public bool TargetPathUsesCustomAttachedProperties
        { get { return _TargetPathUsesCustomAttachedProperties; } set { _TargetPathUsesCustomAttachedProperties = value; } }

        /// <summary>
        /// Gets the editor type to use when presenting this parameter 
        /// to the user.
        /// </summary>
        public string EditorType
        { get { return _EditorType; } set { _EditorType = value; } }

        /// <summary>
        /// Gets or sets the editor type class.
        /// </summary>
        public string EditorTypeClass
        { get { return _EditorTypeClass; } set { _EditorTypeClass = value; } }

        /// <summary>
        /// Gets or sets the editing argument.
        /// </summary>
        public string EditorArgument
        { get { return _EditorArgument; } set { _EditorArgument = value; } }
        
        /// <summary>
        /// Gets or sets the name of the parameter that contains the collection for the 
        /// EditorsItemsSource property.
        /// </summary>
        public string EditorItemsSourceParameterName
        { get { return _EditorItemsSourceParameterName; } set { _EditorItemsSourceParameterName = value; } }

        /// <summary>
        /// Gets or sets whether to use expanded editors.
        /// </summary>
        public bool UseExpandedEditors
        { get { return _UseExpandedEditors; } set { _UseExpandedEditors = value; } }

        /// <summary>
        /// Gets or sets whether this parameter should use binding at runtime.
        /// </summary>
        public bool IsBindable
        { get { return _IsBindable; } set { _IsBindable = value; } }

        /// <summary>
        /// Gets or sets whether to ignore binding errors.
        /// </summary>
        public bool? IgnoreBindingErrors
        { get { return _IgnoreBindingErrors; } set { _IgnoreBindingErrors = value; } }

        /// <summary>
        /// Gets or sets whether to hide this parameter.
        /// </summary>
        public bool? HideParameter
        { get { return _HideParameter; } set { _HideParameter = value; } }

        /// <summary>
        /// Gets or sets whether this is a common parameter.
        /// </summary>
        public bool IsCommonParameter
        { get { return _IsCommonParameter; } set { _IsCommonParameter = value; } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Builds the current-format Parameter from this older-format Parameter. Every non-nullable
        /// setting is copied directly. The four nullable flags (InitializeFromTargetPath,
        /// IsReadOnly, IgnoreBindingErrors, HideParameter) are copied only when they hold a value,
        /// so an unset flag in the saved data never overwrites what the current class starts with.
        /// The result is returned as object; callers cast it to Valrotia.DataHubWebView.Parameter.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // The initializer copies every plain setting one to one. Value is an object reference,
            // so the new parameter shares the same instance rather than a clone. Strings and enums
            // copy as they are, including null strings. ResetToDefaultWhenEditorInitialized maps
            // to ResetToDefaultWhenEditorInitializes on the current type, because the two formats
            // spell it differently. A setting added to this class has to be added here too, or it
            // is lost on conversion. The nullable flags are left out here and applied afterwards.
            Valrotia.DataHubWebView.Parameter rv = new Valrotia.DataHubWebView.Parameter()
            {                
                ParameterName = this.ParameterName,
                Value = this.Value,
                BindingType = this.BindingType,
                SimpleBindingExpression = this.SimpleBindingExpression,
                PointBindingExpression = this.PointBindingExpression,
                ScriptBindingExpression = this.ScriptBindingExpression,
                DataPointAttribute = this.DataPointAttribute,
                ValueSupportsVQT = this.ValueSupportsVQT,
                ValueIsNumeric = this.ValueIsNumeric,
                WriteWhenBindingTypeIsNone = this.WriteWhenBindingTypeIsNone,
                Default = this.Default,
                InitializeOnSecondPass = this.InitializeOnSecondPass,
                InitializeEditorToReadOnly = this.InitializeEditorToReadOnly,
                ResetToDefaultWhenEditorInitializes = this.ResetToDefaultWhenEditorInitialized,
                AlwaysWrite = this.AlwaysWrite,
                NeverWrite = this.NeverWrite,
                TargetPath = this.TargetPath,
                TargetPathUsesCustomAttachedProperties = this.TargetPathUsesCustomAttachedProperties,
                EditorType = this.EditorType,
                EditorTypeClass = this.EditorTypeClass,
                EditorArgument = this.EditorArgument,
                EditorItemsSourceParameterName = this.EditorItemsSourceParameterName,
                UseExpandedEditors = this.UseExpandedEditors,
                IsBindable = this.IsBindable,
                IsCommonParameter = this.IsCommonParameter,
            };

            // Runs after the initializer so that a set flag is applied on top of the new object.
            // When InitializeFromTargetPath is null the flag was never saved, and rv keeps its own
            // initial value instead of being forced to false. For example, null leaves rv
            // untouched, while false or true is written as that value.
            if (this.InitializeFromTargetPath.HasValue)
                rv.InitializeFromTargetPath = this.InitializeFromTargetPath.Value;

            // Same rule as above: IsReadOnly is written only when the saved data set it
            // explicitly. This keeps "not specified" distinct from "false" in the converted
            // parameter.
            if (this.IsReadOnly.HasValue)
                rv.IsReadOnly = this.IsReadOnly.Value;

            // IgnoreBindingErrors follows the same set-only rule. A null here means the current
            // type decides the behaviour.
            if (this.IgnoreBindingErrors.HasValue)
                rv.IgnoreBindingErrors = this.IgnoreBindingErrors.Value;

            // HideParameter follows the same set-only rule. Its order relative to the other flags
            // does not matter, because each one writes a different property.
            if (this.HideParameter.HasValue)
                rv.HideParameter = this.HideParameter.Value;

            // Returned as object to satisfy IVersionedClassConverter. The runtime type is always
            // Valrotia.DataHubWebView.Parameter.
            return rv;            
        }

        #endregion
    }
}
