using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Email
{
    /// <summary>
    /// The email settings (UiEmailConfig) whose actions the email dialog edits.
    /// </summary>
    public class EmailConfigControl : UserControl
    {
        public UiEmailConfig UiFeatureConfig { get; } = new UiEmailConfig();

        /// <summary>
        /// Opens the email dialog on this control's configuration; the dialog edits its action list
        /// in place. Returns the dialog's result.
        /// </summary>
        public bool? EditActions()
        {
            var dialog = new EmailDialog(this) { Owner = Window.GetWindow(this) };
            dialog.LayoutRoot.DataContext = UiFeatureConfig.Config;
            return dialog.ShowDialog();
        }
    }
}
