/*
 * Holds one named group of parameters in the 1.4 layout, together with the default flags for that
 * group, and converts it into the current ParameterCategory. ConvertToCurrent copies the name,
 * upgrades each Parameter through IVersionedClassConverter into the new object's list, then copies
 * the flags and help text.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    /// <summary>
    /// The interface is implemented explicitly here too; EditableObjectConfig's conversion reaches
    /// this method through a cast.
    /// </summary>
    public class ParameterCategory : DependencyObject, IVersionedClassConverter
    {
        #region [Private Members]

        string _ParameterCategoryName;
        /// <summary>
        /// This list is null until assigned. ConvertToCurrent iterates it, so a null list throws
        /// NullReferenceException, while an empty list yields a category with no parameters.
        /// </summary>
        ObservableCollection<Parameter> _Parameters;
        /// <summary>
        /// The Default flags are stored per category. The conversion copies them verbatim and does
        /// not apply them to the individual parameters.
        /// </summary>
        bool _InitializeFromTargetPathDefault;
        bool _IsReadOnlyDefault;
        bool _IgnoreBindingErrorsDefault;
        bool _HideParameterDefault;
        bool _IsEventHandlerDefault;
        string _HelpInfo;
        

        #endregion

        #region [Public Members]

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


        public bool IsEventHandlerDefault
        {
            get { return _IsEventHandlerDefault; }
            set { _IsEventHandlerDefault = value; }
        }


        public string HelpInfo
        {
            get { return _HelpInfo; }
            set { _HelpInfo = value; }
        }

        #endregion

        #region IVersionedClassConverter Members

        object IVersionedClassConverter.ConvertToCurrent()
        {
            var current = new Valrotia.DataHubWebView.ParameterCategory();
            current.ParameterCategoryName = this.ParameterCategoryName;
            // Parameters are converted before the flags are copied. Each result goes through as,
            // so a conversion returning another type adds null. The current object's Parameters
            // list must already exist, since this code adds to it rather than creating it.
            foreach (var item in this.Parameters)
                current.Parameters.Add(((IVersionedClassConverter)item).ConvertToCurrent() as Valrotia.DataHubWebView.Parameter);

            current.InitializeFromTargetPathDefault = this.InitializeFromTargetPathDefault;
            current.IsReadOnlyDefault = this.IsReadOnlyDefault;
            current.IgnoreBindingErrorsDefault = this.IgnoreBindingErrorsDefault;
            current.HideParameterDefault = this.HideParameterDefault;
            current.IsEventHandlerDefault = this.IsEventHandlerDefault;
            current.HelpInfo = this.HelpInfo;

            return current;
        }

        #endregion
    }
}
