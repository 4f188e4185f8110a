/*
 * Holds the version 1.2 shapes of the scripting parameter and localization classes, and turns each
 * into its current-version class through IVersionedClassConverter.ConvertToCurrent. Every property
 * is a plain get/set over a private field, so these classes raise no change notification and keep
 * no dependency properties even though they derive from DependencyObject. Conversion builds a
 * fresh current object and copies values across one property at a time. Nullable flags are copied
 * only when they hold a value. LocalizationResource converts its whole label list by calling each
 * LabelKey's own converter in turn.
 */
using System.Windows;
using System.Collections.ObjectModel;
using System.Linq;

namespace Valrotia.DataHubWebView.Versioned.Version_1_2
{
    //1.2 Scripting Model
    public class Parameter : DependencyObject, IVersionedClassConverter
    {
        #region properties & data members
        string _ParameterName;
        public string ParameterName
        {
            get { return _ParameterName; }
            set { _ParameterName = value; }
        }

        object _Value;
        public object Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        ParameterBindingType _BindingType;
        public ParameterBindingType BindingType
        {
            get { return _BindingType; }
            set { _BindingType = value; }
        }

        string _SimpleBindingExpression;
        public string SimpleBindingExpression
        {
            get { return _SimpleBindingExpression; }
            set { _SimpleBindingExpression = value; }
        }

        string _PointBindingExpression;
        public string PointBindingExpression
        {
            get { return _PointBindingExpression; }
            set { _PointBindingExpression = value; }
        }

        string _ScriptBindingExpression;
        public string ScriptBindingExpression
        {
            get { return _ScriptBindingExpression; }
            set { _ScriptBindingExpression = value; }
        }

        Controls.DataHubPointAttributes _DataPointAttribute;
        public Valrotia.DataHubWebView.Controls.DataHubPointAttributes DataPointAttribute
        {
            get { return _DataPointAttribute; }
            set { _DataPointAttribute = value; }
        }

        bool _ValueIsNumeric;
        public bool ValueIsNumeric
        {
            get { return _ValueIsNumeric; }
            set { _ValueIsNumeric = value; }
        }

        bool _ValueSupportsVQT;
        public bool ValueSupportsVQT
        {
            get { return _ValueSupportsVQT; }
            set { _ValueSupportsVQT = value; }
        }

        bool _WriteWhenBindingTypeIsNone;
        public bool WriteWhenBindingTypeIsNone
        {
            get { return _WriteWhenBindingTypeIsNone; }
            set { _WriteWhenBindingTypeIsNone = value; }
        }

        string _Default;
        public string Default
        {
            get { return _Default; }
            set { _Default = value; }
        }

        /// <summary>
        /// Starts as false rather than null, so conversion copies it unless something has
        /// explicitly set it to null.
        /// </summary>
        bool? _InitializeFromTargetPath = false;
        public bool? InitializeFromTargetPath
        {
            get { return _InitializeFromTargetPath; }
            set { _InitializeFromTargetPath = value; }
        }

        bool _InitializeOnSecondPass;
        public bool InitializeOnSecondPass
        {
            get { return _InitializeOnSecondPass; }
            set { _InitializeOnSecondPass = value; }
        }

        /// <summary>
        /// if true, the editor cannot be changed and will show as "grayed out"
        /// and will not inisialize from the target path
        /// </summary>
        bool? _IsReadOnly = null;
        /// <summary>
        /// Null means the flag was never set; ConvertToCurrent then skips it, so the current
        /// Parameter keeps whatever value it starts with.
        /// </summary>
        public bool? IsReadOnly
        {
            get { return _IsReadOnly; }
            set { _IsReadOnly = value; }
        }

        bool _InitializeEditorToReadOnly;
        public bool InitializeEditorToReadOnly
        {
            get { return _InitializeEditorToReadOnly; }
            set { _InitializeEditorToReadOnly = value; }
        }

        /// <summary>
        /// If true, then the default will be written everytime the editor initializes (when the script is loaded in the editor).
        /// Regardless of whether or not the parameter can be modified.
        /// Effects read path parameters only.
        /// </summary>
        bool _ResetToDefaultWhenEditorInitializes;
        /// <summary>
        /// The property name ends in "Initialized" while its field ends in "Initializes";
        /// ConvertToCurrent maps this property onto the current class's
        /// ResetToDefaultWhenEditorInitializes.
        /// </summary>
        public bool ResetToDefaultWhenEditorInitialized
        {
            get { return _ResetToDefaultWhenEditorInitializes; }
            set { _ResetToDefaultWhenEditorInitializes = value; }
        }

