/*
 * Holds the static defaults and nested helper types that the DataHubWebViewMain partial class
 * uses. Three option-tagged statics supply the starting grouping for the page, control and
 * property explorers, and a public static sets the refresh interval. The nested types are a holder
 * class that pairs a page configuration with a banner position, a delegate for rendering status
 * messages, and enums. Those enums name command execution modes, diagnostic test commands,
 * initialization stages, dynamic menu content, property grid states and the steps of
 * server-dependent startup.
 */
using System.Windows.Markup;
using System.Windows.Media.Media3D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using WebViewEmbedding;
using DataHubWebView.Core;
using DataHubWebView;
using System.Windows.Threading;
using IServiceProvider = System.IServiceProvider;

namespace Valrotia.DataHubWebView
{
  public partial class DataHubWebViewMain
  {
    /// <summary>
    /// The Option attribute names the explorer each default belongs to; every grouping starts as
    /// None.
    /// </summary>
    [Option("PageExplorer")]
    static private GroupPagesBy m_GroupPagesByDefault = GroupPagesBy.None;
    [Option("ControlExplorer")]
    static private GroupControlsBy m_GroupControlsByDefault = GroupControlsBy.None;
    [Option("PropertyExplorer")]
    static private GroupPropertiesBy m_GroupPropertiesByDefault = GroupPropertiesBy.None;
    
    /// <summary>
    /// Interval in milliseconds; it is public and mutable, so any code can change it at run time.
    /// </summary>
    public static int RefreshTimerMilliseconds = 200;

    #region Show/Hide Parameters

    /// <summary>
    /// Returns true when the element's parent is not the parent of the first selected control.
    /// </summary>
    private bool dp(DynamicElement de) { return !ReferenceEquals(de.ParentDynamicElement, m_DrawingSurfaceSelectedControlsForInfoBar.First().ParentDynamicElement); }

    #endregion Show/Hide Parameters

    //// This is an inner class that references a PageConfig and the banner position for the banner
    //// position menu items.
    private class PageConfigAndBannerPosition
    {
        /// <summary>
        /// The constructor stores both values as given, with no checks, so either field can hold
        /// null or a default value.
        /// </summary>
        public PageConfig PageConfig;
        public BannerPosition BannerPosition;

        public PageConfigAndBannerPosition(PageConfig pc, BannerPosition bannerPosition)
        {
            this.PageConfig = pc;
            this.BannerPosition = bannerPosition;
        }
    }

    /// <summary>
    /// Explicit values fix each member's number, so integer casts keep their meaning even if
    /// members are reordered.
    /// </summary>
    private enum CommandExecutionType
    {
        Execute = 0,
        ExecuteAsync = 1,
        CheckPermissionAndApplicationState = 2,
        CheckPermissionOnly = 3,
    }

    /// <summary>
    /// The diagnostics commands the test-command dialog takes by number (TestCommand_PopupDialogCompleted).
    /// </summary>
    private enum TestCommandType
    {
        /// <summary>
        /// There are no explicit values, so the numbers follow declaration order: 0 is the first
        /// member and 25 is the last. Inserting or removing a member shifts the number of every
        /// member after it.
        /// </summary>
        TestClearCollectionsForMemoryLeakTest,
        SerializeTestObjects,
        RuntimeException,
        PerformanceOfUpdateAllFrameworkElementsForCommandState,
        TestEnumerateFontFamily,
        UpdatePropertyExplorerForSelection,
        ForceGarbageCollection,
        TestLogAutoPurge,
        ShowTroubleshootingStatusIndicator,
        HideTroubleshootingStatusIndicator,
        XXX_ClickMeToUpgradeControlsThatDontExistInV45,
        LoadTestBegin,
        LoadTestStop,
        TestDynamicResource,
        PerformanceOfRebindAllControls,
        TestDuplicateSymbolIDs,
        TestCspDomainInHttpHeader,
        ChangeUICulture,
        SetSessionProperties,
        CheckHttpSessionIntegrity,
        TestResetSessionCommand,
        TestReopenCurrentPageCommand,
        ShowCurrentPagePageDataProperty,
        IdentifyAllParametersWithNullTargetPathMemberType,
        TestMainThreadUnhandledException,
        TestBackgroundThreadUnhandledException,
    }

    /// <summary>
    /// The stage of the designer's start for which ReconfigureAll sets the designer up.
    /// </summary>
    private enum InitializationStage
    {
        /// <summary>
        /// This is the only stage declared.
        /// </summary>
        OverallInitializationIsStarting,
    }

    private enum DynamicMenuContentTypes
    {
        /// <summary>
        /// Explicit values 0 to 3 keep each content type's integer stable across reordering.
        /// </summary>
        SelectByControlId = 0,
        SelectByTag = 1,
        RemoveTags = 2,
        ControlContainerPageElements = 3,
    }

    private enum PropertiesDataGridStatusType
    {
        /// <summary>
        /// Values are explicit, so the integer form of each status stays fixed.
        /// </summary>
        Hide = 0,
        Retrieving = 1,
        NoParameterErrors = 2,
    }

    private delegate void RenderStatusMessageDelegate(string message, StatusType type, StatusSeverity severity, bool ensureUserNotified);

    /// <summary>
    /// Each loaded resource has a StartLoad, Loading and Loaded triple, numbered in sequence from 5
    /// through 16 after the ServerAvailability states at 2 to 4. These states sit between
    /// NotStarted at 0 and Complete at 17, with Aborted set apart at 18.
    /// </summary>
    private enum ServerDependentInitializationState
    {
        NotStarted = 0,
        Restarting = 1,
        ServerAvailability_StartTest = 2,
        ServerAvailability_Testing = 3,
        ServerAvailability_Tested = 4,
        StartupParameters_StartLoad = 5,
        StartupParameters_Loading = 6,
        StartupParameters_Loaded = 7,
        DataHubPublicKey_StartLoad = 8,
        DataHubPublicKey_Loading = 9,
        DataHubPublicKey_Loaded = 10,
        Miscellaneous_StartLoad = 11,
        Miscellaneous_Loading = 12,
        Miscellaneous_Loaded = 13,
        Branding_StartLoad = 14,
        Branding_Loading = 15,
        Branding_Loaded = 16,
        Complete = 17,
        Aborted = 18,
    }
  }
}
