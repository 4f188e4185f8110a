using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RemoteConfig
{
    /// <summary>
    /// The program's own settings (Edit Connection Settings): the HTTP timeout of the REST calls,
    /// edited on the ConfigurationSet given. OK closes it with true.
    /// </summary>
    public class AppSettingsDialog : PersistentWindow
    {
        public override string TranslationDomain => "datahubgui";

        public AppSettingsDialog(ConfigurationSet settings)
        {
            Title = "Connection Settings";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DataContext = settings;
            var timeout = new TextBox { MinWidth = 100, Margin = new Thickness(4) };
            timeout.SetBinding(TextBox.TextProperty, new Binding("HttpTimeoutMs"));
            var row = new StackPanel { Orientation = Orientation.Horizontal };
            row.Children.Add(new Label { Content = "HTTP timeout (ms):" });
            row.Children.Add(timeout);
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) });
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(row);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
