using Valrotia.NancyApi.Model;

namespace RemoteConfig.Redundancy
{
    /// <summary>
    /// The redundancy pane's configuration and the pair selected in its list.
    /// </summary>
    public class UiRedundancyConfig : UiFeatureConfig<RedundancyConfiguration>
    {
        private RedundancyPair _SelectedRedundancyPair;
        public RedundancyPair SelectedRedundancyPair
        {
            get { return _SelectedRedundancyPair; }
            set
            {
                if (Equals(_SelectedRedundancyPair, value)) return;
                _SelectedRedundancyPair = value;
                OnPropertyChanged("SelectedRedundancyPair");
            }
        }

        /// <summary>
        /// The pair handed to the pair dialog becomes the selected one while it is edited.
        /// </summary>
        public void ApplyRedundancyPair(RedundancyPair pair)
        {
            SelectedRedundancyPair = pair;
        }
    }
}
