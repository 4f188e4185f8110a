/*
 * Holds a parameter's settings in the 0.92 shape and maps them onto a new current Parameter. Most
 * values are copied one to one. The nullable flags are copied only when they hold a value, so an
 * unset flag leaves the current Parameter's own initial value in place. IsBindable has no 0.92
 * counterpart and is set to true on every conversion.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;


namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
    /// <summary>
    /// Every member is a plain auto-property, and none is registered as a dependency property.
    /// </summary>
    public class Parameter : DependencyObject, IVersionedClassConverter
    {
        public string ParameterName { get; set; }
        public object Value { get; set; } 
        public ParameterBindingType BindingType { get; set; }
        public string SimpleBindingExpression { get; set; } 
        public string PointBindingExpression { get; set; } 
        public string ScriptBindingExpression { get; set; } 
        public DataHubPointAttributes DataPointAttribute { get; set; }
        public bool ValueIsNumeric { get; set; }
        public bool ValueSupportsVQT { get; set; }
        public bool WriteWhenBindingTypeIsNone { get; set; }
 
        public string Default { get; set; }
        /// <summary>
        /// The nullable flags keep "not set" apart from false; ConvertToCurrent copies them only
        /// when set.
        /// </summary>
        public bool? InitializeFromTargetPath { get; set; }
        public bool InitializeOnSecondPass { get; set; } 
        public bool? IsReadOnly { get; set; }
        public bool InitializeEditorToReadOnly { get; set; }
        public bool ResetToDefaultWhenEditorInitialized { get; set; }
        public bool AlwaysWrite { get; set; }
        public bool NeverWrite { get; set; }
        public string TargetPath { get; set; }
        public bool TargetPathUsesCustomAttachedProperties { get; set; } 
        public string EditorType { get; set; }
        public string EditorTypeClass { get; set; }
        public string EditorItemsSourceParameterName { get; set; }
        public bool UseExpandedEditors { get; set; }
        public bool? IgnoreBindingErrors { get; set; }

        public bool? HideParameter { get; set; }
        public bool IsCommonParameter { get; set; }

        /// <summary>
        /// Explicit implementation, so callers must cast to IVersionedClassConverter to reach it,
        /// as LocalizationResource does for its label keys; each call builds a fresh object and
        /// leaves this one unchanged.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            var convertedObject = new Valrotia.DataHubWebView.Parameter();

            convertedObject.ParameterName = this.ParameterName;
            convertedObject.Value = this.Value;
            convertedObject.BindingType = this.BindingType;
            convertedObject.WriteWhenBindingTypeIsNone = this.WriteWhenBindingTypeIsNone;
            convertedObject.Default = this.Default;
            convertedObject.SimpleBindingExpression = this.SimpleBindingExpression;
            convertedObject.PointBindingExpression = this.PointBindingExpression; 
            convertedObject.NeverWrite = this.NeverWrite;
            convertedObject.TargetPath = this.TargetPath;
            convertedObject.InitializeEditorToReadOnly = this.InitializeEditorToReadOnly;
            // The current type names this property ResetToDefaultWhenEditorInitializes, so the
            // source and target names differ here.
            convertedObject.ResetToDefaultWhenEditorInitializes = this.ResetToDefaultWhenEditorInitialized;
            convertedObject.AlwaysWrite = this.AlwaysWrite;  
            convertedObject.TargetPathUsesCustomAttachedProperties = this.TargetPathUsesCustomAttachedProperties;
            convertedObject.EditorType = this.EditorType; 
            convertedObject.EditorTypeClass = this.EditorTypeClass;
            convertedObject.EditorItemsSourceParameterName = this.EditorItemsSourceParameterName;
            convertedObject.UseExpandedEditors = this.UseExpandedEditors;
            // IsBindable has no 0.92 source value, so every converted parameter is marked
            // bindable.
            convertedObject.IsBindable = true;
 
            // A null flag skips the assignment and keeps the target's initial value. For example,
            // IgnoreBindingErrors = false is copied, but null is not.
            if (this.IgnoreBindingErrors != null)
             convertedObject.IgnoreBindingErrors = (bool)this.IgnoreBindingErrors;

            if (this.HideParameter != null)
                convertedObject.HideParameter = (bool)this.HideParameter;

            convertedObject.InitializeOnSecondPass = this.InitializeOnSecondPass;

            convertedObject.ScriptBindingExpression = this.ScriptBindingExpression;
            convertedObject.DataPointAttribute = this.DataPointAttribute;
            convertedObject.ValueIsNumeric = this.ValueIsNumeric;
            convertedObject.ValueSupportsVQT = this.ValueSupportsVQT;

            if (this.InitializeFromTargetPath != null)
                convertedObject.InitializeFromTargetPath =  (bool) this.InitializeFromTargetPath;

            if (this.IsReadOnly != null)
                convertedObject.IsReadOnly = (bool)this.IsReadOnly;

            // IsCommonParameter is a plain bool, so false is copied even when it was never set.
            convertedObject.IsCommonParameter = this.IsCommonParameter;

            return convertedObject;
        }
    }
}
