using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView.Versioned.Version_1_0
{
    /// <summary>
    /// Serializable class representing one LocalizationResource
    /// </summary>
    public class LocalizationResource : DependencyObject, IVersionedClassConverter
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Private string name of culture 
        /// </summary>
        private string _UICulture = null;

        /// <summary>
        /// Collection of label key value pairs 
        /// </summary>
        private ObservableCollection<LabelKey> _LabelKeys;

        #endregion
        #region PUBLIC PROPERTIES

        /// <summary>
        /// Public string name of culture 
        /// </summary>
        public string UICulture
        {
            get { return _UICulture; }
            set { _UICulture = value; }
        }

        /// <summary>
        /// Public collection of label key value pairs 
        /// </summary>
        public ObservableCollection<LabelKey> LabelKeys
        {
            get { return _LabelKeys; }
            set { _LabelKeys = value; }
        }
        #endregion

        /// <summary>
        /// Converts the legacy LocalizationResource to the latest version of LocalizationResource.
        /// </summary>
        /// <returns></returns>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // The current LabelKeys collection is filled with Add, so the current
            // LocalizationResource must come with that collection already created.
            Valrotia.DataHubWebView.LocalizationResource resource = new Valrotia.DataHubWebView.LocalizationResource();
            resource.UICulture = this.UICulture;
            // LabelKeys is never set in this class, so a saved resource without label keys leaves
            // it null and this loop throws.
            foreach (LabelKey lk in this.LabelKeys)
            {
                // The "as" cast yields null if a converter returns another type, and that null is
                // added without a check; the order of keys is kept.
                resource.LabelKeys.Add(((IVersionedClassConverter)lk).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);
            }

            return resource;            
        }
    }

    /// <summary>
    /// This is a replacement class for LabelKey that uses basic types instead of 
    /// type that have been refactored.
    /// </summary>
    public class LabelKey : DependencyObject, IVersionedClassConverter
    {
        private string _Key;
        private string _Label;

        /// <summary>
        /// The localization Key 
        /// </summary>
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        /// <summary>
        /// The localized text
        /// </summary>
        public string Label
        {
            get { return _Label; }
            set { _Label = value; }
        }
        /// <summary>
        /// Converts the legacy LabelKey to the latest version of LabelKey
        /// </summary>
        /// <returns></returns>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            // Key and Label are copied as they are; duplicate keys are not detected here or in the
            // resource conversion.
            Valrotia.DataHubWebView.LabelKey label = new Valrotia.DataHubWebView.LabelKey();
            label.Key = this.Key;
            label.Label = this.Label;
            return label;
        }
    }
}
