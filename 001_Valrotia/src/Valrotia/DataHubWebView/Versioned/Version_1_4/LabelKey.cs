/*
 * Carries one version 1.4 key and label pair and converts it to the current LabelKey by copying
 * both strings into a new object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Valrotia.DataHubWebView.Controls;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView.Versioned.Version_1_4
{
    public class LabelKey : DependencyObject,
        IVersionedClassConverter
    {
        private string _Key;
        private string _Label;

        public string Key { get => _Key; set => _Key = value; }
        public string Label { get => _Label; set => _Label = value; }

        /// <summary>
        /// Explicit implementation, so callers must cast to IVersionedClassConverter first, as
        /// LocalizationResource does; null strings are copied as null.
        /// </summary>
        object IVersionedClassConverter.ConvertToCurrent()
        {
            var newLabelKey =
                new Valrotia.DataHubWebView.LabelKey()
                {
                    Key = this.Key,
                    Label = this.Label
                };

            return newLabelKey;
        }
    }
}
