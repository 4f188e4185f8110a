/*
 * Base pane for the logging selectors that translates its controls whenever the pane raises
 * Loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
    public class SelectorPane : UserControl
    {
        public SelectorPane()
        {
            // Subscribing here gives every derived pane translation without its own handler.
            Loaded += SelectorPane_Loaded;
        }

        private void SelectorPane_Loaded(object sender, RoutedEventArgs e)
        {
            // Translate the controls to the correct language
            PersistentWindow.TranslateControls(this, true);
        }
    }
}
