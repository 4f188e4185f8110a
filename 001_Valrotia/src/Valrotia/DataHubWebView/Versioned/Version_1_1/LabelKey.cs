/*
 * Holds a key and label pair in the 1.1 shape and, through IVersionedClassConverter, copies both
 * strings unchanged into a new current-version LabelKey.
 */
using System;
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_1_1
{
    public class LabelKey : System.Windows.DependencyObject, IVersionedClassConverter
    {
        String _Key;
        String _Label;

        public String Key { get { return _Key; } set { _Key = value; } }
        public String Label { get { return _Label; } set { _Label = value; } }

        #region IVersionedClassConverter Members

        /// <summary>
        /// Explicit implementation, so it is reached only through an interface cast, as
        /// LocalizationResource does.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            return new Valrotia.DataHubWebView.LabelKey
            {
                Key = Key,
                Label = Label,
            };
        }

        #endregion
    }
}
