/*
 * Holds a label and its key in the 0.92 shape and converts it to the current LabelKey by copying
 * both strings.
 */
using System.Windows;

namespace Valrotia.DataHubWebView.Versioned.Version_0_92
{
    public class LabelKey : DependencyObject, IVersionedClassConverter
    {
        public string Key { get; set; }
        public string Label { get; set; }

        object IVersionedClassConverter.ConvertToCurrent()
        {
            return new Valrotia.DataHubWebView.LabelKey() { Key = this.Key, Label = this.Label };
        }
    }
}
