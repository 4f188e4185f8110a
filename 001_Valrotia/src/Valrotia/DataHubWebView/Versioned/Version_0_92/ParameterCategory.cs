/*
 * Holds one group of parameters and four per-category default flags in the Version_0_92 layout,
 * and converts it into the current Valrotia.DataHubWebView.ParameterCategory.
 * EditableObjectConfig.ConvertToCurrent calls this for each of its categories, and this method in
 * turn converts each Parameter, so conversion flows from element to category to parameter.
 */
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Browser;
using Valrotia.DataHubWebView;

namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
    /// <summary>
    /// Data container class
    /// Holds information for category groupings for parameters
    /// </summary>
    public class ParameterCategory : DependencyObject, IVersionedClassConverter
    {

        #region private data members

        private string _ParameterCategoryName;

        /// <summary>
        /// Enumerated without a null check in ConvertToCurrent, so it must be set first. An empty
        /// collection yields a category with no parameters.
        /// </summary>
        private ObservableCollection<Parameter> _Parameters;
        /// <summary>
        /// The four Default flags are copied one to one into the current object, after its
        /// parameters have been added.
        /// </summary>
        private bool _InitializeFromTargetPathDefault;
        private bool _IsReadOnlyDefault;
        private bool _IgnoreBindingErrorsDefault;
        private bool _HideParameterDefault;
        #endregion

        #region public properties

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
        #endregion

        /// <summary>
        /// Returns a new current-version category and leaves this instance and its Parameters
        /// unmodified.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.ParameterCategory newObj = new Valrotia.DataHubWebView.ParameterCategory();

            newObj.ParameterCategoryName = ParameterCategoryName;

            // Clone the collection
            foreach (var parameter in this.Parameters)
            {
                // Each parameter must implement IVersionedClassConverter, or the cast throws.
                // Because of the as cast, a result of another type becomes a null entry.
                // Parameters keep their source order.
                newObj.Parameters.Add(((IVersionedClassConverter)parameter).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);
            }
            newObj.InitializeFromTargetPathDefault = InitializeFromTargetPathDefault;
            newObj.IsReadOnlyDefault = IsReadOnlyDefault;
            newObj.IgnoreBindingErrorsDefault = IgnoreBindingErrorsDefault;
            newObj.HideParameterDefault = HideParameterDefault;

            return newObj;
        }

    }
}
