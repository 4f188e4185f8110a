#if !SILVERLIGHT
using DataHubWebView;
#endif
using GardeBex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Net.Configuration;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using System.Windows.Markup;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Literals;
using Valrotia.DataHubWebView.PropertyEditors;
using Valrotia.DataHubWebView.Resources;
using Valrotia.Helper;
using System.Windows.Interop;
using DataHubWebView;
using DataHubWebView.Core;
using System.Diagnostics.Eventing.Reader;
using Scripting.SSharp.Runtime;

#if !SILVERLIGHT
using System.Windows.Interop;
using PasswordBox = System.Windows.Controls.PasswordBox;
#endif

namespace Valrotia.DataHubWebView
{
  [PromoteAttribute(false)]
  public partial class DataHubWebViewMain : UserControl,
                                                IApplication, IApplicationConnection, IApplicationUserSettings,
                                                IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics,
                                                IApplicationData, IWebViewMain
  {
    const bool DEBUG_BUILD = false;

    private bool _ZipFilesOnServer = true;

    [OptionAttribute("Localization", isDynamic: false)]
    public string m_UserSelectedCulture
    {
      get { return Thread.CurrentThread.CurrentUICulture.Name; }
      set
      {
        if (ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ChangeLanguage"].CanExecute(null))
        {
          ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ChangeLanguage"].Execute(value);
        }
      }
    }

    [OptionAttribute("DesignMode", isFrameworkOption: false)]
    public bool DrawingSurfaceDrawGridlinesAsDots
    {
      get { return this.DrawingSurface.DrawGridlinesAsDots; }
      set
      {
        WebViewCommand command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_SetGridlineType"];
        if (command.CanExecute(null))
        {
          command.Execute(value);
        }
      }
    }
    [OptionAttribute("DesignMode", isFrameworkOption: false)]
    public bool UseLargeGrabHandles
    {
      get { return DrawingSurface.UseLargeGrabHandles; }
      set { DrawingSurface.UseLargeGrabHandles = value; }
    }

    private int m_ControlToolbarIconSize = 16;

    public String GetApplicationTitle()
    {
      if (m_ApplicationTitle == null)
      {
        if (!string.IsNullOrEmpty(ViewModel?.BrandingData?.ProductName))
        {
          m_ApplicationTitle = ViewModel.BrandingData.ProductName;
        }
        else
        {
          m_ApplicationTitle = ResourceManagerHelper.GetResourceTextString("LABEL_ApplicationTitle");
        }
      }
      return m_ApplicationTitle;
    }
    private Image LogoHyperlinkButtonImage
    {
      get;
      set;
    }
    [OptionAttribute("DesignModePerformance", isFrameworkOption: false)]
    bool ZipFilesOnServer
    {
      get { return _ZipFilesOnServer; }
      set { _ZipFilesOnServer = value; }
    }

    [OptionAttribute("DesignMode", isFrameworkOption: false)]
    public IconSize ControlToolbarIconSize
    {
      get { return (IconSize) m_ControlToolbarIconSize; }
      set
      {
        m_ControlToolbarIconSize = (int) value;
        BuildControlToolbars(true);
      }
    }
    private event EventHandler UpdateDelayTimerEvent;
    Rect m_FocusRect;
    private bool NeedSizeUpdate
    {
      get
      {
        return m_NeedSizeUpdate;
      }
      set
      {
        if (value)
        {
          if (m_UpdateDelayTimer == null)
          {
            var delayTimer = UpdateDelayTimerEvent;
            if (delayTimer != null)
            {
              delayTimer(this, new EventArgs());
            }
          }
        }
        m_NeedSizeUpdate = value;
      }
    }

    private object m_PropertyExplorerCurrentObject;

    private TraceFilterConfiguration m_TraceFilterConfiguration = new TraceFilterConfiguration();

    private SortDescriptionCollection m_PropertyExplorerCurrentPageSortDescriptions;
    private SortDescriptionCollection m_PropertyExplorerCurrentControlSortDescriptions;

    private DateTime m_LastNotifiedUserOfIsolatedStorageIncreaseRequired = DateTime.MinValue;

    [OptionAttribute("Symbols", isFrameworkOption: false)]
    public bool SymbolAutoVersionUpgradeIsEnabled
    {
      get { return SymbolMapHelper.AutoVersionUpgradeIsEnabled; }
      set { SymbolMapHelper.AutoVersionUpgradeIsEnabled = value; }
    }
    bool m_AllowBrowserToRequestUserLocation = false;
    [OptionAttribute("ControlsMapping", isFrameworkOption: false)]
    public bool AllowBrowserToRequestUserLocation
    {
      get { return m_AllowBrowserToRequestUserLocation; }
      set
      {
        m_AllowBrowserToRequestUserLocation = value;
      }
    }

    [OptionAttribute("MessageExplorer", isFrameworkOption: false)]
    public string MessageTimestampFormatString
    {
      get { return MessageItem.TimestampFormatString; }
      set { MessageItem.TimestampFormatString = value; }
    }

    public bool IsConfiguredToRunSilently
    {
      get
      {
        WebViewCommand exitRunModeCommand = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ExitRunMode"];
        return InitParamSettings.RunSilentlyInRunMode
               || Literals.Configuration.UI.DataHubWebViewMain.RunSilentlyInRunMode
               || InitParamSettings.DisableDesignMode
               || !exitRunModeCommand.CanExecute(null);
      }
    }

    public bool ForceNonInteractiveDialogsWhenRunningSilently
    {
      get
      {
        return InitParamSettings.ForceNonInteractiveDialogsInRunMode
               || Literals.Configuration.UI.DataHubWebViewMain.ForceNonInteractiveDialogsInRunMode;
      }
    }

    void DataHubWebViewMain_Loaded(object sender, RoutedEventArgs e)
    {
      VersionTracker.SetWebViewBuildInformation();
      VerifyCrossProcessCommunication();

      // Calling ReconfigureAll() and raising the Application Startup Event needs to happen here in the Loaded event as a patch 
      // to a memory corruption error that can occur if ReconfigureAll() is called from within the ParsingCompleted event.
      System.Windows.Threading.StaticDispatcher.BeginInvoke((Action)(() =>
      {
        ReconfigureAll(InitializationStage.OverallInitializationIsStarting);
        RaiseApplicationStartupEvent();
      }));
    }
    /// <summary>
    /// Writes the designer's build (version and build date) to the trace log as it starts, so each
    /// log tells which build wrote it.
    /// </summary>
    private static class VersionTracker
    {
      public static void SetWebViewBuildInformation()
      {
        Diagnostics.Trace.TraceInformation("WebView build " + AssemblyHelper.GetFormattedVersionAndBuildDate(false));
      }
    }

    /// <summary>
    /// Other processes command the designer (OpenPage, Exit) through window messages to its
    /// MainWindow; hosted in any other window it cannot take them, which is logged.
    /// </summary>
    private void VerifyCrossProcessCommunication()
    {
      if (!(Window.GetWindow(this) is MainWindow))
      {
        Diagnostics.Trace.TraceWarning("The WebView is not hosted in its main window: OpenPage and Exit requests from other processes will not reach it.");
      }
    }

    /// <summary>
    /// Sets the whole designer up for a stage of its start: as the overall initialization starts,
    /// the initialization layout (wallpaper, explorers and toolbars hidden) until the login.
    /// </summary>
    private void ReconfigureAll(InitializationStage stage)
    {
      if (stage == InitializationStage.OverallInitializationIsStarting)
      {
        SetEditorMode(EditorModes.Initialization);
      }
    }

    /// <summary>
    /// Fires the scripts' Application_Startup event once, as soon as the application-level scripts
    /// are there; before they are loaded, RegisterApplicationLevelScripts fires it when they are.
    /// </summary>
    private void RaiseApplicationStartupEvent()
    {
      if (!m_ApplicationStartupEventAlreadyFired && m_ApplicationLevelScriptExpressions != null && m_ApplicationLevelScriptExpressions.Count > 0)
      {
        m_ApplicationStartupEventAlreadyFired = true;
        ScriptHelper.FireApplicationEvent(this, "Application_Startup", null);
      }
    }

    [PromoteAttribute(false)]
    public DataHubWebViewMain()
    {
      SetRootVisual(this);

      DynamicTextStrings = new DynamicTextStrings();


 
      try
      {
        this.InitializeComponent();
      }
      catch (Exception ex)
      {
        System.Reflection.ReflectionTypeLoadException rtlex = ex as System.Reflection.ReflectionTypeLoadException;
        if (rtlex != null)
        {
          var loaderExceptions = rtlex.LoaderExceptions;
        }
      }
      
      InitializeDataHubConnection();

      this.Loaded += new RoutedEventHandler(DataHubWebViewMain_Loaded);
      this.Loaded += new RoutedEventHandler(DataHubWebViewMain_LateInitialization);
      StaticDispatcher.Initialize(this.Dispatcher);

      InitializeViewModel();
      InitializeTraceLog();
      EnumPropertyEditor dummyToForceMEFInitialization; // Not Used
      dummyToForceMEFInitialization = new EnumPropertyEditor();
      ConnectionStatusIndicator.StatusIndicatorImage.MouseEnter += (o, e) =>
      {
        this.RefreshConnectionStatusIndicator();
      };
      RefreshTroubleshootingStatusIndicator();
      TroubleshootingStatusIndicator.Visibility =
          System.Diagnostics.Debugger.IsAttached ? Visibility.Visible : Visibility.Collapsed;
      TroubleshootingStatusIndicator.StatusIndicatorImage.MouseEnter += (o, e) =>
      {
        this.RefreshTroubleshootingStatusIndicator();
      };
    }

    internal static DataHubWebViewMain GetRootVisual()
    {
      return Valrotia.Helper.Extensions.RootVisual as DataHubWebViewMain;
    }

    internal static void SetRootVisual(DataHubWebViewMain root)
    {
      Valrotia.Helper.Extensions.RootVisual = root;
    }

    public MainViewModel ViewModel { get; set; }

    private EditableObjectConfig m_ControlExplorerDragImageControl;

    private PageConfig m_PageBeingSaved;

    private PageConfig m_BannerPageConfigTop;
    private PageConfig m_BannerPageConfigBottom;
    private PageConfig m_BannerPageConfigLeft;
    private PageConfig m_BannerPageConfigRight;

    private InterfaceLayout m_BannerInterfaceLayoutTop;
    private InterfaceLayout m_BannerInterfaceLayoutBottom;
    private InterfaceLayout m_BannerInterfaceLayoutLeft;
    private InterfaceLayout m_BannerInterfaceLayoutRight;

    private DynamicElement m_DrawingSurfaceSelectedControl;

    private ICollection<DynamicElement> m_DrawingSurfaceSelectedControlsForInfoBar;

    private ICollection<DynamicElement> m_AllSelections;

    private ObservableCollection<PageConfig> m_AllPages;

    private IDictionary<string, ControlFileInfo> m_ControlList;

    private IOrderedEnumerable<EditableObjectConfig> m_AllControls;

    private ICollection<string> m_ControlXmlFilesToBeLoaded;

    private ICollection<string> m_ScriptFilesToBeLoaded;

    private ICollection<ScriptExpression> m_ApplicationLevelScriptExpressions;

    private IDictionary<string, string> m_UserSettings;

    private bool m_ConnectionFailedAdornmentsVisible = false;

    private bool m_LoginSucceeded;

    private bool m_ApplicationStartupEventAlreadyFired;

    private bool m_ApplicationUserChangedEventAlreadyFired;

    private bool m_ControlAssembliesHaveBeenValidated = false;

    private int m_RejectedLogins;

    private bool m_InitializationIsComplete;

    private bool m_LoadPageRequested = false;

    private bool m_LoadPageCalledAtLeastOnce = false;

    private bool m_InitialPageCheckAlreadyPerformed;

    private bool m_DefaultLanguageSupportFilesLoaded;

    private bool m_BrandingDataAndLoginPageLoaded;

    private object m_BrandedLoginPage;

    private String m_ApplicationTitle;

    private bool m_UseTest_ConnectionFailureAlreadyReflected = false;

    private bool m_IgnoreReadApplicationObjectLists = false;

    private bool m_AreApplicationObjectsLoading = false;

    private bool m_IsFirstApplicationObjectLoad = true;

    private int m_ProcessStartupParametersLock = 0;

    private Dictionary<string, string> InitParams = new Dictionary<string, string>();
    List<String> m_StartupParameterWarningsNoDialog = new List<string>();
    List<String> m_StartupParameterWarnings = new List<string>();
    List<String> m_StartupParameterErrors = new List<string>();

    private EditorEnvironmentSettings m_RecentInitializationModeEnvironmentSettings;
    private EditorEnvironmentSettings m_RecentLoginModeEnvironmentSettings;
    private EditorEnvironmentSettings m_RecentRunModeEnvironmentSettings;
    private EditorEnvironmentSettings m_RecentKioskModeEnvironmentSettings;
    private EditorEnvironmentSettings m_RecentDesignModeEnvironmentSettings;

    private bool m_NotifyResultOfSelectElements = false;
    private bool m_NotifyResultOfAddAndRemoveTags = false;

    private bool m_DefaultPageRequestedForFirstTime;

    private DispatcherTimer m_ClearApplicationStatusTimer;
    private DispatcherTimer m_ClearConnectionStatusTimer;
    private DispatcherTimer m_PropertyExplorerUpdateForSelectionTimer;

    private bool m_ExecutingSetSelected = false;

    private bool m_ReshowTraceHistoryWhenTraceFilterConfigurationCloses = false;

    private string[] m_CommandLineArgumentsToProcessOnlyOnce = new string[] {"organization", "username", "password", "fulllogin", "organizationlogin", "host", "webport", "usehttps", "tcpport", "usessl", "dataprotocol"};

    #region ServerDependentInitialization
    private DispatcherTimer m_ServerDependentInitializationTimer;
    private int m_ServerDependentInitializationInterlock;
    private DispatcherTimer m_ServerAvailabilityTestTimer;
    private AsyncReadRequest m_ServerAvailabilityReadRequest;
    private DateTime m_ServerAvailabilityTestStartTime;
    private int m_ServerAvailabilityTestInterlock;
    private bool m_ServerAvailabilityTestDialogIsDisplayed;
    private int m_ServerAvailabilityTestFailedCount;
    private bool m_SwitchToLoginModeAlreadyCalled;
    private ServerDependentInitializationState m_ServerDependentInitializationState;
    private string m_OriginalSerializedHostConnectionSettings;
    #endregion

    #region DrawingSurface
    private bool m_DrawingBackgroundScrollEventsHooked;
    private UndoableWebViewCommand _moveCommand;
    private UndoableWebViewCommand _resizeCommand;
    private int call_count;
    private int update_count;
    private int undo_count;
    private SolidColorBrush m_DefaultToolTipBackgroundBrush;
    #endregion

    #region StatusIndicators
    private IDictionary<string, bool> m_CommandUpdateFrameworkElementRequired = new Dictionary<string, bool>();
    #endregion
    #region DebuggingAndTestCode
    private TimeSpan m_ServerAvailabilityTestMaximumTimeSpan = TimeSpan.FromSeconds(20);  // For Test Purposes
    private SolidColorBrush m_DataPointBadQualityBrush = new SolidColorBrush(ColorHelper.GetColorDetail("LightPink").Color);

    private DispatcherTimer m_PageSwitchTestTimer;
    private int m_PageSwitchTestIndex;
    private List<string> m_PageSwitchTestPageNames;
    private bool m_PageSwitchTestShowNewPageAfterEachCycle;

    private bool m_SavedShowConnectionStatusText;
    private int m_ResetSessionTestTimerTicks;
    private int m_ResetSessionTestRequestsToResetSessionCommand;
    private int m_ResetSessionTestSessionIdCount;
    private DispatcherTimer m_ResetSessionTestTimer;

    private bool m_ReopenCurrentPageTestIsRunning;
    private int m_ReopenCurrentPageTestTimerTicks;
    private int m_ReopenCurrentPageTestRequestsToReopenCurrentPageCommand;
    private int m_ReopenCurrentPageTestPagesLoaded;
    private DispatcherTimer m_ReopenCurrentPageTestTimer;

    private DispatcherTimer m_TestLogAutoPurgeTimer;
    #endregion  
    #region Keyboard Handling Code
    private bool m_ResetSessionTestIsRunning = false;


    private Key m_MostRecentKeyDown = Key.None;
    private bool m_MostRecentModifierKeyPressedWhileDragging = false;

    private bool m_IgnoreDynamicElementCaptureKeysUntilAllKeysReleased = false;

    private Guid m_ResetSessionTestPreviousSessionId = Guid.Empty;
    #endregion  
    #region Option Management Code
    [OptionAttribute("DesignModePickersAndBuilders")]
    bool m_ParameterPickerIncludeHiddenParameters = false;

    [OptionAttribute("DesignModePickersAndBuilders")]
    bool m_ParameterPickerAddContextMenuItemToolTips = true;
    #endregion  
    #region Zoom Rate Controls
    private double m_MostRecentNonBestFitZoom = 1;

    private bool m_CurrentlyUpdatingZoomPercentToolbarButton;
    private bool m_CurrentZoomIsBestFit;

    private Panel m_ZoomFocalPointAnimationElement;
    private Shape m_ZoomFocalPointAnimationShape;
    private Storyboard m_ZoomFocalPointAnimationStoryboard;
    #endregion

    #region MESSAGE LOG INFORMATION

    private ObservableCollection<IMessageItem> m_MessageLog = new ObservableCollection<IMessageItem>();

    [OptionAttribute("MessageExplorer", isFrameworkOption: false)]
    int m_MessageLogLimit = 500;

    private DispatcherTimer m_TruncateMessageLogTimer;
    private int m_TruncateMessageLogLock;

    #endregion



    #region Fields

    private GridLength m_PreviousWorkAreaScriptDebugWindowRowDefinition = GridLength.Auto;

    #endregion  

    private bool ShowConnectTabInDesignMode;
    private bool ShowPagesTabInDesignMode = true;
    private bool ShowPropertiesTabInDesignMode = true;

    private WindowState m_LastWindowState;

    private String m_ToggleFullscreenGesture;

    private bool m_ToggleFullscreenInfoMessageAlreadyDisplayed;

    private System.Threading.Timer m_UpdateDelayTimer;

    private bool m_NeedSizeUpdate;

    private bool m_PlaceControlInCenterOfViewableCanvas = true;

    bool m_ControlToolbarsAlreadyBuiltFirstTime;

    private ContextMenu cmDrawingSurface;
    private ContextMenu cmParameterPicker;

    private MenuItem cmDrawingSurfaceAddSelectionToContainerMenuContainer;
    private MenuItem cmDrawingSurfaceSelectByControlIdMenuContainer;
    private MenuItem cmDrawingSurfaceSelectByTagMenuContainer;
    private MenuItem cmDrawingSurfaceRemoveTagsMenuContainer;

    private FrameworkElement m_CurrentContextElement;
    private System.Windows.Controls.Primitives.MenuBase m_CurrentContextMenu;

    #region Dialog Popup Queuing

    private bool m_PopupDialogIsBusy = false;
    private Queue<PopupDialogProperties> m_ShowPopupDialogPendingQueue = new Queue<PopupDialogProperties>();
    private DispatcherTimer m_ShowPopupDialogPendingQueueTimer;
    private bool m_WaitDialogIsNeeded;
    #endregion  

    #region AutoUpdate and ShutdownValidation

    internal bool RestartOnExit;
    public bool DisableExitConfirmationBecauseOfException = false;

    #endregion

    //***********************************************************************************************
    // BEGIN OF OPTION MANAGEMENT CODE
    //***********************************************************************************************
    private IDictionary<MemberInfo, OptionAttribute> m_Options;


    #region DynamicOptionsSupport

    IDictionary<String, OptionCategory> m_DynamicOptionCategories = new Dictionary<String, OptionCategory>();

    IDictionary<String, OptionAttribute> m_DynamicOptions = new Dictionary<String, OptionAttribute>();

    #endregion

    //***********************************************************************************************
    // END OF OPTION MANAGEMENT CODE
    //***********************************************************************************************

    Size m_PreviousPageSize;
    Size m_PreviousViewportSize;
    Point m_PreviousViewableOffset;

    /// <summary>The geographic location of the user as a pair of latitude and longitude coordinates. </summary>
    WebView.Stubs.Maps.MapControl.Location m_UserLocation;

    bool m_UseSoftwareOnlyRendering = false;

    [OptionAttribute("Localization", isFrameworkOption: false)]
    public bool UseSoftwareOnlyRendering
    {
      get { return this.m_UseSoftwareOnlyRendering; }
      set
      {
        try
        {
          RenderOptions.ProcessRenderMode = value ? System.Windows.Interop.RenderMode.SoftwareOnly : System.Windows.Interop.RenderMode.Default;
          m_UseSoftwareOnlyRendering = value;
        }
        catch (Exception ex)
        {
          TraceWarning( String.Format("Unable to change RenderMode to {0}: {1}", (value ? System.Windows.Interop.RenderMode.SoftwareOnly : System.Windows.Interop.RenderMode.Default).ToString(), ex.Message));
        }
      }
    }
  }
}
