namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
    using Valrotia.DataHubWebView;
    using System.Collections.ObjectModel;
    using System.Windows;

    /// <summary>
    /// Defines a base for localizable resources.
    /// </summary>
    public class LocalizationResource : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// The backing object for the UICulture property.
        /// </summary>
        string _UICulture = null;

        /// <summary>
        /// The backing object for the LabelKeys property.
        /// </summary>
        ObservableCollection<LabelKey> _LabelKeys = null;

        /// <summary>
        /// Gets or sets the UICulture of this localization resource.
        /// </summary>        
        public string UICulture
        { get { return _UICulture; } set { _UICulture = value; } }

        /// <summary>
        /// Gets the collection of label keys.
        /// </summary>
        public ObservableCollection<LabelKey> LabelKeys
        { get { return _LabelKeys; } set { _LabelKeys = value; } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Converts this resource and each of its label keys into the current format. The culture
        /// string is copied as it is, and the keys are converted one by one in collection order.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LocalizationResource rv = new Valrotia.DataHubWebView.LocalizationResource()
            {
                UICulture = this.UICulture,
            };

            // Each key converts itself through its own IVersionedClassConverter implementation,
            // and the keys are added in their original order. The result is cast with "as", so a
            // conversion that returned another type would add null.
            if (LabelKeys != null)
                foreach (LabelKey key in LabelKeys)
                    rv.LabelKeys.Add(((IVersionedClassConverter)key).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);

            // The caller receives a Valrotia.DataHubWebView.LocalizationResource typed as object.
            return rv;
           
        }

        #endregion
    }
}
