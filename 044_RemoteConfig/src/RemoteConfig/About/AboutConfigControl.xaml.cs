using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Navigation;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.About
{
    /// <summary>
    /// About config control.
    /// </summary>
    public partial class AboutConfigControl : ConfigControlBase<AboutApiWrapper, AboutConfiguration, UiAboutConfig>
    {
        /// <summary>
        /// Gets the name of the feature.
        /// </summary>
        /// <value>The name of the feature.</value>
        public override string FeatureName
        {
            get
            {
                return "About";
            }
        }

		/// <summary>
		/// Gets the name of the translation.
		/// </summary>
		/// <value>The name of the translation.</value>
		public override string TranslationDomain
		{
			get
			{
				return "datahubgui";
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RemoteConfig.About.AboutConfigControl"/> class.
        /// </summary>
        public AboutConfigControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets configuration.
        /// </summary>
        public override void ResetConfiguration()
        {
            base.ResetConfiguration();
            LayoutRoot.DataContext = UiFeatureConfig;
        }

		/// <summary>
		/// Refreshes configuration.
		/// </summary>
		/// <returns><c>true</c>, if configuration was refreshed, <c>false</c> otherwise.</returns>
		public async override System.Threading.Tasks.Task<bool> RefreshConfiguration()
		{
			bool	_result = await base.RefreshConfiguration();
			if (_result)
			{
				// Update the about info
				this.UiConfig.About = this.UiFeatureConfig.Config;
			}

			return _result;
		}

        /// <summary>
        /// Hs the link email request navigate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HLEmail_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string sUri = (sender as Hyperlink).NavigateUri.OriginalString;
                // The prefix is added when it is missing, so Process.Start opens the mail client
                // rather than treating the text as a file path.
                if (sUri.StartsWith("mailto:") == false)
                    sUri = "mailto:" + sUri;

                // Failures to start the external handler are swallowed, so a click with no mail
                // client installed does nothing.
                Process.Start(sUri);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hs the link web site request navigate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HLWebSite_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // The absolute URI is passed to the shell, which opens it in the default browser;
                // any error is ignored.
                Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gs the a partners request navigate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HLPartners_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start((sender as Hyperlink).NavigateUri.AbsoluteUri);
            }
            catch
            {
            }
        }
    }
}
