using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Asks for one line of text (several with TextPromptOptions.MultiLine): a title, a prompt
    /// above the text box, optional instructions below it, OK and Cancel. Text holds the answer.
    /// </summary>
    public class TextPromptDialog : PersistentWindow
    {
        private readonly TextBox TBText = new TextBox { Margin = new Thickness(4) };

        public string Text
        {
            get { return TBText.Text; }
            set { TBText.Text = value; }
        }

        public TextPromptDialog(DependencyObject owner, string title, string prompt, string startingText,
            TextPromptOptions options = TextPromptOptions.None, string positionName = null,
            string instruction1 = null, string instruction2 = null)
        {
            Owner = owner as Window ?? Window.GetWindow(owner);
            Title = title;
            SizeToContent = SizeToContent.WidthAndHeight;
            MinWidth = 320;
            Text = startingText ?? "";
            if (options.HasFlag(TextPromptOptions.MultiLine))
            {
                TBText.AcceptsReturn = true;
                TBText.TextWrapping = TextWrapping.Wrap;
                TBText.MinHeight = 120;
            }

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new Label { Content = prompt });
            panel.Children.Add(TBText);
            foreach (var instruction in new[] { instruction1, instruction2 })
            {
                if (!string.IsNullOrEmpty(instruction))
                    panel.Children.Add(new TextBlock { Text = instruction, Margin = new Thickness(4) });
            }
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) });
            panel.Children.Add(buttons);
            Content = panel;
            Loaded += (s, e) => TBText.Focus();
            if (!string.IsNullOrEmpty(positionName))
                SetWindowConfiguration(positionName);
        }

        /// <summary>
        /// The text entered, or null when the dialog was cancelled.
        /// </summary>
        public static string ShowDialog(DependencyObject owner, string title, string prompt, string startingText,
            TextPromptOptions options, string positionName)
        {
            var dialog = new TextPromptDialog(owner, title, prompt, startingText, options, positionName);
            return dialog.ShowDialog() == true ? dialog.Text : null;
        }
    }
}
