/*
 * Code-behind for the WPF features page. It binds the layout to the feature config, hides license
 * rows flagged hidden through a view filter, and keeps a static snapshot of the last successfully
 * refreshed configuration. RefreshConfiguration sets that snapshot. ValidateApply uses it as the
 * baseline when warning before features are disabled, and UpdateNowFromFileServer uses it to write
 * only a changed install branch. The update and restart buttons confirm with the user, call
 * ConfigPage.Current and wait up to five seconds for a reply. Two test buttons round-trip Azure
 * security rules as JSON through a text box.
 */
using Valrotia;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace RemoteConfig.Features
{
    public partial class FeaturesConfigControl
        : ConfigControlBase<FeaturesApiWrapper, FeaturesConfiguration, UiFeaturesConfig>
    {
        public FeaturesConfigControl()
        {
            this.InitializeComponent();
            LayoutRoot.DataContext = this.UiFeatureConfig;

            // The FilteredSource lookup depends on InitializeComponent having already built the
            // LVLicensesRoot grid, so this must stay after that call.
            CollectionViewSource cvs
                = (this.FindName("LVLicensesRoot") as Grid)
                    .Resources["FilteredSource"] as CollectionViewSource;
            cvs.Filter += View_Filter; //apply filter on the view, not the data

        }

        private void View_Filter(object sender, FilterEventArgs e)
        {
            // Treats every item in the filtered source as a LicenseState.
            LicenseState ls = e.Item as LicenseState;
            //apply filter on the view, not the data
            e.Accepted = ls.IsHidden != true;  //a missing IsHidden counts as visible
        }

        public override string FeatureName => "Features";

        public override string TranslationDomain => "application";

        public override bool RefreshRemoteFeaturesOnWriteConfiguration => true;

        /// <summary>
        /// Static, so every instance of this control shares the snapshot. It stays null until a
        /// refresh succeeds.
        /// </summary>
        private static FeaturesConfiguration LastSavedConfig { get; set; }

        private string m_ProductName;

        public string ProductName
        {
            get
            {
                // The name is computed once and cached. A null or empty result is looked up again
                // on the next read. When the About feature or its DataHubConfiguration is absent,
                // it falls back to the translated "DataHub".
                if (string.IsNullOrEmpty(m_ProductName))
                {
                    var config = this.UiConfig.GetFeatureInstance("About")?.DataHubConfiguration;
                    m_ProductName = config != null ? config.ProductName : _("DataHub");
                }
                return m_ProductName;
            }
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Re-binds the layout to whatever UiFeatureConfig holds after the base reset, so the
            // view shows the reset state.
            LayoutRoot.DataContext = this.UiFeatureConfig;
        }

        public override bool ValidateApply()
        {
            // disabledLast holds the features that were visible and enabled in the snapshot.
            // disabledNew holds the features that are visible and disabled in the edited config.
            // Hidden rows are ignored on both sides.
            var disabledLast = LastSavedConfig.LicenseStates.Where(
                x => x.IsHidden == false && x.IsEnabled == true
                ).Select(x => x.Features);

            var disabledNew = this.UiFeatureConfig.Config?.LicenseStates.Where(
                x => x.IsHidden == false && x.IsEnabled == false
                ).Select(x => x.Features);

            // The intersection gives the features switched from enabled to disabled since the last
            // refresh. With {A, B} enabled before and {B, C} disabled now, only B remains.
            var disabledChanged = disabledLast.Intersect(disabledNew);

            MessageBoxResult resp;

            if (disabledChanged.Count() > 0) {
                //WARN user if accepting will discard potentially valuable service configuration
                string changed = string.Empty;
                // Builds one bullet line per feature. The trailing newline is trimmed before
                // display, and the count picks the singular or plural sentence.
                foreach (var dis in disabledChanged) changed += $"  • {dis}\n";

                resp = MessageBox.Show(
                        _("Disabling a feature stops its underlying service and discards its configuration.")
                        + "\n\n" + (disabledChanged.Count() > 1
                            ? _("If you continue, the configurations for the following features will be discarded:")
                            : _("If you continue, the configuration for the following feature will be discarded:")
                          ) + "\n" + changed.TrimEnd('\r','\n'), _("Confirm Disable"),
                    System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning
                );

                // If user doesn't agree to risk of discarding service configuration, just cancel apply
                return resp == MessageBoxResult.OK && base.ValidateApply();
            }

            // Nothing visible is being switched off, so no warning is shown and only the base
            // validation decides.
            return base.ValidateApply();
        }

        public override async Task<bool> RefreshConfiguration()
        {
            var refreshed = await base.RefreshConfiguration();
            // Only a successful refresh replaces the snapshot. It stores Copy() of the config
            // rather than the bound object itself, so later edits on the page are kept apart from
            // the baseline.
            if (refreshed) LastSavedConfig = this.UiFeatureConfig.Config.Copy();
            return refreshed;
        }

        private void BSelectKeyFile_Click(object sender, RoutedEventArgs e) { }
        private void BUpdateNow_Click(object sender, RoutedEventArgs e) { }

        private void BUpdateNowFromFileServer_Click(object sender, RoutedEventArgs e)
        {
            string msg = _($"This will terminate {ProductName} and execute the installer."),
                   caption = _("Update") + $" {ProductName}";

            if (MessageBox.Show(msg, caption,
                    System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Warning)
                == MessageBoxResult.OK)
            {
                UpdateNowFromFileServer();
            }
        }

        private void BRestartNow_Click(object sender, RoutedEventArgs e)
        {
            string msg = _($"This will restart {ProductName}."),
                   caption = _("Restart") + $" {ProductName}";

            if (MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Warning)
                == MessageBoxResult.OK)
                RestartDataHub();
        }

        private async void UpdateNowFromFileServer()
        {
            // Writes only when the install branch differs from the snapshot, compared
            // case-insensitively, so "Beta" against "beta" writes nothing. The written config is a
            // copy of the snapshot with just InstallBranch taken from the edits, so other unsaved
            // changes on the page are left out of the write.
            if (UiFeatureConfig.Config?.InstallBranch is string installBranch
                && LastSavedConfig is object
                && !UiFeatureConfig.Config.InstallBranch.Equals(LastSavedConfig.InstallBranch,
                        StringComparison.InvariantCultureIgnoreCase))
            {
                var configToSave = UiFeatureConfig.Config;
                UiFeatureConfig.Config = LastSavedConfig.Copy();
                //Update only properties updated by this control
                UiFeatureConfig.Config.InstallBranch = configToSave.InstallBranch;
                await this.WriteConfiguration();
            }

            // Reloads the configuration, which also renews the snapshot, before the update request
            // is sent.
            await this.RefreshConfiguration();

            int msWait = 5000;
            string caption = _("Update") + $" {ProductName}";

            var task = ConfigPage.Current.UpdateUsingFileServer();

            // Waits at most 5000 ms, and the update call keeps running if the delay wins. A reply
            // in time is treated as the result. A late reply is taken to mean the installer has
            // taken over, and that case is only logged.
            if (await Task.WhenAny(task, Task.Delay(msWait)) == task)
            {
                //We can safely get result because method returns a completed task (awaited above)
                var response = task.IsCompleted && task.Result is object
                     ? task.Result
                     : new ApiResponse(ErrorCode.Error, null, _("Unknown error"));

                // ErrorCode.None means success and shows nothing. Any other code shows its
                // message, including the "Unknown error" fallback used for a null result.
                if (response.Code != ErrorCode.None)
                    System.Windows.MessageBox.Show(response.Message, caption,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                string msg
                    = _("A request to execute the installer has been submitted.")
                    + $" {ProductName} "
                    + _("has been terminated and should restart in a few minutes.");

                UiConfig.Current.Log.Info(msg);
            }
        }

        private async void RestartDataHub()
        {
            int msWait = 5000;
            string caption = _("Restart") + $" {ProductName}";

            // Follows the same timeout pattern as UpdateNowFromFileServer but writes no config
            // first. A restart that outlasts 5000 ms is logged as submitted rather than reported
            // as an error.
            var task = ConfigPage.Current.RestartDataHub();

            if (await Task.WhenAny(task, Task.Delay(msWait)) == task)
            {
                //We can safely get result because method returns a completed task (awaited above)
                var response = task.IsCompleted && task.Result is object
                     ? task.Result
                     : new ApiResponse(ErrorCode.Error, null, _("Unknown error"));

                if (response.Code != ErrorCode.None)
                    System.Windows.MessageBox.Show(response.Message, caption,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
            else
            {
                string msg
                    = _("A request to restart has been submitted.")
                    + $" {ProductName} "
                    + _("has been stopped and should restart in a few seconds.");

                UiConfig.Current.Log.Info(msg);
            }
        }

        private void HLUpdateNow_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the link's absolute URI through Process.Start. Any failure is swallowed,
                // including a sender that is not a Hyperlink, so a click never raises.
                System.Diagnostics.Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch { }
        }

        private void HLRestartNow_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the restart link the same way, ignoring any failure.
                System.Diagnostics.Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch { }
        }

        private void HLPricingInformation_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the pricing link the same way, ignoring any failure.
                System.Diagnostics.Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch { }
        }

        private void BTest1_Click(object sender, RoutedEventArgs e)
        {
            // Shows a placeholder until the asynchronous query writes its JSON into the same text
            // box.
            TxtTestResult.Text = "Querying...";
            GetAzureSecurityRules();
        }

        private void BTest2_Click(object sender, RoutedEventArgs e)
        {
            // Sends whatever JSON the text box holds, so rules fetched by the first test button
            // can be edited and sent back.
            UpdateAzureSecurityRules(TxtTestResult.Text);
        }

        private async void GetAzureSecurityRules()
        {
            var rules = await ConfigPage.Current.GetAzureSecurityRules();
            // Indented JSON keeps the result readable and editable in the text box.
            string azStr = JsonConvert.SerializeObject(rules, Formatting.Indented);
            TxtTestResult.Text = azStr;
        }

        private async void UpdateAzureSecurityRules(string securityRules)
        {
            AzureSecurityRules rules;
            // Invalid JSON raises JsonException, which is shown in an error box, and then nothing
            // is sent.
            try
            {
                rules = (AzureSecurityRules)JsonConvert.DeserializeObject(securityRules, typeof(AzureSecurityRules));
            }
            catch (JsonException ex)
            {
                MessageBox.Show(ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var response = await ConfigPage.Current.UpdateAzureSecurityRules(rules);
        }
    }
}
