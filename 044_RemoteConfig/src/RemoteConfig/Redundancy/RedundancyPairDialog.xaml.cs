/*
 * Edits one redundancy pair passed in by the caller, binding the pair to ContentRoot and the
 * feature config to LayoutRoot. The window's own DataContext is the application config. The window
 * also exposes lists for comboboxes: domains fetched through the application API, point quality
 * options, and two comparison choices stored on the pair as SwitchInvertLogic. Each property
 * setter returns early when the value is unchanged, so change notifications fire only on real
 * changes. OK and Cancel clear all data contexts before setting DialogResult, and the caller reads
 * the edited pair afterward.
 */
#pragma warning disable 1591

namespace RemoteConfig.Redundancy
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using Valrotia;
    using Valrotia.DataHubAPI;
    using Valrotia.NancyApi.Model;
    using RemoteConfig.Extras;
    using PointQuality = Valrotia.DataHubAPI.PointQuality;
    using PersistentWindow = RemoteConfig.PersistentWindow;

    public partial class RedundancyPairDialog : PersistentWindow
	{
		public override string TranslationDomain
		{
			get { return "redundancy"; }
		}

		ObservableCollection<ComparisonOption> _ComparisonOptions;
        public ObservableCollection<ComparisonOption> ComparisonOptions
        {
            get { return _ComparisonOptions; }
            set
            {
                if (object.Equals(_ComparisonOptions, value))
                    return;

                _ComparisonOptions = value;
                OnPropertyChanged("ComparisonOptions");
            }
        }

        ComparisonOption _SelectedComparison;
        public ComparisonOption SelectedComparison
        {
            get { return _SelectedComparison; }
            set
            {
                if (object.Equals(_SelectedComparison, value))
                    return;

                _SelectedComparison = value;
                OnPropertyChanged("SelectedComparison");
            }
        }

        PointQuality _SelectedQuality;
        public PointQuality SelectedQuality
        {
            get { return _SelectedQuality; }
            set
            {
                if (_SelectedQuality == value)
                    return;

                _SelectedQuality = value;
                OnPropertyChanged("SelectedQuality");
            }
        }

        QualityOptions _QualityOptions;
        public QualityOptions QualityOptions
        {
            get { return _QualityOptions; }
            set
            {
                if (object.Equals(_QualityOptions, value))
                    return;

                _QualityOptions = value;
                OnPropertyChanged("QualityOptions");
            }
        }

        DataDomainList _Domains;
        public DataDomainList Domains
        {
            get { return _Domains; }
            set
            {
                if (object.Equals(_Domains, value))
                    return;

                _Domains = value;
                OnPropertyChanged("Domains");
            }
        }

		/// <summary>
		/// The window position is stored under its own key, so this dialog's placement is kept
		/// apart from other windows.
		/// </summary>
		public RedundancyPairDialog()
		{
			InitializeComponent();

			SetWindowConfiguration("RedundancyPairDialogPosition");

            QualityOptions = new QualityOptions();
            // The three calls run in this order, so if each moves its item to the front, BAD ends
            // first, followed by GOOD and then NOT_CONNECTED.
            QualityOptions.MoveToTop(PointQuality.NOT_CONNECTED);
            QualityOptions.MoveToTop(PointQuality.GOOD);
            QualityOptions.MoveToTop(PointQuality.BAD);
        }

		/// <summary>
		/// This method is async void, so callers cannot await it. When featureConfig is non-null,
		/// the domain list is fetched first, and the three data contexts are assigned only after
		/// that call completes. Passing all nulls skips the fetch, runs at once and detaches the
		/// bindings.
		/// </summary>
		public async void SetDataContext(UiConfig appConfig, UiFeatureConfig<RedundancyConfiguration> featureConfig, RedundancyPair redundancyPair)
        {
            if (featureConfig != null)
                Domains = await appConfig.MakeApiCall(() => appConfig.AppApi.GetDomainsAsync()); 

			ContentRoot.DataContext = redundancyPair;
            LayoutRoot.DataContext = featureConfig;
			DataContext = appConfig;

            if (redundancyPair != null)
            {
                ComparisonOptions = new ObservableCollection<ComparisonOption>();
                ComparisonOptions.Add(new ComparisonOption(_("is equal to"), Comparisons.IsEqual));
                ComparisonOptions.Add(new ComparisonOption(_("not equal to"), Comparisons.IsNotEqual));

                // Maps the pair's flag to a comparison by its integer value: an inverted flag
                // looks for the option whose value is 1, and otherwise for the one whose value is
                // 0. If neither option matches, the first option, "is equal to", is used.
                var sel = ComparisonOptions.FirstOrDefault(x => (int)x.Comparison == (redundancyPair.SwitchInvertLogic.Value ? 1 : 0));
                if (sel == null)
                    sel = ComparisonOptions[0];

                SelectedComparison = sel;
            }
        }

        #region Event Handlers
        void BOk_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the contexts before closing detaches the bindings from the pair the caller
            // still holds.
            SetDataContext(null, null, null);
            DialogResult = true;
        }

        void BCancel_Click(object sender, RoutedEventArgs e)
        {
            SetDataContext(null, null, null);
            DialogResult = false;
        }

		private void CBQualityValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}

		/// <summary>
		/// Prefer1 and Prefer2 are kept mutually exclusive: checking one clears the other on the
		/// bound pair.
		/// </summary>
		private void CBPrefer1_Checked(object sender, RoutedEventArgs e)
		{
            var rp = ContentRoot.DataContext as RedundancyPair;
            if (rp != null && rp.SwitchPrefer1 == true)
            {
                rp.SwitchPrefer2 = false;
            }
		}

		private void CBPrefer2_Checked(object sender, RoutedEventArgs e)
		{
			var rp = ContentRoot.DataContext as RedundancyPair;
			if (rp != null && rp.SwitchPrefer2 == true)
			{
				rp.SwitchPrefer1 = false;
			}
		}
		#endregion
	}
}
