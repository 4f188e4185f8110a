using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Threading;
using Valrotia;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System.Text.RegularExpressions;


namespace RemoteConfig.Licensing
{
    /// <summary>
    /// Interaction logic for LicensingConfigControl.xaml
    /// </summary>
    public partial class LicensingConfigControl : ConfigControlBase<LicensingApiWrapper, LicensingConfiguration, UiLicensingConfig>
    {

        public override string FeatureName => "Licensing";
        public override string TranslationDomain => "datahubgui";
        public override bool UsesStatusTimer => true;

        /// <summary>
        /// Older key form: eight colon-separated fields on one line, with the braces optional but
        /// paired through the "open" group.
        /// </summary>
        string v9regex = @"(^|[\r\n])(?<open>{)?([^\r\n:{}]*:){7}[^\r\n:{}]*(?(open)})($|[\r\n])";
        /// <summary>
        /// Newer key form: nine colon-separated fields that must be inside braces and may span
        /// lines.
        /// </summary>
        string v10regex = @"(^|[\r\n]){([^:{}]*:){8}[^:{}]*}($|[\r\n])";
        private UiLicenseKey SelectedKey;

        /// <summary>
        /// Stops a timer tick from starting a request while the previous one is still awaiting.
        /// </summary>
        private bool IsUpdating;

        public LicensingConfigControl()
        {
            InitializeComponent();

            // Sets the root control datacontext to the UILicense Config, which
            // provides the binding to the set key buttons in the license configuration
            LayoutRoot.DataContext = UiFeatureConfig;

            // Hook up our own events to the license list view
            var dpd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ListView.ItemsSourceProperty,
                typeof(ListView));
            // Filters the counts view whenever its ItemsSource is replaced, since a replaced
            // collection gets a new default view without the filter.
            if (dpd != null)
            {
                dpd.AddValueChanged(LVLicenseCounts,
                   LVLicenseCounts_ItemsSourceChanged);
            }

            // Hook up updates from the timer
            OnStatusUpdateTick += LicensingConfigControl_OnStatusUpdateTick;
        }

        /// <summary>
        /// Called whenever the status timer in the base control class ticks.  Will query the license info from the
        /// upstream server and update the license list in the UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void LicensingConfigControl_OnStatusUpdateTick(object sender, EventArgs e)
        {
            // Ticks that arrive while a fetch is pending are dropped, not queued.
            if (IsUpdating == false)
            {
                try
                {
                    // Only the license types are copied; keys the user is editing locally are left
                    // untouched.
                    IsUpdating = true;
                    // Get the configuration from the server
                    var config = await UiConfig.MakeApiCall(ApiCallFlags.NoLog | ApiCallFlags.WaitCursor | ApiCallFlags.ThrowError, () => FeatureApi.GetConfigurationAsync());

                    // Copy the active (or otherwise outside this usercontrol) key types to the UI config
                    this.UiFeatureConfig.Config.LicenseInfo.Types = config.LicenseInfo.Types;
                }
                catch { } // Do nothing, no big deal
                finally { IsUpdating = false; }
            }
        }

        private void LVLicenseCounts_ItemsSourceChanged(object sender, EventArgs e)
        {
            // Set the filter on the listview to only display valid licenses (those whose validity is not zero)
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView((LVLicenseCounts as ListView).ItemsSource);
            if (view != null)
            {
                view.Filter = LicenseValidFilter;
            }
        }

        /// <summary>
        /// Pure function to compare the license validity for the supplied item.
        /// Expects the item argument to be type <see cref="Valrotia.NancyApi.Model.UiLicenseType"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private bool LicenseValidFilter(object item)
        {
            // Throws if the item is not a UiLicenseType or IsValid has no value.
            return (item as UiLicenseType).IsValid.Value != 0;
        }

        /// <summary>
        /// Override this behavior, becuase this pages refresh button must also re-query the available features and the about information
        /// </summary>
        public async override Task<bool> RefreshConfiguration()
        {
            // The base refresh runs first, then features and the about information, since licenses
            // decide which features are available.
            var bResult = await base.RefreshConfiguration();

            await ConfigPage.Current.RefreshRemoteFeatures(false);

            ConfigPage.Current.RefreshAbout(false);

            return bResult;
        }

