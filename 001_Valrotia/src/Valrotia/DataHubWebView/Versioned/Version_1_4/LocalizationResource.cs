using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    /// <summary>
    /// Version 1.4 per-culture label table. It converts to the current LocalizationResource by
    /// converting each LabelKey in order.
    /// </summary>
    public class LocalizationResource : DependencyObject,
        IVersionedClassConverter
    {
        private string _UICulture;
        private ObservableCollection<LabelKey> _LabelKeys;

        public string UICulture { get => _UICulture; set => _UICulture = value; }
        public ObservableCollection<LabelKey> LabelKeys { get => _LabelKeys; set => _LabelKeys = value; }

        object IVersionedClassConverter.ConvertToCurrent()
        {
            var newLocalizationResource = new Valrotia.DataHubWebView.LocalizationResource();
            newLocalizationResource.UICulture = UICulture;
            // Adds to the LabelKeys collection that the new object already holds, and never
            // replaces that collection. A null or empty LabelKeys here gives an empty table.
            foreach (var key in LabelKeys ?? new ObservableCollection<LabelKey>())
                newLocalizationResource.LabelKeys.Add(((IVersionedClassConverter)key).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);

            return newLocalizationResource;
        }
    }
}
