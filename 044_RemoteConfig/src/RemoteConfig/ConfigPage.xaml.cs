/*
 * Hosts a tab bar of configuration panes for a remote server and keeps the selected pane in step
 * with the UiConfig data context, which it exposes as Config. When authorization changes, it
 * resets the API connection and notifies every pane. When the change leaves the user authorized,
 * it refreshes the current pane, queries the remote feature set, and loads the WebServer, About
 * and Tunnel configurations in that order. Tab selection flows through TabBar_SelectionChanged
 * into ChangeSelectedPane, which stores the pane in both CurrentPane and Config.SelectedPane and
 * loads its configuration on demand. Four InfoWindow helpers show and hide log and viewer dialogs,
 * and an optional timer re-queries remote features.
 */
using Valrotia.NancyApi.Model;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

using RemoteConfig.Xlate;
using RemoteConfig.Extras;

namespace RemoteConfig
{
  /// <summary>
  /// Interaction logic for ConfigPage.xaml
  /// </summary>
  public partial class ConfigPage : UserControl
  {
    
    /// <summary>
    /// Pane of the selected tab, kept here so that a newly attached data context can be handed the
    /// current selection in ConfigPage_DataContextChanged.
    /// </summary>
    IConfigPane CurrentPane = null;
    
    /// <summary>
    /// Set by each constructor, so it refers to the most recently built page; GetConfigurationPanes
    /// depends on it.
    /// </summary>
    public static ConfigPage Current;
    InfoWindow<ScriptLogDialog> ScriptLog;
    InfoWindow<ViewConnectionsDialog> ConnectionViewer;
    InfoWindow<EventLogDialog> EventLog;
    InfoWindow<ViewDataDialog> DataViewer;

    /// <summary>
    /// Null when DataContext is not a UiConfig; most handlers below use Config without a check, so
    /// they require a UiConfig context.
    /// </summary>
    public UiConfig Config => DataContext as UiConfig;

    public ConfigPage()
    {
      this.InitializeComponent();
      Current = this;

      DataContextChanged += ConfigPage_DataContextChanged;

      // Attaches a data context that was already set before the handler was subscribed; the
      // default arguments carry a null OldValue, so nothing is detached.
      ConfigPage_DataContextChanged(this, default(DependencyPropertyChangedEventArgs));

      // Created in the constructor because Translate, run from Loaded, calls Translate on all four
      // windows.
      ScriptLog = new InfoWindow<ScriptLogDialog>(this, "datahubgui");
      ConnectionViewer = new InfoWindow<ViewConnectionsDialog>(this, "datahubgui");
      EventLog = new InfoWindow<EventLogDialog>(this, "datahubgui");
      DataViewer = new InfoWindow<ViewDataDialog>(this, "datahubgui");

      Loaded += ConfigPage_Loaded;
    }

    /// <summary>
    /// Null until Loaded runs, which is why SelectTab and SelectFirstVisibleTab use
    /// null-conditional access and then select nothing.
    /// </summary>
    List<TabItem> Tabs;
    private void ConfigPage_Loaded(object sender, RoutedEventArgs e)
    {
      Translate("datahubgui");

      // The search is recursive, so tab items nested anywhere in the logical tree are collected
      // and watched.
      Tabs = FindLogicalChildren<TabItem>(this).Cast<TabItem>().ToList();
      foreach (var tab in Tabs)
        tab.IsVisibleChanged += Tab_IsVisibleChanged;

      SelectTab("About", onlyIfVisible: true);
    }

    private void Tab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var tab = sender as TabItem;
      // Reacts only when the currently selected tab stops being visible; changes on other tabs and
      // tabs becoming visible are ignored.
      if (tab == null || tab != TabBar.SelectedItem || tab.Visibility == Visibility.Visible)
      {
        return;
      }
      SelectTab("About", onlyIfVisible: true);
    }

