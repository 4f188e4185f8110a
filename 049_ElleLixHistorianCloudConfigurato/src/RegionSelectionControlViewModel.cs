/*
 * Lets the user pick a cloud region, filtered by environment, and saves the chosen region's
 * endpoints for the following setup screens. LoadRegionInfo fills the private master list once,
 * from a command-line override, a JSON file or web service, or built-in defaults. UpdateRegions
 * then copies the entries whose Type matches the selected environment into the bound
 * InsightRegions collection. OnClickRegion writes the chosen region's URLs and feature flags into
 * shared app state, pushes this screen onto the back stack, and asks the Mediator to move to the
 * proxy, IE security or diagnostics screen.
 */
using ElleLix.Diagnostics;
using ElleLix.Historian.CloudConfigurator.Commands;
using ElleLix.Historian.CloudConfigurator.Helper;
using ElleLix.Historian.CloudConfigurator.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace ElleLix.Historian.CloudConfigurator.ViewModels
{
    class RegionSelectionControlViewModel : BaseViewModel, IPageViewModel
    {
        /// <summary>
        /// Master list of every loaded region; InsightRegions only ever shows a filtered copy of
        /// it, so the list must be filled before UpdateRegions runs.
        /// </summary>
        readonly List<Region> regions = new List<Region>();
        public RegionSelectionControlViewModel()
        {
            this.InsightRegions = new ObservableCollection<Region>();
            // Production is present from the start, so LoadEnvironments only adds the other types
            // it finds and never adds a duplicate of it.
            this.InsightEnvironments = new ObservableCollection<string> { Production };
        }
        
        public ObservableCollection<Region> InsightRegions { get; set; }
        public ObservableCollection<string> InsightEnvironments { get; set; }
        private ICommand _goToPrevious;
        private ICommand _regionClick;
        /// <summary>
        /// These strings are compared with Region.Type using ordinal, case-sensitive equality, so
        /// the JSON Type values must match them exactly to be filtered together.
        /// </summary>
        private const string Development = "Development";
        private const string Integration = "Integration";
        private const string QualityAssurance = "Quality Assurance";
        private const string Production = "Production";
        private bool isEnvironmentVisible;
        private string _selectedEnvironment;
        private bool regionInfoLoaded;

        /// <summary>
        /// Setting this re-filters InsightRegions straight away; setting it to null or an empty
        /// string shows every region.
        /// </summary>
        public string SelectedEnvironment
        {
            get => this._selectedEnvironment;
            set
            {
                this._selectedEnvironment = value;
                this.UpdateRegions(value);
                this.OnPropertyChanged(nameof(SelectedEnvironment));
            }
        }


        public bool IsEnvironmentVisible
        {
            get => this.isEnvironmentVisible;
            set
            {
                this.isEnvironmentVisible = value;
                this.OnPropertyChanged(nameof(IsEnvironmentVisible));
            }
        }

        /// <summary>
        /// True only while the back stack has an entry, which keeps the back button hidden when
        /// OnClickPreviousView would have nothing to pop.
        /// </summary>
        public bool IsBackButtonVisible => App.NavigatePreviousViewModels.Count != 0;

        #region Navigation

        /// <summary>
        /// Created lazily on first access and then reused; pops the most recent screen off the back
        /// stack and navigates to it.
        /// </summary>
        public ICommand OnClickPreviousView => 
            this._goToPrevious ?? (this._goToPrevious = new RelayCommand(
                (x) => Mediator.Notify(App.NavigatePreviousViewModels.Pop(), string.Empty)));

        public ICommand OnClickRegion =>
            this._regionClick ?? (this._regionClick = new RelayCommand(
                delegate (object parameter)
                {
                    Region selectedRegion = (Region)parameter;
                    // A region without a data source URL shows a message and returns before any
                    // setting, flag or navigation state is changed.
                    if (string.IsNullOrWhiteSpace(selectedRegion?.DataSourceUrl))
                    {
                        System.Windows.Forms.MessageBox.Show($"No URL found for {selectedRegion.Location}/{selectedRegion.Type} combination");
                        return;
                    }

                    ConfigurationManager.AppSettings["RegionLocation"] = selectedRegion.Location ?? "";
                    // Stored as "Location/Type", for example "Europe/Production".
                    ConfigurationManager.AppSettings["RegionAndType"] = selectedRegion.Location + "/" + selectedRegion.Type;
                    ConfigurationManager.AppSettings["DataSourceRegistrationUrl"] = selectedRegion.DataSourceUrl;
                    ConfigurationManager.AppSettings["BaseUrl"] = selectedRegion.BaseUrl;
                    App.EssentialEnabled = selectedRegion.EssentialEnabled;
                    App.AlarmsEnabled = selectedRegion.AlarmsEnabled;

                    // A help URL that is already configured is kept; otherwise it is built from
                    // the region's HelpUrl with "#Proxy.htm" appended.
                    if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["OnlineProxyConfigHelpUrl"]))
                    {
                        ConfigurationManager.AppSettings["OnlineProxyConfigHelpUrl"] = $"{selectedRegion.HelpUrl}#Proxy.htm";
                    }

                    // Pushed before navigating so the next screen's back button returns here.
                    App.NavigatePreviousViewModels.Push(ViewModelNavigate.GoToRegionSelection);

                    // Checks run in a fixed order: a detected proxy goes first to proxy setup,
                    // then IE enhanced security, and only when neither applies does the flow go to
                    // diagnostics, which is told to continue to account selection afterwards.
                    if (ProxyHelper.HasProxy)
                    {
                        Mediator.Notify(ViewModelNavigate.GoToProxyConfigurationSelection, string.Empty);
                    }
                    else
                    {
                        if (IEHelper.IEEnhancedSecurityEnabled())
                        {   
                            Mediator.Notify(ViewModelNavigate.GoToIEEnhancedSecuritySelection, string.Empty);
                        }
                        else
                        {
                            App.DiagnosticsNextScreen = ViewModelNavigate.GoToInsightAccountSelection;
                            Mediator.Notify(ViewModelNavigate.GoToDiagnosticScreenSelection, string.Empty);
                        }   
                    }
                }));

        #endregion
        /// <summary>
        /// Runs its loading work only once per instance; later calls return at once, even if the
        /// earlier load fell back to defaults.
        /// </summary>
        public void LoadRegionInfo()
        {   
            if (this.regionInfoLoaded)
            {
                return;
            }

            // A command-line override replaces every other source with one Development region and
            // shows it unfiltered; SelectedEnvironment is not set, and the environment list keeps
            // only Production.
            if (Application.Current?.Properties.Contains("OverriddenContentServerUrl") == true)
            {
                this.regions.Clear();
                this.regions.Add(new Region
                {
                    Location = "Overridden From Cmd-Line",
                    Type = Development,
                    DataSourceUrl = Application.Current.Properties["OverriddenContentServerUrl"].ToString(),
                    HelpUrl = "https://online-na.example/Help/",
                    EssentialEnabled = true,
                    AlarmsEnabled = true
                });
                this.UpdateRegions();
                this.regionInfoLoaded = true;

                return;
            }

            // Never throws on bad input, because DownloadRegionInfo replaces any failure with the
            // default regions.
            this.DownloadRegionInfo();

            // The setter already filters to Production; the explicit call below filters again with
            // the same result.
            this.SelectedEnvironment = Production;
            this.UpdateRegions(Production);
            this.regionInfoLoaded = true;
        }

        private void UpdateRegions(string value = null)
        {
            this.InsightRegions.Clear();
            // The filter is an exact string match on Type; a null or empty value skips the filter
            // and shows the whole master list.
            IEnumerable<Region> tempRegions = string.IsNullOrEmpty(value) 
                ? this.regions 
                : this.regions.Where(region => string.Equals(region.Type, value));

            if (tempRegions == null)
            {
                return;
            }

            foreach (Region region in tempRegions)
            {
                this.InsightRegions.Add(region);
            }
        }

        /// <summary>
        /// Reads a local override file when that property is present, otherwise downloads from the
        /// service URI; jsonUrl is kept outside the try so the log message can name the source that
        /// failed.
        /// </summary>
        private void DownloadRegionInfo()
        {
            this.regions.Clear();
            string jsonUrl = string.Empty;
            try
            {
                string jsonstring;
                if (Application.Current.Properties.Contains("ClientSettingsProvider.OverrideFile"))
                {
                    jsonUrl = Application.Current.Properties["ClientSettingsProvider.OverrideFile"].ToString();
                    jsonstring = File.ReadAllText(jsonUrl);
                }
                else
                {
                    jsonUrl = Application.Current.Properties["ClientSettingsProvider.ServiceUri"].ToString();
                    using (WebClient wc = new WebClient())
                    {
                        jsonstring = wc.DownloadString(jsonUrl);
                    }
                }
                
                // Expects a top-level "Regions" array; any missing key, bad JSON, network error or
                // file error lands in the catch below.
                dynamic res = JsonConvert.DeserializeObject(jsonstring);
                Region[] tempRegions = ((JArray)res.Regions).Select(x => new Region
                {
                    Location = (string)x["Location"],
                    Type = (string)x["Type"],
                    DataSourceUrl = (string)x["DataSourceUrl"],
                    BaseUrl = (string)x["BaseUrl"],
                    HelpUrl = (string)x["HelpUrl"],
                    EssentialEnabled = x["EssentialEnabled"] != null && (bool)x["EssentialEnabled"],
                    AlarmsEnabled = x["AlarmsEnabled"] != null && (bool)x["AlarmsEnabled"]
                }).ToArray();

                // An empty array is treated as a failure so the user is never left with an empty
                // region list.
                if (tempRegions.Length == 0)
                {
                    throw new DataException("No Regions found");
                }
 
                this.regions.AddRange(tempRegions);
                // The list is only extended after a fully successful parse, so a partial result
                // never reaches the master list.
                this.LoadEnvironments();
            }
            catch (Exception ex)
            {
                // The failure is only traced, not shown to the user, and the screen carries on
                // with the built-in regions.
                Logger.LogTrace(
                    string.Format(
                        CultureInfo.InvariantCulture, 
                        "Error loading Regions from: ({0}): {1}, will load defaults instead",
                        jsonUrl,
                        ex.Message));

                this.LoadDefaultRegions();
            }
        }

        /// <summary>
        /// Replaces the master list with six built-in regions: four North America entries, one for
        /// each environment, plus Production entries for Europe and Australia.
        /// </summary>
        public void LoadDefaultRegions()
        {
            this.regions.Clear();
            this.regions.Add(new Region
            {
                Location = "North\u00A0America",
                Type = Production,
                DataSourceUrl = "https://online-na.example/DataSource",
                BaseUrl = "https://online-na.example",
                HelpUrl = "https://online-na.example/Help/",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });
            this.regions.Add(new Region
            {
                Location = "North\u00A0America",
                Type = QualityAssurance,
                DataSourceUrl = "https://contentserver-qa.example/DataSource",
                BaseUrl = "https://contentserver-qa.example",
                HelpUrl = "https://contentserver-qa.example/Help/",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });
            this.regions.Add(new Region
            {
                Location = "North\u00A0America",
                Type = Integration,
                DataSourceUrl = "https://int.online-na.example/DataSource",
                BaseUrl = "https://int.online-na.example",
                HelpUrl = "https://int.online-na.example/Help",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });
            this.regions.Add(new Region
            {
                Location = "North\u00A0America",
                Type = Development,
                DataSourceUrl = "https://contentserver-dev.example/DataSource",
                BaseUrl = "https://contentserver-dev.example",
                HelpUrl = "https://contentserver-dev.example/Help/",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });
            this.regions.Add(new Region
            {
                Location = "Europe",
                Type = Production,
                DataSourceUrl = "https://online-eu.example/DataSource",
                BaseUrl = "https://online-eu.example",
                HelpUrl = "https://online-eu.example/Help/",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });
            this.regions.Add(new Region
            {
                Location = "Australia",
                Type = Production,
                DataSourceUrl = "https://online-au.example/DataSource",
                BaseUrl = "https://online-au.example",
                HelpUrl = "https://online-au.example/Help/",
                EssentialEnabled = true,
                AlarmsEnabled = true
            });

            // Adds Quality Assurance, Integration and Development to the environment list, then
            // shows the three Production regions.
            this.LoadEnvironments();
            this.UpdateRegions(Production);
        }

        /// <summary>
        /// Appends each distinct region Type in the order first seen, skipping types already
        /// present; it never removes entries, so types from an earlier load stay in the list.
        /// </summary>
        private void LoadEnvironments()
        {
            foreach (Region region in this.regions)
            {
                if (!this.InsightEnvironments.Contains(region.Type))
                {
                    this.InsightEnvironments.Add(region.Type);
                }
            }
        }
    }
}
