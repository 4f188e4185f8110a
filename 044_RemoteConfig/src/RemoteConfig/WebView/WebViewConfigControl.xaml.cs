/*
 * Code-behind for the web view settings page, bound to a UiWebViewConfig. On each status tick it
 * asks the application API for its domain list and appends any domain not yet in the config's
 * DataDomains. The launch button opens the web view through a registered lormelin URL handler and
 * falls back to the default browser, showing any failure in a message box.
 */
using Valrotia.NancyApi.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.WebView
{
    /// <summary>
    /// Interaction logic for WebViewConfigControl.xaml
    /// </summary>
    public partial class WebViewConfigControl : ConfigControlBase<WebViewApiWrapper, WebViewConfiguration, UiWebViewConfig>
    {
        public override string FeatureName
        {
            get { return "WebView"; }
        }

        public override string TranslationDomain
        {
            get { return "webview"; }
        }

        public WebViewConfigControl()
        {
            InitializeComponent();
        }

        public override bool UsesStatusTimer
        {
            get { return true; }
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            this.LayoutRoot.DataContext = UiFeatureConfig;
            this.OnStatusUpdateTick += WebViewConfigControl_OnStatusUpdateTick;
        }

        private async void WebViewConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            // The domain list comes from UiConfig.AppApi rather than FeatureApi.
            var statusInformation = await this.UiConfig.MakeApiCall(false, () => UiConfig.AppApi.GetDomainsAsync());
            if (statusInformation != null && UiFeatureConfig.Config != null)
            {
                // Matching is by name: domains already present are left as they are, none are
                // removed, and new ones are added with false. Example: the config has a and b, and
                // the server reports b, c and c, so c is added once.
                var domains = UiFeatureConfig.Config.DataDomains.Select(x => x.Name);
                var newDomains = statusInformation.Domains.Except(domains);
                foreach (var newDomain in newDomains)
                {
                    UiFeatureConfig.Config.DataDomains.Add(new WebViewDomain(newDomain, false));
                }
            }
        }

        private void BLoadWebView_Click(object sender, RoutedEventArgs e)
        {
            var hostName = this.UiConfig.ConnectionConfig.HostName;
            var port = this.UiConfig.ConnectionConfig.HttpPort;
            var isSSL = this.UiConfig.ConnectionConfig.HttpIsSsl;
            var protocol = isSSL ? "https" : "http";
            // Builds the custom-scheme launch URL. The booleans format as True or False, and the
            // single port is passed as both tcpport and webport.
            var url = $"lormelin://webapp/?Name={hostName}.{port}.webview&SourceUrl={protocol}://{hostName}:{port}/webapp/webview&Type=WebView&Host={hostName}&Parameters=host={hostName} tcpport={port} webport={port} dataprotocol=WebSocket usessl={isSSL} usehttps={isSSL}";
            string potentialErrorMsg = null;
            try
            {
                // The key serves only to check that a lormelin handler is registered, and it is
                // disposed at once.
                Microsoft.Win32.RegistryKey appPath = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("lormelin\\shell\\open\\command");
                System.Diagnostics.Process p = null;
                if (appPath != null)
                {
                    appPath.Dispose();
                    p = System.Diagnostics.Process.Start(url);
                }
                else
                {
                    MessageBox.Show(_("Please install the Web Application Manager"), _("Installation Required"), MessageBoxButton.OK);
                }
                if (p == null)
                {
                    url = $"{(isSSL ? "https" : "http")}://{hostName}:{port}/";
                    p = System.Diagnostics.Process.Start(url);
                    if (p == null)
                        potentialErrorMsg = "Could not launch application, and could not launch default browser.";
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the registry read or from either launch are shown in a message
                // box instead of propagating out of the click handler.
                potentialErrorMsg = ex.Message;
            }
            if (potentialErrorMsg != null)
                MessageBox.Show(potentialErrorMsg, "Process Start Failed", MessageBoxButton.OK);
        }
    }
}
