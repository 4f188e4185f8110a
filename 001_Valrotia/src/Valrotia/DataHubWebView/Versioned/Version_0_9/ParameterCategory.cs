/*
 * Carries a version 0.9 parameter category and rebuilds it as the current
 * Valrotia.DataHubWebView.ParameterCategory. Its fields are plain get/set values. Conversion
 * copies the name and the four default flags, and converts each parameter through that parameter's
 * own IVersionedClassConverter implementation. EditableObjectConfig's conversion calls this method
 * once for each of its categories.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_9
{
    public class ParameterCategory : DependencyObject, IVersionedClassConverter
    {
        private string _ParameterCategoryName;
        private ObservableCollection<Parameter> _Parameters;
        private bool _InitializeFromTargetPathDefault;
        private bool _IsReadOnlyDefault;
        private bool _IgnoreBindingErrorsDefault;
        private bool _HideParameterDefault;
        public string ParameterCategoryName
        {
            get { return _ParameterCategoryName; }
            set { _ParameterCategoryName = value; }
        }
        public ObservableCollection<Parameter> Parameters
        {
            get { return _Parameters; }
            set { _Parameters = value; }
        }
        public bool InitializeFromTargetPathDefault
        {
            get { return _InitializeFromTargetPathDefault; }
            set { _InitializeFromTargetPathDefault = value; }
        }
        public bool IsReadOnlyDefault
        {
            get { return _IsReadOnlyDefault; }
            set { _IsReadOnlyDefault = value; }
        }
        public bool IgnoreBindingErrorsDefault
        {
            get { return _IgnoreBindingErrorsDefault; }
            set { _IgnoreBindingErrorsDefault = value; }
        }
        public bool HideParameterDefault
        {
            get { return _HideParameterDefault; }
            set { _HideParameterDefault = value; }
        }

        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.ParameterCategory obj = new Valrotia.DataHubWebView.ParameterCategory();
            obj.ParameterCategoryName = this.ParameterCategoryName;
            // Parameters must be non-null here, because foreach over null throws. Each item is
            // converted and appended in source order, so an empty list leaves the result list with
            // nothing added.
            foreach (var item in this.Parameters)
                obj.Parameters.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
            // The four default flags carry over unchanged. Unlike EditableObjectConfig, this
            // conversion fills in no new values with fixed defaults.
            obj.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
            obj.IsReadOnlyDefault = this.IsReadOnlyDefault;
            obj.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
            obj.HideParameterDefault = this.HideParameterDefault;
            return obj;
        }
    }
}