        bool _AlwaysWrite;
        /// <summary>
        /// AlwaysWrite and NeverWrite are independent flags; nothing in this class stops both from
        /// being true, and conversion passes both along unchanged.
        /// </summary>
        public bool AlwaysWrite
        {
            get { return _AlwaysWrite; }
            set { _AlwaysWrite = value; }
        }

        bool _NeverWrite;
        public bool NeverWrite
        {
            get { return _NeverWrite; }
            set { _NeverWrite = value; }
        }

        string _TargetPath;
        public string TargetPath
        {
            get { return _TargetPath; }
            set { _TargetPath = value; }
        }

        bool _TargetPathUsesCustomAttachedProperties;
        public bool TargetPathUsesCustomAttachedProperties
        {
            get { return _TargetPathUsesCustomAttachedProperties; }
            set { _TargetPathUsesCustomAttachedProperties = value; }
        }

        string _EditorType;
        public string EditorType
        {
            get { return _EditorType; }
            set 
            {
                // The comparison is string value equality, so assigning an equal string keeps the
                // stored instance and skips the write; the outcome is the same either way.
                if (_EditorType != value)
                {
                    _EditorType = value;
                }
            }
        }

        string _EditorTypeClass;
        public string EditorTypeClass
        {
            get { return _EditorTypeClass; }
            set 
            {
                // Unlike EditorType, this setter assigns without comparing first.
                _EditorTypeClass = value;
            }
        }

        string _EditorItemsSourceParameterName;
        public string EditorItemsSourceParameterName
        {
            get { return _EditorItemsSourceParameterName; }
            set { _EditorItemsSourceParameterName = value; }
        }

        bool _UseExpandedEditors;
        public bool UseExpandedEditors
        {
            get { return _UseExpandedEditors; }
            set { _UseExpandedEditors = value; }
        }

        /// <summary>
        /// The explicit false matches the bool default, so a new Parameter is not bindable until
        /// this is set.
        /// </summary>
        bool _IsBindable = false;
        public bool IsBindable
        {
            get { return _IsBindable; }
            set { _IsBindable = value; }
        }
        /// <summary>
        /// If true, then you can use the parameter name in a binding expression without it being
        /// considered an error in the script editor if the paramter type is invalid for a binding expression.
        /// </summary>
        bool? _IgnoreBindingErrors = null;
        /// <summary>
        /// Same three-state pattern as IsReadOnly: null is treated as unset and is not carried into
        /// the current Parameter.
        /// </summary>
        public bool? IgnoreBindingErrors
        {
            get { return _IgnoreBindingErrors; }
            set { _IgnoreBindingErrors = value; }
        }
        /// <summary>
        /// If hide == Default or true, and it is not a common parameter, then do not render the parameter in the UI
        /// title, footer etc.
        /// if hide == Default or false, then render it.
        /// if IsCommonParameter == true, behaves like the CommonParameter.Hide property
        /// </summary>
        bool? _HideParameter = null;
        /// <summary>
        /// Null, true and false are kept distinct here; ConvertToCurrent forwards only true or
        /// false and leaves null as the current class's starting value.
        /// </summary>
        public bool? HideParameter
        {
            get { return _HideParameter; }
            set { _HideParameter = value; }
        }
        /// <summary>
        /// If true, RuntimeLibrary will not add this parameter to it's parameter list and
        /// can be used as a common parameter
        /// </summary>
        bool _IsCommonParameter = false;
        public bool IsCommonParameter
        {
            get { return _IsCommonParameter; }
            set { _IsCommonParameter = value; }
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// IVersionedClassConverter reference, the way LocalizationResource reaches LabelKey. It
        /// copies the properties in the order they are declared and returns the new object typed as
        /// object, so callers must cast it.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.Parameter parameter = new Valrotia.DataHubWebView.Parameter();

            parameter.ParameterName = this.ParameterName;
            parameter.Value = this.Value;
            parameter.BindingType = this.BindingType;
            parameter.SimpleBindingExpression = this.SimpleBindingExpression;
            parameter.PointBindingExpression = this.PointBindingExpression;
            parameter.ScriptBindingExpression = this.ScriptBindingExpression;
            parameter.DataPointAttribute = this.DataPointAttribute;
            parameter.ValueIsNumeric = this.ValueIsNumeric;
            parameter.ValueSupportsVQT = this.ValueSupportsVQT;
            parameter.WriteWhenBindingTypeIsNone = this.WriteWhenBindingTypeIsNone;
            parameter.Default = this.Default;
            // For example, InitializeFromTargetPath left at its false default copies false, true
            // copies true, and null leaves the current Parameter's own value untouched. The same
            // guard protects IsReadOnly, IgnoreBindingErrors and HideParameter below.
            if (this.InitializeFromTargetPath.HasValue)
                parameter.InitializeFromTargetPath = this.InitializeFromTargetPath.Value;
            parameter.InitializeOnSecondPass = this.InitializeOnSecondPass;
            if (this.IsReadOnly.HasValue)
                parameter.IsReadOnly = this.IsReadOnly.Value;
            parameter.InitializeEditorToReadOnly = this.InitializeEditorToReadOnly;
            // This line bridges the naming difference, reading ResetToDefaultWhenEditorInitialized
            // and writing ResetToDefaultWhenEditorInitializes.
            parameter.ResetToDefaultWhenEditorInitializes = this.ResetToDefaultWhenEditorInitialized;
            parameter.AlwaysWrite = this.AlwaysWrite;
            parameter.NeverWrite = this.NeverWrite;
            parameter.TargetPath = this.TargetPath;
            parameter.TargetPathUsesCustomAttachedProperties = this.TargetPathUsesCustomAttachedProperties;
            parameter.EditorType = this.EditorType;
            parameter.EditorTypeClass = this.EditorTypeClass;
            parameter.EditorItemsSourceParameterName = this.EditorItemsSourceParameterName;
            parameter.UseExpandedEditors = this.UseExpandedEditors;
            parameter.IsBindable = this.IsBindable;
            if (this.IgnoreBindingErrors.HasValue)
                parameter.IgnoreBindingErrors = this.IgnoreBindingErrors.Value;
            if (this.HideParameter.HasValue)
                parameter.HideParameter = this.HideParameter.Value;
            parameter.IsCommonParameter = this.IsCommonParameter;
            return parameter;
        }
    }

