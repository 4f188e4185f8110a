/*
 * Converts a 1.1 localization resource into the current type. The culture string is copied as is,
 * and each 1.1 LabelKey is converted in turn through its own IVersionedClassConverter and appended
 * to the new object's LabelKeys collection.
 */
using System;
using System.Windows;
using System.Collections.ObjectModel;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
    public class LocalizationResource : System.Windows.DependencyObject, IVersionedClassConverter
    {
        String _UICulture;

        public String UICulture { get { return _UICulture; } set { _UICulture = value; } }

        ObservableCollection<LabelKey> _LabelKeys;

        public ObservableCollection<LabelKey> LabelKeys { get { return _LabelKeys; } set { _LabelKeys = value; } }

        #region IVersionedClassConverter Members

        object IVersionedClassConverter.ConvertToCurrent()
        {
            // LabelKeys is not assigned here; the loop below adds into converted.LabelKeys, so
            // that collection must already be non-null on the new object.
            Valrotia.DataHubWebView.LocalizationResource converted = new Valrotia.DataHubWebView.LocalizationResource
            {
                UICulture = UICulture,
            };

            // A null LabelKeys adds nothing. An entry whose conversion is not a current LabelKey is
            // added as null.
            foreach (LabelKey label_key in LabelKeys ?? new ObservableCollection<LabelKey>())
                converted.LabelKeys.Add(((IVersionedClassConverter)label_key).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);

            return converted;
        }

        #endregion
    }
}
