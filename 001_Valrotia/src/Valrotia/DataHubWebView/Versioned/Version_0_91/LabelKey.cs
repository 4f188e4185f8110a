/*
 * Holds one key and its label in the 0.91 layout, and through the explicit converter builds a
 * current-version LabelKey that carries the same two strings.
 */
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_91
{
    public class LabelKey : DependencyObject, IVersionedClassConverter
    {
        #region Data Members

        string _Key;
        string _Label;

        #endregion


        #region Attribution

        public string Key
        {
            get { return this._Key; }
            set { this._Key = value; }
        }

        public string Label
        {
            get { return this._Label; }
            set { this._Label = value; }
        }

        #endregion


        #region Version Converter interface

        /// <summary>
        /// This runs only through an IVersionedClassConverter reference, as the
        /// LocalizationResource conversion does, and it leaves this object unchanged.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            Valrotia.DataHubWebView.LabelKey k = new Valrotia.DataHubWebView.LabelKey();

            k.Key = this.Key;
            k.Label = this.Label;

            return k;
        }
        #endregion

    }
}
