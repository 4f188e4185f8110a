/*
 * Code-behind for the web server settings page, bound to a UiWebServerConfig. Each time the bound
 * Config is replaced, a copy is stored in OriginalConfig. ValidateApply compares the edited access
 * settings against that snapshot to decide whether applying needs the user's confirmation.
 * Toggling SSL moves the port between 80 and 443, and the browse buttons write chosen paths into
 * the config.
 */
using Valrotia.NancyApi.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.WebServer
{
    public partial class WebServerConfigControl : ConfigControlBase<WebServerApiWrapper, WebServerConfiguration, UiWebServerConfig>
    {
        /// <summary>
        /// Snapshot of the last loaded Config; it stays null until the first non-null Config is
        /// reported.
        /// </summary>
        public WebServerConfiguration OriginalConfig;

        public override string FeatureName
        {
            get { return "WebServer"; }
        }

        public override string TranslationDomain
        {
            get { return "datahubgui"; }
        }

        public WebServerConfigControl()
        {
            InitializeComponent();
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            this.LayoutRoot.DataContext = UiFeatureConfig;
            this.UiFeatureConfig.PropertyChanged += UiFeatureConfig_PropertyChanged;
        }

        private void UiFeatureConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change notified under the name Config refreshes the snapshot; other property
            // names leave it as it was.
            if (e.PropertyName == "Config")
            {
                if (UiFeatureConfig.Config != null)
                {
                    // Stored as a Copy rather than the same reference, so edits made through the
                    // bound Config are not mirrored into the snapshot.
                    OriginalConfig = UiFeatureConfig.Config.Copy();
                }
            }
        }

        private void UseSsl_Checked(object sender, RoutedEventArgs e)
        {
            if (XmlFeatureConfig != null)
            {
                // Only a port equal to the other scheme's default is switched: with SSL on, 80
                // becomes 443; with SSL off, 443 becomes 80; a port such as 8080 stays as it is.
                if (XmlFeatureConfig.IsSsl == true && XmlFeatureConfig.Port == 80)
                    XmlFeatureConfig.Port = 443;
                if (XmlFeatureConfig.IsSsl == false && XmlFeatureConfig.Port == 443)
                    XmlFeatureConfig.Port = 80;
            }
        }

        private void BSelectDocRoot_Click(object sender, RoutedEventArgs e)
        {
            var returnValue = Utilities.PromptForFileOrFolder("Document Root Folder", XmlFeatureConfig.DocumentRoot, "", "", folderPicker: true);
            // A null result leaves the value unchanged, while any other string, an empty one
            // included, is written; the three file pickers below follow the same rule.
            if (returnValue != null)
                XmlFeatureConfig.DocumentRoot = returnValue;
        }

        private void BSelectErrorLog_Click(object sender, RoutedEventArgs e)
        {
            var returnValue = Utilities.PromptForFileOrFolder("Error Log File", XmlFeatureConfig.ErrorLog, "Log Files", "*.log");
            if (returnValue != null)
                XmlFeatureConfig.ErrorLog = returnValue;
        }

        private void BSelectAccessLog_Click(object sender, RoutedEventArgs e)
        {
            var returnValue = Utilities.PromptForFileOrFolder("Access Log File", XmlFeatureConfig.AccessLog, "Log Files", "*.log");
            if (returnValue != null)
                XmlFeatureConfig.AccessLog = returnValue;
        }

        private void BSelectSslCert_Click(object sender, RoutedEventArgs e)
        {
            var returnValue = Utilities.PromptForFileOrFolder("SSL Certificate File", XmlFeatureConfig.SslCertificate, "PEM Certificate Files", "*.pem");
            if (returnValue != null)
                XmlFeatureConfig.SslCertificate = returnValue;
        }

        /// <summary>
        /// Applies without asking only when the server stays enabled and the realm, SSL flag, port,
        /// SSL port and password use all equal the snapshot. Any change among these, or disabling,
        /// prompts with Yes/No, and the method returns true only on Yes.
        /// </summary>
        public override bool ValidateApply()
        {
            var returnValue = false;
            // Example: changing only Port from 8080 to 9090 fails this check and shows the
            // lose-contact prompt, while changing only DocumentRoot passes straight through
            // because it is not compared.
            if (
                    OriginalConfig.AuthenticationRealm == UiFeatureConfig.Config.AuthenticationRealm &&
                    UiFeatureConfig.Config.Enabled == true &&
                    OriginalConfig.IsSsl == UiFeatureConfig.Config.IsSsl &&
                    OriginalConfig.Port == UiFeatureConfig.Config.Port &&
                    OriginalConfig.SslPort == UiFeatureConfig.Config.SslPort &&
                    OriginalConfig.UsePassword == UiFeatureConfig.Config.UsePassword)
            {
                returnValue = true;
            }
            else
            {
                // Any Enabled value other than true takes the disable warning rather than the
                // lose-contact warning.
                if (UiFeatureConfig.Config.Enabled != true)
                {
                    if (MessageBox.Show(_("When you apply these settings you will disable access from this application.  You will not be able to recover it until you change the settings through the native interface.  Do you want to continue?"), _("Access Parameters Changed"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        returnValue = true;
                    }
                }
                else
                {
                    if (MessageBox.Show(_("When you apply these changes you will lose contact from this application.  You must modify the connection parameters to match these new settings.  Do you want to continue?"), _("Access Parameters Changed"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        returnValue = true;
                    }
                }
            }
            return returnValue;
        }
    }
}
