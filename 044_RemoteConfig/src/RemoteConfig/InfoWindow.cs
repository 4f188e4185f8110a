/*
 * Manages one lazily created window of type WindowType for a ConfigPage, with the page's Config as
 * its DataContext. The window is translated when it loads, and the reference is dropped when it
 * closes so the next Show builds a fresh one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig
{
    public class InfoWindow<WindowType> where WindowType : Window, new()
    {
        private ConfigPage ParentDialog;
        public WindowType Dialog { get; private set; }
        private string TranslationDomain { get; set; }
        public InfoWindow(ConfigPage parentDialog, string translationDomain)
        {
            ParentDialog = parentDialog;
            TranslationDomain = translationDomain;
        }

        public void Show()
        {
            if (Dialog == null)
            {
                Dialog = new WindowType();
                // ConnectData is called only when a new window is created, and before the
                // DataContext is bound.
                ParentDialog.Config.ConnectData();
                Dialog.DataContext = ParentDialog.Config;
                Dialog.Closed += Dialog_Closed;
                Dialog.Loaded += Dialog_Loaded;
                Dialog.Show();
            }
            else if (Dialog.IsVisible)
            {
                // An already visible window is restored rather than opened a second time.
                Dialog.Restore();
            }
            else
            {
                // A hidden window is shown again as the same instance, keeping its state.
                Dialog.Show();
            }
        }

        public void Hide()
        {
            if (Dialog != null)
            {
                ((Window)Dialog).Hide();
            }
        }

        public void Translate()
        {
            UiConfig.TranslateControls((UIElement)Dialog, TranslationDomain);
        }

        void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Translation waits for Loaded so that the dialog's controls exist when
            // TranslateControls runs.
            Translate();
        }

        void Dialog_Closed(object sender, EventArgs e)
        {
            // A closed WPF window cannot be shown again, so the reference is cleared and Show will
            // create a new one.
            Dialog = null;
        }
    }
}