    //1.2 Localization Model
    public class LocalizationResource : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// Starts empty rather than null, so a resource whose culture was never assigned converts
        /// with an empty UICulture instead of null.
        /// </summary>
        private string _UICulture = "";
        public string UICulture
        {
            get { return _UICulture; }
            set { _UICulture = value; }
        }
        /// <summary>
        /// Created when the object is constructed, so ConvertToCurrent can enumerate it even if
        /// nothing ever assigned the list. The setter can replace it with any collection, including
        /// null, and enumerating null throws a NullReferenceException.
        /// </summary>
        private ObservableCollection<LabelKey> _LabelKeys = new ObservableCollection<LabelKey>();
        public ObservableCollection<LabelKey> LabelKeys
        {
            get { return _LabelKeys; }
            set
            {
                _LabelKeys = value;
            }
        }
        /// <summary>
        /// Creates a new current resource, copies the culture, then appends one converted key for
        /// each 1.2 key. With an empty LabelKeys list, no keys are added to the result.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LocalizationResource resource = new Valrotia.DataHubWebView.LocalizationResource();

            resource.UICulture = this.UICulture;
            foreach(var labelKey in this.LabelKeys)
            {
                // Each key is converted through its own explicit ConvertToCurrent, and order is
                // preserved: source keys A, B, C arrive as A, B, C. The closing "as" cast yields
                // null rather than throwing if a converter returns some other type, so a null
                // entry would be added. A null item in the source list makes the first cast null,
                // and calling ConvertToCurrent on it throws.
                resource.LabelKeys.Add((labelKey as IVersionedClassConverter).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);
            }
            return resource;
        }
    }

    //1.2 Localization Model
    public class LabelKey : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// Key and Label both start empty rather than null, so a LabelKey that is never filled in
        /// still converts to empty strings.
        /// </summary>
        string _Key = "";
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
        string _Label = "";
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        /// <summary>
        /// Copies both strings into a new current LabelKey; LocalizationResource.ConvertToCurrent
        /// calls this once for each entry in its list.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LabelKey key = new Valrotia.DataHubWebView.LabelKey();

            key.Key = this.Key;
            key.Label = this.Label;

            return key;
        }
    }
}
