/*
 * Holds a parameter category in its 1.2 shape and converts it into a new current
 * Valrotia.DataHubWebView.ParameterCategory; EditableObjectConfig's conversion calls it once per
 * category. It copies the name and the four default flags directly and converts each Parameter
 * through that type's own explicit IVersionedClassConverter implementation, keeping list order.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals;

namespace Valrotia.DataHubWebView.Versioned.Version_1_2
{
    /// <summary>
    /// Like EditableObjectConfig, this class derives from DependencyObject yet keeps every value in
    /// a private field, so setting a property raises no change notification.
    /// </summary>
    public class ParameterCategory : DependencyObject, IVersionedClassConverter
    {
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.ParameterCategory returnValue = new Valrotia.DataHubWebView.ParameterCategory();

            returnValue.ParameterCategoryName = this.ParameterCategoryName;

            // Parameters must be non-null because it is enumerated with foreach and nothing here
            // creates it. An empty list yields a category with no parameters, and the as-cast adds
            // null if a parameter converter returns another type.
            foreach (Parameter parameter in this.Parameters)
            {
                returnValue.Parameters.Add(((IVersionedClassConverter)parameter).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
            }

            // The four flags are plain booleans copied as is; a flag that was never set stays
            // false, the default for a bool field.
            returnValue.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
            returnValue.IsReadOnlyDefault = this.IsReadOnlyDefault;
            returnValue.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
            returnValue.HideParameterDefault = this.HideParameterDefault;

            return returnValue;
        }

        #region Persisted Properties

        private string _ParameterCategoryName;
        public string ParameterCategoryName
        {
            get { return _ParameterCategoryName; }
            set { _ParameterCategoryName = value; }
        }

        private ObservableCollection<Parameter> _Parameters;
        public ObservableCollection<Parameter> Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }

        private bool _InitializeFromTargetPathDefault;
        public bool InitializeFromTargetPathDefault
        {
            get { return _InitializeFromTargetPathDefault; }
            set { _InitializeFromTargetPathDefault = value; }
        }

        private bool _IsReadOnlyDefault;
        public bool IsReadOnlyDefault
        {
            get { return _IsReadOnlyDefault; }
            set { _IsReadOnlyDefault = value; }
        }

        private bool _IgnoreBindingErrorsDefault;
        public bool IgnoreBindingErrorsDefault
        {
            get { return _IgnoreBindingErrorsDefault; }
            set { _IgnoreBindingErrorsDefault = value; }
        }

        private bool _HideParameterDefault;
        public bool HideParameterDefault
        {
            get { return _HideParameterDefault; }
            set { _HideParameterDefault = value; }
        }

        #endregion
    }
}
