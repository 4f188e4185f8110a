/*
 * Converts a 0.92 localization resource, made of a UI culture and a list of label/key pairs, into
 * the current LocalizationResource. The culture is copied as is, and each pair is converted in its
 * original order through LabelKey's ConvertToCurrent.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
    public class LocalizationResource : DependencyObject,IVersionedClassConverter
    {
        public string UICulture {get; set;}
        public ObservableCollection<LabelKey> LabelKeys {get; set;}

        //
        // IVersionedClassConverter.ConvertToCurrent()
        //
        object IVersionedClassConverter.ConvertToCurrent()
        {
            var convertedObject = new Valrotia.DataHubWebView.LocalizationResource();

            convertedObject.UICulture = this.UICulture;

            // LabelKeys is never initialized here; a saved resource without a LabelKeys
            // collection converts to an empty one.
            foreach (var labelKey in this.LabelKeys ?? new ObservableCollection<LabelKey>())
            {
                // ConvertToCurrent is implemented explicitly, so each item must be cast to
                // IVersionedClassConverter to call it; the returned object is then cast back with
                // as.
                convertedObject.LabelKeys.Add(((IVersionedClassConverter)labelKey).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);
            }

            return convertedObject;
        }
    }
}
