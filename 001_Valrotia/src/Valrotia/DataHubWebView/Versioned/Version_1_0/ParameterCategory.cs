/*
 * Holds the version 1.0 form of a named group of parameters with four default flags and converts
 * it to the current ParameterCategory. Conversion creates a new object, copies the name, converts
 * each Parameter through its own IVersionedClassConverter and appends it, then copies the flags.
 */
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_1_0
{
    public class ParameterCategory : System.Windows.DependencyObject, IVersionedClassConverter
    {
        private string _ParameterCategoryName;

        public string ParameterCategoryName
        {
            get { return _ParameterCategoryName; }
            set { _ParameterCategoryName = value; }
        }

        /// <summary>
        /// Never created in this class; it must be assigned before conversion, because the loop
        /// enumerates it directly and would throw on null.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Parameter> _Parameters;

        public System.Collections.ObjectModel.ObservableCollection<Parameter> Parameters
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

        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.ParameterCategory to;
            to = new Valrotia.DataHubWebView.ParameterCategory();
            to.ParameterCategoryName = this.ParameterCategoryName;

            // Parameter order is kept; the as cast adds null for any conversion that yields
            // another type.
            foreach (Parameter p in Parameters)
            {
                to.Parameters.Add(((IVersionedClassConverter)p).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
            }

            // The four defaults are copied as they are and stay false if they were never set on
            // the 1.0 object.
            to.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
            to.IsReadOnlyDefault = this.IsReadOnlyDefault;
            to.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
            to.HideParameterDefault = this.HideParameterDefault;
            return to;
        }
    }
}
