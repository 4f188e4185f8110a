/*
 * Edits the general feature configuration in a WPF control. The feature name and translation
 * domain are supplied to the shared base control. ResetConfiguration rebinds the layout to
 * UiFeatureConfig after the base reset. The add, edit and remove buttons change
 * UiFeatureConfig.Config.DataDomains in place, and the edit and remove buttons act on the row
 * selected in LVDomains.
 */
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RemoteConfig.General
{
    /// <summary>
    /// Interaction logic for GeneralConfigControl.xaml
    /// </summary>
    public partial class GeneralConfigControl : ConfigControlBase<GeneralApiWrapper, GeneralConfiguration, UiGeneralConfig>
    {
        public override string FeatureName
        {
            get
            {
                return "General";
            }
        }

        public override string TranslationDomain
        {
            get
            {
                return "datahubgui";
            }
        }

        public GeneralConfigControl() : base()
        {
            InitializeComponent();
        }

        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            // Runs after the base reset, so the layout root binds to UiFeatureConfig as it stands
            // once that reset has finished.
            LayoutRoot.DataContext = UiFeatureConfig;
        }

        private void BAdd_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty result is ignored, so no blank domain is added. The edit prompt uses
            // the same position name.
            string result = TextPromptDialog.ShowDialog(this, _("Domain Name"), _("Enter domain name:"), null, TextPromptOptions.None, "DataDomainDialogPosition");
            if( !string.IsNullOrEmpty(result) )
            {
                UiFeatureConfig.Config.DataDomains.Add(result);
            }
        }

        private void BEdit_Click(object sender, RoutedEventArgs e)
        {
            if( LVDomains.SelectedItem != null )
            {
                string s = LVDomains.SelectedItem as string;
                string result = TextPromptDialog.ShowDialog(this, _("Domain Name"), _("Change domain name:"), s, TextPromptOptions.None, "DataDomainDialogPosition");
                if( !string.IsNullOrEmpty(result) )
                {
                    var gcfg = UiFeatureConfig.Config;
                    // Replaces the entry at its index rather than removing and re-adding it, so
                    // the renamed domain keeps its place in the list.
                    int i = gcfg.DataDomains.IndexOf(s);
                    gcfg.DataDomains[i] = result;
                }
            }
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            if( LVDomains.SelectedItem != null )
            {
                // Removes the entry matching the selected string. Nothing happens when no row is
                // selected.
                UiFeatureConfig.Config.DataDomains.Remove(LVDomains.SelectedItem as string);
            }
        }

        private void CBLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }

}
