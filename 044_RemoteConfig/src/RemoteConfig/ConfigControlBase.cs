/*
 * Base class for a WPF configuration pane that edits one DataHub feature. It holds an API accessor
 * for that feature, a UI wrapper whose Config carries the serializable settings, and the shared
 * UiConfig taken from the DataContext. The UiConfig must be set before translation, authorization
 * or API calls, because those read its locale folder, selected locale, auth state and API helpers.
 * AuthorizationChanged calls ResetConfiguration once authorization is entered, which builds the
 * accessor. After that, RefreshConfiguration reads settings into the wrapper and
 * WriteConfiguration sends them back. Panes that return true from UsesStatusTimer get a UI-thread
 * tick every two seconds while they are selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;
using NGettext;
using RemoteConfig.Extras;
using RemoteConfig.Xlate;
using CustomExceptionFactory = RemoteConfig.Extras.CustomExceptionFactory;
using Menu = System.Windows.Controls.Menu;
using Timer = System.Threading.Timer;
using MenuItem = System.Windows.Controls.MenuItem;

namespace RemoteConfig
{
    public class ConfigControlBase<ApiFeatureConfigType, XmlConfigType, UiConfigType> : UserControl, INotifyPropertyChanged, IConfigPane, ITranslatable
        where ApiFeatureConfigType: IApiAccessor, IFeatureApi<XmlConfigType>, new() 
        where XmlConfigType: class
        where UiConfigType : IUiFeatureConfig<XmlConfigType>, new()
    {
        /// <summary>
        /// Null until ResetConfiguration creates it, and RefreshConfiguration returns false while
        /// it is null.
        /// </summary>
        private ApiFeatureConfigType m_Api;
        private UiConfigType m_UiFeatureConfig;
        /// <summary>
        /// Holds the DataContext cast to UiConfig; it is null when the DataContext is any other
        /// type.
        /// </summary>
        private UiConfig m_UiDataContext;
        /// <summary>
        /// Catalog that TranslateControls uses when TranslationDomains is null;
        /// TranslationLocaleChanged loads it.
        /// </summary>
        private NGettext.Catalog i18n;
        /// <summary>
        /// Thread-pool timer; at most one exists, because StartStatusUpdateTimer disposes any
        /// previous one before creating another.
        /// </summary>
        private Timer StatusUpdateTimer;

        //////////////////
        #region Properties
        public ApiFeatureConfigType FeatureApi
        {
            get { return m_Api; }
            private set 
            { 
                if (object.Equals(m_Api, value)) return;
                m_Api = value;
                // Api is a read-only mirror of FeatureApi, so bindings on either name are
                // notified.
                OnPropertyChanged("Api");
                OnPropertyChanged("FeatureApi");
            }
        }
        public object Api { get { return FeatureApi; } }

        /// <summary>
        /// The active configuration object that the UI will apply values to.
        /// </summary>
        public UiConfigType UiFeatureConfig
        {
            get { return m_UiFeatureConfig; }
            set
            {
                if (object.Equals(m_UiFeatureConfig, value)) return;
                m_UiFeatureConfig = value;
                // XmlFeatureConfig, HaveConfiguration and DataHubConfiguration are all derived
                // from this wrapper. This setter raises them only when the wrapper object itself
                // is replaced; assigning UiFeatureConfig.Config does not pass through it.
                OnPropertyChanged("XmlFeatureConfig");// For legacy code support
                OnPropertyChanged("HaveConfiguration");
                OnPropertyChanged("DataHubConfiguration");
                OnPropertyChanged("UiFeatureConfig");
            }
        }

        /// <summary>
        /// The configuration object that is serialized and sent to the DataHub
        /// </summary>
        protected XmlConfigType XmlFeatureConfig
        {
            get
            {
                // With no wrapper this returns null (the default for this class-constrained type),
                // so HaveConfiguration reads false.
                if (UiFeatureConfig != null)
                {
                    return UiFeatureConfig.Config;
                }
                return default(XmlConfigType);
            }
        }

        public UiConfig UiConfig
        {
            get { return m_UiDataContext; }
            set
            {
                if (object.Equals(m_UiDataContext, value)) return;
                m_UiDataContext = value;
                OnPropertyChanged("UiConfig");
            }
        }

        public bool HaveConfiguration
        {
            get { return XmlFeatureConfig != null; }
        }

        public object DataHubConfiguration
        {
            get { return XmlFeatureConfig; }
        }

        /// <summary>
        /// Reading this without an override throws NotImplementedException; WriteConfiguration's
        /// error log and RefreshConfiguration(true) both read it.
        /// </summary>
        public virtual string FeatureName
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reading this without an override throws; the DataContextChanged handler,
        /// TranslationLocaleChanged and _ all read it.
        /// </summary>
        public virtual string TranslationDomain
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// When this is non-null, TranslateControls loads these domains itself instead of using
        /// I18N.
        /// </summary>
        public virtual IEnumerable<string> TranslationDomains
        {
            get
            {
                return null;
            }
        }

        public virtual bool UsesStatusTimer
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// While the Translate method can automatically create a Catalog object, it can
        /// be a costly operation if you need to translate many items. The solution is to
        /// create the Catalog only once over a group of Translate operations. This means
        /// we need to keep a reference to the current Catalog. This property provides the
        /// storage.
        /// </summary>
        public NGettext.Catalog I18N
        {
            get { return i18n; }
            set
            {
                if (object.Equals(i18n, value))
                {
                    return;
                }
                i18n = value;
                OnPropertyChanged("I18N");
            }
        }

        /// <summary>
        /// MTConnect Outputs and Probe feature: return true to reload feature signal lists when some
        /// other feature configuration is written. 
        /// </summary>
        public virtual bool RefreshRemoteFeaturesOnWriteConfiguration
        {
            get
            {
                return false;
            }
        }
        #endregion

        ///////////
        #region Events
        public event System.EventHandler OnStatusUpdateTick;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Constructor
        public ConfigControlBase() : base()
        {
            // Created here so that the DataContextChanged handler and later calls can use it
            // without a null check.
            UiFeatureConfig = new UiConfigType();
            DataContextChanged += ConfigControlBase_DataContextChanged;
            Loaded += ConfigControlBase_Loaded;
        }

        private void ConfigControlBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A DataContext that is not a UiConfig leaves UiConfig null, and the translation step
            // is skipped.
            UiConfig = DataContext as UiConfig;
            if (UiConfig != null)
                UiFeatureConfig.SetTranslation(TranslationDomain, UiConfig.CurrentConfiguration.SelectedLocale);
        }

        private void ConfigControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // On a first load with no catalog, this tries to build one; later loads reuse the
            // existing catalog and only retranslate.
            if (I18N == null)
            {
                TranslationLocaleChanged();
            }
            else
            {
                TranslateControls();
            }
        }
        #endregion

        /////////////
        #region Methods

        #region Translation
        public virtual void TranslationLocaleChanged()
        {
            // Domain, locale folder and selected locale must all be non-empty; otherwise nothing
            // is loaded and I18N keeps its previous value.
            if (UiConfig != null && !String.IsNullOrEmpty(this.TranslationDomain) && !String.IsNullOrEmpty(UiConfig.LocaleFolder) && !String.IsNullOrEmpty(UiConfig.CurrentConfiguration.SelectedLocale))
            {
                I18N = Xlate.Xlate.LoadCatalog(this.TranslationDomain, UiConfig.LocaleFolder, UiConfig.CurrentConfiguration.SelectedLocale);
                TranslateControls();
            }
        }

        public virtual string _(string str)
        {
            return UiConfig.TranslateString(str, this.TranslationDomain);
        }

        public virtual void TranslateControls()
        {
            TranslateControls(this);
        }

        public void TranslateControls(DependencyObject rootControl)
        {
            // With several domains, Xlate loads them from the locale folder for the selected
            // locale. Otherwise the single preloaded catalog is used, which is still null if
            // TranslationLocaleChanged skipped loading.
            if (TranslationDomains != null)
            {
                Xlate.Xlate.TranslateControlTree(rootControl, TranslationDomains, UiConfig.LocaleFolder, UiConfig.CurrentConfiguration.SelectedLocale);
            }
            else
            {
                Xlate.Xlate.TranslateControlTree(rootControl, I18N);
            }
        }
        #endregion
     
        public virtual bool ValidateApply()
        {
            return true;
        }

        public virtual void AuthorizationChanged()
        {
            // When authorization is entered, the API accessor is rebuilt against the current
            // connection. Otherwise only the settings are dropped, and the existing accessor is
            // kept.
            if (UiConfig.IsAuthEntered)
            {
                ResetConfiguration();
            }
            else
            {
                ClearConfiguration();
            }
        }

        /// <summary>
        /// Rereads the entire associated configuration from the DataHub
        /// </summary>
        /// <returns></returns>
        public virtual async Task<bool> RefreshConfiguration()
        {
            if (FeatureApi != null)
            {
                // The result of the wrapped call replaces Config whether or not it is null, and
                // the method returns true only when it is non-null.
                UiFeatureConfig.Config = await UiConfig.MakeApiCall(() => FeatureApi.GetConfigurationAsync());
                if (UiFeatureConfig.Config != null)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Rereads the entire associated configuration from the DataHub
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshConfiguration(bool onlyIfFeatureAvailable)
        {
            // This short-circuits. With onlyIfFeatureAvailable true and the feature unavailable,
            // it returns false at once and makes no API call. With false, the availability check
            // is skipped and the refresh always runs.
            return (!onlyIfFeatureAvailable || UiConfig.IsFeatureAvailable(this.FeatureName)) && await RefreshConfiguration();
        }

        /// <summary>
        /// Clears the associated configuration without writing to the DataHub
        /// </summary>
        public virtual void ClearConfiguration()
        {
            UiFeatureConfig.Config = null;
        }

        /// <summary>
        /// Clears the associated configuration without writing to the DataHub and recreates the API accessor
        /// </summary>
        public virtual void ResetConfiguration()
        {
            // Config is cleared first; then a fresh accessor is built from UiConfig's current API
            // configuration, with the custom exception factory attached.
            UiFeatureConfig.Config = null;
            var config = UiConfig.CreateApiConfiguration();
            FeatureApi = new ApiFeatureConfigType {Configuration = config, ExceptionFactory = CustomExceptionFactory.ConfigExceptionFactory};
        }

        public virtual async Task WriteConfiguration()
        {
            try
            {
                // Sends the wrapper's Config. Exceptions are logged with the feature name and not
                // rethrown, so the returned task completes normally even when the write fails.
                await UiConfig.MakeApiCall<ApiResponse>(() => FeatureApi.SetConfigurationAsync(XmlFeatureConfig));
            }
            catch (Exception e)
            {
                UiConfig.Log.Error("Could not write configuration for " + this.FeatureName + ": " + e.Message);
            }
        }
        #endregion

        #region Timer
        public void StartStatusUpdateTimer()
        {
            // Stopping first keeps a single timer alive when this is called repeatedly.
            StopStatusUpdateTimer();
            // First tick after 100 ms, then one every 2000 ms.
            StatusUpdateTimer = new Timer(OnStatusUpdateTimer, null, 100, 2000);
        }

        public void StopStatusUpdateTimer()
        {
            if (StatusUpdateTimer != null)
            {
                StatusUpdateTimer.Dispose();
                StatusUpdateTimer = null;
            }
        }

        /// <summary>
        /// Handle the Status Update timer by forwarding the call onto the UI thread.
        /// </summary>
        /// <param name="data"></param>
        private void OnStatusUpdateTimer(object data)
        {
            // The timer fires on a thread-pool thread; BeginInvoke queues the handler onto this
            // control's UI thread without blocking the timer thread.
            this.Dispatcher.BeginInvoke(new Action(() => StatusUpdateTimerHandler(data)));
        }

        private void StatusUpdateTimerHandler(object data)
        {
            try
            {
                // Any exception from a subscriber is caught and discarded, so it does not escape
                // the dispatcher callback. Subscribers receive null event args.
                OnStatusUpdateTick?.Invoke(this, null);
            }
            catch
            {
            }
        }

        public void OnSelected()
        {
            // When UsesStatusTimer is false, selection changes never start or stop a timer.
            if (UsesStatusTimer == true)
            {
                StartStatusUpdateTimer();
            }
        }

        public void OnDeselected()
        {
            if (UsesStatusTimer == true)
            {
                StopStatusUpdateTimer();
            }
        }
        #endregion

        /// <summary>
        /// Traverse a menu hierarchy, translating labels as needed.
        /// </summary>
        /// <param name="menuItem"></param>
        public void TranslateMenu(object menuItem)
        {
            // Only MenuItem children are visited, depth first, and each one is recursed into
            // before its own controls are translated. Arguments that are not a MenuItem are
            // ignored, and the root item itself is not passed to TranslateControls.
            if (menuItem is MenuItem)
            {
                foreach (MenuItem subMenuItem in (menuItem as MenuItem).Items.OfType<MenuItem>())
                {
                    TranslateMenu(subMenuItem);
                    TranslateControls(subMenuItem);
                }
            }
        }

        /// <summary>
        /// Notify that a property has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // When no name is passed, CallerMemberName supplies the calling member's name.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
