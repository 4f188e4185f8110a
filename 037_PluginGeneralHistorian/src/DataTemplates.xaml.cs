/*
 * Handles events from controls in the settings templates, and each handler writes user input back
 * into the SettingsProperty bound as that control's DataContext. The token button runs an external
 * configurator and reads its result from a file, while the reset-id text box and the reset-date
 * picker push their values as strings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Valrotia;
using System.IO;


namespace Plugin_GeneralHistorian
{
    /// <summary>
    /// Interaction logic for DataTemplates.xaml
    /// </summary>
    public partial class DataTemplates : System.Windows.Controls.UserControl
    {
        public DataTemplates()
        {
            InitializeComponent();
        }

        private void BGetToken_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext must be a SettingsProperty, which is the setting that
            // receives the token.
            SettingsProperty settingsProperty = (sender as Button).DataContext as SettingsProperty;

            string tokenFilePath = System.Environment.ExpandEnvironmentVariables("%HOMEPATH%\\Documents\\DataSourceReg.txt");
            // Blocks the UI thread until the configurator exits, so the token file is read only
            // after the tool has finished.
            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(PluginClass.m_MainThread.m_InstallDir, @"InsightPublisher\aahCloudConfigurator.exe")) { UseShellExecute = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden, CreateNoWindow = true }))
            {
                process.WaitForExit();
            }

            // If the tool wrote no file, the setting keeps its previous value.
            if (System.IO.File.Exists(tokenFilePath))
                settingsProperty.SetValue(System.IO.File.ReadAllText(tokenFilePath).Trim());
        }

        private void BRetransmit_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void BSkipTo_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void TBResetId_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            (textbox.DataContext as SettingsProperty).SetValue(textbox.Text);
        }

        private void DPResetDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var settingsProperty = (sender as DatePicker).DataContext as SettingsProperty;
                DateTime value = (DateTime)e.AddedItems[0];
                // Dates are stored as text with 24-hour time, and the comparison below skips
                // setting a value that has not changed.
                string dstr = value.ToString("yyyy-MM-dd HH:mm:ss");
                if (settingsProperty.Value != dstr)
                {
                    settingsProperty.SetValue(dstr);
                }
            }
        }
    }
}