        /// <summary>
        /// Called when the selection in the listview containings valid licenses has ben changed.  This is used so that the
        /// user can select a license entry and remove it from the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LVLicenses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectedKey = (sender as ListView).SelectedItem as UiLicenseKey;
        }

        /// <summary>
        /// Called when the user clicks the button to remove a license string from the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BRemoveLicense_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed until a row has been selected.
            if (SelectedKey != null)
            {
                this.UiFeatureConfig.Config.LicenseInfo.Keys.Remove(SelectedKey);
            }
        }

        /// <summary>
        /// Convert a matches collection into a list of strings
        /// </summary>
        /// <param name="matches"></param>
        /// <returns></returns>
        private List<string> GetMatches(MatchCollection matches)
        {
            List<string> list = new List<string>();
            foreach (Match match in matches)
            {
                list.Add(match.Value);
            }
            return list;
        }

        /// <summary>
        /// Called when the user wishes to import keys from a file.  Every key found in the file is added to the list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BLoadLicenseFile_Click(object sender, RoutedEventArgs e)
        {

            string path = Utilities.PromptForFileOrFolder("Enter License File", null, "License File", "*.lic", false, load: true);

            if (!string.IsNullOrEmpty(path))
            {
                try
                {
                    // Read the file into the editable field
                    string fileContents = File.ReadAllText(path, Encoding.UTF8);
                    // Only key patterns are taken from the file; any other text in it is ignored.
                    AddKey(fileContents);
                        
                }
                catch (Exception ex)
                {
                    UiConfig.Log.Error("Could not read license file: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Called when the user wishes to manually enter a license, this will pop up a small dialog that will present
        /// a text entry field for this purpose.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BEnterLicense_Click(object sender, RoutedEventArgs e)
        {
            TextPromptDialog Dlg = new TextPromptDialog(this, "Enter License String", "Enter a new license string:", "", TextPromptOptions.MultiLine, "EnterLicenseDialogPosition",
                "Example: ","    {:product:00000000:n:1:0-0-0::RulP1/cg6dMkTQJx8...:}");
            // ShowDialog returns a nullable bool; reading Value assumes it always returns true or
            // false.
            if (Dlg.ShowDialog().Value)
            {
                // Add the new key string to the list
                try
                {
                    AddKey(Dlg.Text);
                } catch (Exception ex)
                {
                    UiConfig.Log.Error("Could not add key: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true when at least one well-formed key was found, even if each one was a
        /// duplicate and was skipped.
        /// </summary>
        private bool AddKey(string keyInput)
        {
            // Load the input keystring from the textbox
            Regex regex = new Regex(v9regex + "|" + v10regex);
            MatchCollection m = regex.Matches(keyInput);
            var matches = new List<string>();
            // Line breaks and spaces are removed, so a key wrapped over several lines becomes one
            // string before it is split.
            matches.AddRange(from match in m.Cast<Match>() select match.Value.Replace("\r", "").Replace("\n", "").Replace(" ", ""));

            // Create a UiLicenseKey object and add all the keys that were entered in the textbox
            bool retval = false;
            foreach (var m2 in matches)
            {
                // With a leading brace, field 0 is "{", so the product field in
                // "{:product:00000000:n:1:..." is found at index 5 after the earlier fields.
                string[] key = m2.Split(':');
                // Shorter matches are skipped, so the field indexes below always exist.
                if (key.Length > 6)
                {
                    UiLicenseKey newKey = new UiLicenseKey
                    {
                        Key = m2,
                        Product = key[5],
                        Name = null,
                        Licnum = key[2],
                        Import = true,
                        Type = key[3][0],
                        Limit = Convert.ToInt32(key[4]),
                        Features = key[1],
                    };

                    // Add the UiLicenseKey if it was not already among the keys curently in the list view
                    if (this.UiFeatureConfig.Config.LicenseInfo.Keys.FirstOrDefault(x => x.Product == newKey.Product && x.Licnum == newKey.Licnum) == null)
                    {
                        this.UiFeatureConfig.Config.LicenseInfo.Keys.Add(newKey);
                    }
                    retval = true;
                }
            }
            return retval;
        }
    }
}