    /// <summary>
    /// Matches a tab's string Tag case-insensitively, so "about" finds a tab tagged "About". A
    /// hidden match counts as not found when onlyIfVisible is set, and a missing tab then falls
    /// back to the first visible one. With defaultToFirstVisible false, an unmatched tag clears the
    /// selection to null.
    /// </summary>
    void SelectTab(string tag, bool onlyIfVisible = true, bool defaultToFirstVisible = true)
    {
      TabItem tab = null;
      if (!string.IsNullOrEmpty(tag))
      {
        tab = Tabs?.FirstOrDefault(x => string.Equals((x.Tag as string), tag, StringComparison.InvariantCultureIgnoreCase));
        if ((tab != null) && (tab.Visibility != Visibility.Visible) && onlyIfVisible)
        {
          tab = null;
        }
      }
      if ((tab == null) && defaultToFirstVisible)
      {
        SelectFirstVisibleTab();
        return;
      }
      TabBar.SelectedItem = tab;
    }

    void SelectFirstVisibleTab()
    {
      // Yields null when no tab is visible or when Tabs has not been filled yet.
      TabBar.SelectedItem = Tabs?.FirstOrDefault(x => x.Visibility == Visibility.Visible);
    }

    public void Translate(string translationDomain)
    {
      // Xlate is relative to the assembly, so for this dll, need a list of
      // translations to look through
      UiConfig.TranslateControls(SPApplyButtons, translationDomain);
      UiConfig.TranslateControls(SPViewerButtons, translationDomain);

      UiConfig.TranslateControls(TabBar, Xlate.Xlate.AllCatalogs);
      
      ScriptLog.Translate();
      ConnectionViewer.Translate();
      EventLog.Translate();
      DataViewer.Translate();
    }

