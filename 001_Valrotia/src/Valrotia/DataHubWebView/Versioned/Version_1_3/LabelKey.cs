namespace Valrotia.DataHubWebView.Versioned.Version_1_3
{
    using Valrotia.DataHubWebView;
    using System.Windows;

    /// <summary>
    /// Defines a class for holding translations for UI elements.
    /// </summary>
    public class LabelKey : DependencyObject, IVersionedClassConverter
    {
        /// <summary>
        /// The backing object for the Key property.
        /// </summary>
        string _Key = null;

        /// <summary>
        /// The backing object for the Label property.
        /// </summary>
        string _Label = null;

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        public string Key
        { get { return _Key; } set { _Key = value; } }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label
        { get { return _Label; } set { _Label = value; } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Converts this label key to the current format. Key and Label are copied directly, and
        /// null values stay null.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LabelKey rv = new Valrotia.DataHubWebView.LabelKey()
            {
                Key = this.Key,
                Label = this.Label,
            };

            // Always a Valrotia.DataHubWebView.LabelKey, which LocalizationResource's conversion
            // relies on when it casts with "as".
            return rv;            
        }

        #endregion
    }
}
