/*
 * Holds a UI culture and its 0.91 label/key pairs, and converts them into a current
 * LocalizationResource. Conversion copies the culture first. It then converts each old LabelKey in
 * collection order through that item's own converter and appends the result. The new collection
 * therefore matches the old one item for item, and the old objects stay unchanged.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
    public class LocalizationResource : DependencyObject, IVersionedClassConverter
    {
        #region Data Members

        string _UICulture;
        ObservableCollection<Valrotia.DataHubWebView.Versioned.Version_0_91.LabelKey> _LabelKeys;

        #endregion

        #region Attribution

        public string UICulture
        {
            get { return this._UICulture; }
            set { this._UICulture = value; }
        }

        public ObservableCollection<Valrotia.DataHubWebView.Versioned.Version_0_91.LabelKey> LabelKeys
        {
            get { return this._LabelKeys; }
            set { this._LabelKeys = value; }
        }

        #endregion

        #region Version Converter interface
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LocalizationResource l = new Valrotia.DataHubWebView.LocalizationResource();

            l.UICulture = this.UICulture;

            // A null LabelKeys collection adds nothing.
            foreach (Valrotia.DataHubWebView.Versioned.Version_0_91.LabelKey currentLabelKey in this.LabelKeys ?? new ObservableCollection<Valrotia.DataHubWebView.Versioned.Version_0_91.LabelKey>())
            {
                // The as cast yields a non-null value here, because the 0.91 LabelKey converter
                // returns a current LabelKey. A null entry inside the old collection would make
                // the interface call throw.
                l.LabelKeys.Add(((IVersionedClassConverter)currentLabelKey).ConvertToCurrent() as Valrotia.DataHubWebView.LabelKey);
            }

            return l;
        }

        #endregion
    }
}