    private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only a SelectedLocale change triggers retranslation; all other property names are ignored.
      if (e.PropertyName == "SelectedLocale")
        ChangeTranslationLocale();
    }

    private void ConfigPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // Stop watching for Authorization change on old data context object
      var oldCfg = e.OldValue as UiConfig;
      if (oldCfg != null)
      {
        // The old context drops its reference to this page's pane and stops driving this page's
        // handlers. CurrentConfiguration is dereferenced without a check, so it must be non-null.
        oldCfg.SelectedPane = null;
        oldCfg.AuthorizationChanged -= Config_AuthorizationChanged;
        oldCfg.CurrentConfiguration.PropertyChanged -= Config_PropertyChanged;
      }

      if (Config != null)
      {
        // Gives the new context the pane that is already selected, so Apply and Refresh act on it
        // immediately.
        Config.SelectedPane = CurrentPane;
        Config.AuthorizationChanged += Config_AuthorizationChanged;
        Config.CurrentConfiguration.PropertyChanged += Config_PropertyChanged;
      }
    }
    
    /// <summary>
    /// Handles both gain and loss of authorization. Panes are collected first, and AppApi is
    /// cleared on every change whatever the outcome.
    /// </summary>
    private async void Config_AuthorizationChanged(object sender, object e)
    {
      var panes = FindLogicalChildren<IConfigPane>(this).ToList();

      // On authorization lost, destroy the current connection so it can be remade
      Config.AppApi = null;
      
      // Notify of authorization change (reload if authorized)
      foreach (IConfigPane pane in panes)
      {
        // Each pane's handler is isolated so that one failure is logged and the remaining panes
        // are still notified.
        try
        {
          pane.AuthorizationChanged();
        }
        catch (Exception ex)
        {
          UiConfig.Current.Log.Error("Authorization change handler failed", ex);
        }
      }

      // Order matters: reconnect, refresh the visible pane first, start feature queries without
      // awaiting, then load WebServer, About and finally Tunnel.
      if (Config.IsAuthEntered)
      {
        Config.ReconnectData();
        ReconnectSelectedPane();
        // Refresh the current pane first
        if (CurrentPane != null)
          await CurrentPane.RefreshConfiguration();

        StartAutoRefreshRemoteFeaturesTimer();
        // Runs without being awaited; RefreshRemoteFeatures catches its own exceptions.
        RefreshRemoteFeatures(noLog: false); // No need to await the task

        // Request basic configurations needed for everywhere
        await RefreshConfiguration("WebServer", sync: false, onlyIfFeatureAvailable: false); // Query so scripting pages know whether to enable features
        
        // Refresh the about, which will in turn refresh the configuration
        if (await RefreshConfiguration("About", sync: false, onlyIfFeatureAvailable:false)
            || (Config.GetFeatureInstance("About")?.HaveConfiguration ?? false))
        {
          // Check whether this is cloud, and adjust UI accordingly
          dynamic datahub = Config.GetFeatureInstance("About").DataHubConfiguration;
          // The About configuration is dynamic, so these members are bound at run time.
          Config.IsCloud = datahub.IsCloud;
          Config.IsService = datahub.IsService;
          Config.MajorMinorVersion = Config.GetMajorMinorVersion(datahub.Version);
          Config.IsLocalHost = (NetworkHelper.GetIsLocalHost(Config.ConnectionConfig.HostName));
          Config.HostType = datahub.HostType;
          UpdateTitleBar();
          MainWindow.Current.UpdateIcon();
        }
        
        // Request the tunnel last so other tabs are loaded before the server goes busy
        await RefreshConfiguration("Tunnel", sync:false);
      }
      else
      {
        // On loss of authorization only the timer is stopped; the remote feature set is not
        // cleared here.
        StopAutoRefreshRemoteFeaturesTimer();
      }
    }
    
    /// <summary>
    /// On valid input, writes and then re-reads so the pane shows server state. Panes that flag
    /// feature changes also trigger a feature re-query and a reload of the other loaded panes. On
    /// invalid input, configuration is re-read instead of written.
    /// </summary>
    private async void BApply_Click(object sender, RoutedEventArgs e)
    {
      if (Config.SelectedPane != null)
      {
        if (Config.SelectedPane.ValidateApply())
        {
          await Config.SelectedPane.WriteConfiguration();
          await Config.SelectedPane.RefreshConfiguration();
          if (Config.SelectedPane.RefreshRemoteFeaturesOnWriteConfiguration)
          {
            await RefreshRemoteFeatures(noLog: true);
            ReconnectAllPanes(excludeSelected: true);
          }
        }
        else
          await Config.SelectedPane.RefreshConfiguration();
      }
    }

    private async void BRefresh_Click(object sender, RoutedEventArgs e)
    {
      if (Config.SelectedPane != null)
        await Config.SelectedPane.RefreshConfiguration();

      // Not awaited and called with logging on (noLog defaults to false).
      RefreshRemoteFeatures();
    }

    #region AutoRefreshing Remote Features
    
    /// <summary>
    /// Gates both starting the timer and the work done on each tick.
    /// </summary>
    bool m_AutoRefreshRemoteFeaturesIsEnabled = false;

    /// <summary>
    /// The tick interval and the staleness limit are both in seconds. Example: after a refresh at 0
    /// s, ticks at 60, 120 and 180 s do nothing because 180 is not greater than 180, and the tick
    /// at 240 s refreshes.
    /// </summary>
    int m_AutoRefreshRemoteFeaturesTimerInterval = 60;   // 1 minute
    int m_AutoRefreshRemoteFeaturesTimeoutSeconds = 180; // 3 minutes

    DispatcherTimer m_AutoRefreshRemoteFeaturesTimer;
    /// <summary>
    /// Holds DateTime.MinValue until the first successful query, so the first qualifying tick
    /// always refreshes. It is updated only after a successful call.
    /// </summary>
    DateTime m_RemoteFeaturesLastRefreshed;

    void StartAutoRefreshRemoteFeaturesTimer()
    {
      if (m_AutoRefreshRemoteFeaturesIsEnabled) 
      {
        if (m_AutoRefreshRemoteFeaturesTimer == null)
        {
          // Created once with background priority and reused by later starts.
          m_AutoRefreshRemoteFeaturesTimer = new DispatcherTimer(DispatcherPriority.Background);
          m_AutoRefreshRemoteFeaturesTimer.Interval = TimeSpan.FromSeconds(m_AutoRefreshRemoteFeaturesTimerInterval);
          m_AutoRefreshRemoteFeaturesTimer.Tick += AutoRefreshRemoteFeatures;
        }
        m_AutoRefreshRemoteFeaturesTimer.Start();
      }
    }

    void StopAutoRefreshRemoteFeaturesTimer()
    {
      if (m_AutoRefreshRemoteFeaturesTimer != null)
      {
        m_AutoRefreshRemoteFeaturesTimer.Stop();
      }
    }

    async void AutoRefreshRemoteFeatures(object sender, EventArgs e)
    {
      if (Config.IsAuthEntered && m_AutoRefreshRemoteFeaturesIsEnabled && Config.IsConnected)
      {
        if ((DateTime.Now - m_RemoteFeaturesLastRefreshed).TotalSeconds > m_AutoRefreshRemoteFeaturesTimeoutSeconds)
        {
          // If the features pane is selected, it is refreshed before the feature set is
          // re-queried.
          if (Config.SelectedPane is RemoteConfig.Features.FeaturesConfigControl)
            await Config.SelectedPane.RefreshConfiguration();

          RefreshRemoteFeatures(noLog: true); // No need to await the task
        }
      }
    }
    
    #endregion

    public async Task<bool> RefreshRemoteFeatures(bool noLog = false)
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          // With noLog, the call also sets WaitCursor and ThrowError, so failures land in the
          // catch below; otherwise no flags are passed.
          var flags = ApiCallFlags.None;
          
          if (noLog)
            flags |= ApiCallFlags.NoLog | ApiCallFlags.WaitCursor | ApiCallFlags.ThrowError;
          
          var results = await Config.MakeApiCall(flags, () => { return Config.AppApi.GetRemoteFeaturesAsync(); });
          // The whole set is replaced; a null result or null Features list becomes an empty set.
          Config.RemoteFeatures = new HashSet<RemoteFeature>(results?.Features ?? new ObservableCollection<RemoteFeature>());
          m_RemoteFeaturesLastRefreshed = DateTime.Now;
          
          // An empty set is only logged. A non-empty set re-validates the selection when the
          // selected tab or its pane is hidden.
          if ((Config.RemoteFeatures == null) || (Config.RemoteFeatures.Count == 0))
          {
            Config.Log.Warn("Remote features are not available.");
          }
          else if (!IsSelectedTabAndItsContentVisible())
          {
            ReconnectSelectedPane();
          }
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error querying server: " + ex.Message);
        }
      }
      else
        Config.RemoteFeatures = new HashSet<RemoteFeature>(new ObservableCollection<RemoteFeature>());
      
      // Returns true on every path, including errors and the unauthorized case, so callers cannot
      // detect failure from the result.
      return true;
    }

    public async Task<ApiResponse> UpdateUsingFileServer()
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          var flags = ApiCallFlags.None;
          // Any exception becomes an ApiResponse with ErrorCode.Error and the exception message.
          // Without authorization, a "Not authorized" response is returned without calling the
          // server.
          return await Config.MakeApiCall(flags, () => { return Config.AppApi.UpdateApplicationUsingFileServerAsync(); });
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error requesting update: " + ex.Message);
          return new ApiResponse(ErrorCode.Error, null, ex.Message);
        }
      }
      else
        return new ApiResponse(ErrorCode.Error, null, "Not authorized");
    }

    public async Task<ApiResponse> RestartDataHub()
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          var flags = ApiCallFlags.None;
          // Uses the same error conversion as UpdateUsingFileServer; the restart request goes
          // through MakeApiCall with no flags.
          return await Config.MakeApiCall(flags, () => { return Config.AppApi.RestartDataHubAsync(); });
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error requesting restart: " + ex.Message);
          return new ApiResponse(ErrorCode.Error, null, ex.Message);
        }
      }
      else
        return new ApiResponse(ErrorCode.Error, null, "Not authorized");
    }

    /// <summary>
    /// Being async void, callers cannot await completion. With autoRetry, the About refresh is
    /// retried every 5 seconds, ignoring feature availability, until it reports success. A missing
    /// About pane reports false on every pass.
    /// </summary>
    public async void RefreshAbout(bool autoRetry = false)
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          if (autoRetry)
          {
            while (true)
            {
              var worked = await ForceRefreshConfiguration("About", onlyIfFeatureAvailable: false);
              if (worked)
                break;
              else
                await Task.Delay(5000);
            }
          }
          else
            await ForceRefreshConfiguration("About", onlyIfFeatureAvailable: true);
          
          UpdateTitleBar();
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error querying server: " + ex.Message);
        }
      }
    }
    
    public async Task<AzureSecurityRules> GetAzureSecurityRules()
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          var flags = ApiCallFlags.None;
          // Returns null both when not authorized and when the call throws.
          return await Config.MakeApiCall(flags, () => { return Config.AppApi.GetAzureSecurityRulesAsync(); });
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error querying Azure security rules: " + ex.Message);
          return null;
        }
      }
      return null;
    }
    
    public async Task<ApiResponse> UpdateAzureSecurityRules(AzureSecurityRules securityRules)
    {
      if (Config.IsAuthEntered)
      {
        try
        {
          var flags = ApiCallFlags.None;
          // Failures and the unauthorized case both come back as ErrorCode.Error responses rather
          // than exceptions.
          return await Config.MakeApiCall(flags, () => { return Config.AppApi.UpdateAzureSecurityRulesAsync(securityRules); });
        }
        catch (Exception ex)
        {
          Config.Log.Error("Error updating Azure security rules: " + ex.Message);
          return new ApiResponse(ErrorCode.Error, null, ex.Message);
        }
      }
      return new ApiResponse(ErrorCode.Error, null, "Not authorized");
    }

    public static async Task<T> GetConfiguration<T>(string configName, Func<Task<T>> getFunction)
    {
      return await getFunction();
    }

    public static void WriteConfiguration(string configName, Action writeFunction)
    {
      writeFunction();
    }

    private void BEventLog_Click(object sender, RoutedEventArgs e)
    {
      OpenEventLog();
    }

    public void OpenEventLog()
    {
      EventLog.Show();
    }

    public void CloseEventLog()
    {
      EventLog?.Hide();
    }

    private void BDataBrowser_Click(object sender, RoutedEventArgs e)
    {
      OpenDataViewer();
    }

    public void OpenDataViewer()
    {
      DataViewer.Show();
    }

    public void CloseDataViewer()
    {
      DataViewer?.Hide();
    }

    private void BConnectionBrowser_Click(object sender, RoutedEventArgs e)
    {
      OpenConnectionViewer();
    }

    public void OpenConnectionViewer()
    {
      ConnectionViewer.Show();
    }

    public void CloseConnectionViewer()
    {
      ConnectionViewer?.Hide();
    }

    private void BScriptLog_Click(object sender, RoutedEventArgs e)
    {
      OpenScriptLog();
    }

    public void OpenScriptLog()
    {
      ScriptLog.Show();
    }

    public void CloseScriptLog()
    {
      ScriptLog?.Hide();
    }

    /// <summary>
    /// Enumerator of all children of a visual parent element filtering by type
    /// </summary>
    public static IEnumerable<object> FindVisualChildren<T>(DependencyObject depObj)
    {
      if (depObj != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
          if (child != null && child is T)
          {
            yield return child;
          }
          foreach (var child2 in FindVisualChildren<T>(child))
          {
            yield return child2;
          }
        }
      }
    }

    /// <summary>
    /// Enumerator of all children of a logical parent element filtering by type
    /// </summary>
    public static IEnumerable<object> FindLogicalChildren<T>(DependencyObject depObj)
    {
      if (depObj != null)
      {
        // Logical children can include objects that are not DependencyObjects, such as strings;
        // these are type-tested but not descended into.
        foreach(var child in LogicalTreeHelper.GetChildren(depObj))
        {
          if (child != null && child is T)
            yield return child;
          if (child is DependencyObject)
          {
            foreach (var child2 in FindLogicalChildren<T>(child as DependencyObject))
            {
              yield return child2;
            }
          }
        }
      }
    }

    public List<IConfigPane> GetAllConfigurationPanes()
    {
      // Panes come back in depth-first logical-tree order, so FirstOrDefault lookups below take
      // the first match in that order.
      return FindLogicalChildren<IConfigPane>(this).Cast<IConfigPane>().ToList();
    }

    public static List<IConfigPane> GetConfigurationPanes()
    {
      // Depends on Current having been set by a constructor.
      return Current.GetAllConfigurationPanes();
    }

    /// <summary>
    /// Refreshes even when the pane already has configuration. Returns false only when no pane has
    /// the given FeatureName; otherwise it returns the pane's own result.
    /// </summary>
    async Task<bool> ForceRefreshConfiguration(string featureName, bool onlyIfFeatureAvailable = true)
    {
      var worked = false;
      var pane = GetAllConfigurationPanes().FirstOrDefault(x => x.FeatureName == featureName);
      if (pane != null)
        worked = await pane.RefreshConfiguration(onlyIfFeatureAvailable);
      return worked;
    }

    async Task<bool> RefreshConfiguration(string featureName, bool sync = false, bool onlyIfFeatureAvailable = true)
    {
      var worked = false;
      var pane = GetAllConfigurationPanes().FirstOrDefault(x => x.FeatureName == featureName);
      // Loads only panes that have no configuration yet. Returns false both for a missing pane and
      // for one already loaded, and true or the pane's result otherwise. Every call shown here
      // passes sync: false.
      if (pane != null && !pane.HaveConfiguration)
      {
        worked = true;
        if (sync)
        {
          var task = pane.RefreshConfiguration(onlyIfFeatureAvailable);
          // Wait blocks the calling thread until the refresh finishes.
          task.Wait();
          worked = task.Result;
        }
        else
          worked = await pane.RefreshConfiguration(onlyIfFeatureAvailable);
      }
      return worked;
    }

    void ChangeTranslationLocale()
    {
      // The main window is retranslated first, then this page's controls and dialogs, then each
      // pane.
      MainWindow.Current.TranslationLocaleChanged();

      Translate("datahubgui");

      foreach (var pane in GetAllConfigurationPanes())
        pane.TranslationLocaleChanged();
    }

    private async void TabBar_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      TabItem item = TabBar.SelectedItem as TabItem;
      if (item != null)
      {
        // The first pane in the tab's logical subtree represents the tab; a tab with no pane
        // leaves CurrentPane unchanged.
        var items = FindLogicalChildren<IConfigPane>(item).ToList();
        if (items != null && items.Count > 0)
        {
          CurrentPane = items[0] as IConfigPane;
          await ChangeSelectedPane(CurrentPane);
        }
      }
    }

    public async Task ChangeSelectedPane(IConfigPane newPane)
    {
      if (Config != null)
      {
        if (Config.SelectedPane != null)
          Config.SelectedPane.OnDeselected();

        // Match each pane's visibility to its tab
        foreach(TabItem tabItem in TabBar.Items)
        {
          // Cast<UIElement> requires every pane to be a UIElement, otherwise it throws.
          FindLogicalChildren<IConfigPane>(tabItem).Cast<UIElement>().ToList().ForEach(x => x.Visibility = tabItem.Visibility);
        }
        
        Config.SelectedPane = newPane;
        CurrentPane = newPane;
        
        if (CurrentPane != null)
        {
          if (!CurrentPane.HaveConfiguration)
          {
            await CurrentPane.RefreshConfiguration();
          }
          // While the refresh was awaited, another selection may have replaced CurrentPane;
          // OnSelected runs only if this pane is still current.
          if (CurrentPane == newPane)
            CurrentPane.OnSelected();
        }
      }
    }

    /// <summary>
    /// A hidden selected tab is first swapped for About or the first visible tab. A pane whose
    /// feature is unavailable is collapsed, and CurrentPane stays null, so ChangeSelectedPane
    /// deselects the old pane and clears the selection.
    /// </summary>
    private async void ReconnectSelectedPane()
    {
      TabItem item = TabBar.SelectedItem as TabItem;
      if (item == null || item.Visibility != Visibility.Visible)
      {
        SelectTab("About", onlyIfVisible: true);
      }
      item = TabBar.SelectedItem as TabItem;
      CurrentPane = null;
      if (item != null)
      {
        var items = FindLogicalChildren<IConfigPane>(item).ToList();
        if (items != null && items.Count > 0)
        {
          var pane = items[0] as IConfigPane;
          if (Config.IsFeatureAvailable(pane?.FeatureName))
            CurrentPane = pane;
          else if (pane is UIElement)
            (pane as UIElement).Visibility = Visibility.Collapsed;
        }
      }
      await ChangeSelectedPane(CurrentPane);
    }
    
    /// <summary>
    /// True only when the selected tab is visible, contains a pane, and that pane is a visible
    /// UIElement.
    /// </summary>
    private bool IsSelectedTabAndItsContentVisible()
    {
      TabItem item = TabBar.SelectedItem as TabItem;
      if (item != null && item.Visibility == Visibility.Visible)
      {
        var items = FindLogicalChildren<IConfigPane>(item).ToList();
        if (items != null && items.Count > 0)
        {
          var pane = items[0] as UIElement;
          if (pane == null)
            return false;
          return pane.Visibility == Visibility.Visible;
        }
      }
      return false;
    }
    
    /// <summary>
    /// Refreshes, one after another, only panes that already hold configuration and whose feature
    /// is available; unloaded panes load when they are next selected.
    /// </summary>
    private async void ReconnectAllPanes(bool excludeSelected = false)
    {
      foreach (TabItem item in TabBar.Items)
      {
        if (item == TabBar.SelectedItem && excludeSelected)
          continue;
        
        var items = FindLogicalChildren<IConfigPane>(item).ToList();
        if (items != null && items.Count > 0)
        {
          var pane = items[0] as IConfigPane;
          if (Config.IsFeatureAvailable(pane?.FeatureName) && pane.HaveConfiguration)
            await pane.RefreshConfiguration();
        }
      }
    }
    
    private void UpdateTitleBar()
    {
      // Assumes an About feature instance exists, because it is dereferenced without a check.
      dynamic datahub = Config.GetFeatureInstance("About").DataHubConfiguration;
      if (datahub != null)
      {
        bool isService = datahub?.IsService ?? false;
        // The Azure flag comes from Config.HostType, set during authorization, not from the About
        // data.
        bool isAzure   = Config.HostType == HostType.Azure;
        bool isCloud   = datahub?.IsCloud ?? false;
        bool isDemo    = datahub?.IsDemo ?? false;
        string version = datahub?.Version;
        string pname   = datahub?.ProductName;
        string powner  = datahub?.ProcessOwner;

        int atIndex = version?.IndexOf(" at ") ?? -1;
        if (atIndex >= 0)
          version = version.Substring(0, atIndex);  // keep file version out of the title bar
        // Example: ProductName "P" and Version "2.0 at build" give "P - 2.0". With IsService true
        // and ProcessOwner "admin", the title becomes "P - 2.0 [service, as admin]". IsDemo then
        // appends " - Running in demo mode".
        string title = pname + " - " + version;
        List<string> info = new List<string>();
        if (isService == true)
          info.Add("service");
        if (!string.IsNullOrEmpty(powner))
          info.Add("as " + powner);
        if (isAzure)
          info.Add("on Azure");
        if (isCloud)
          info.Add("on cloud");
        if (info.Count > 0)
          title = title + " [" + string.Join(", ", info.ToArray()) + "]";
        if (isDemo)
          title += " - Running in demo mode";
        Config.WindowTitle = title;
      }
    }
    
    public void ResetEventLog()
    {
      // The shared message collection is always cleared; the dialog is reset only if it exists.
      UiConfig.Current.EventLogMessages.Clear();
      if (EventLog.Dialog != null)
      {
        EventLog.Dialog.Reset();
      }
    }

    public void ResetScriptLog()
    {
      // Follows the same pattern as ResetEventLog, applied to the script log.
      UiConfig.Current.ScriptLogMessages.Clear();
      if (ScriptLog.Dialog != null)
      {
        ScriptLog.Dialog.Reset();
      }
    }

    public void ResetAllConfigurations()
    {
      // Get all the panes in the config and clear their configurations so they will re-pull them from the server
      foreach (var pane in GetAllConfigurationPanes())
        pane.ClearConfiguration();
    }

    private void BHelp_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Any failure, including a missing About instance or a failed process start, is swallowed,
        // so the button then does nothing.
        dynamic datahub = Config.GetFeatureInstance("About").DataHubConfiguration;
        if (datahub != null && !string.IsNullOrEmpty(datahub.HelpUrl))
          Process.Start(datahub.HelpUrl);
      }
      catch
      {
      }
    }
  }
}
