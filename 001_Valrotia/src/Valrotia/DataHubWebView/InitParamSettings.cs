using System.Collections.Generic;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
  /// <summary>
  /// Provides SHARED application settings for all platforms.
  /// </summary>
  public static class InitParamSettings
  {
    /// <summary>
    /// The static constructor runs before any member of this class is first used, so
    /// ShowExitConfirmation starts as Always until an init parameter sets it; every other setting
    /// keeps its type default (false or null) until assigned.
    /// </summary>
    static InitParamSettings()
    {
      // Without this the enum would fall back to its zero value, and the exit prompt default would
      // depend on the order of LogoutConfirmationPrompt members.
      ShowExitConfirmation = LogoutConfirmationPrompt.Always;
    }

    /// <summary>
    /// The name of the <see cref="Page"/> resource to display when DataHubWebView is initializing.
    /// </summary>
    public static string DefaultPageName { get; set; }

    /// <summary>
    /// The string value of the Json object returned from the server for the user's page of
    /// interest..containing to items: 
    /// 1.) ResponseUri - The URL never be used...else where , since the root (base) URL
    /// can be directly retrieved from the DHSmartUrl object
    /// 2.) PageResourceData - The page's VisualElement XML data..we convert this into
    /// new Content item (by way of PageContentDocumentManager)
    /// </summary>
    public static string PageData { get; set; }

    /// <summary>
    /// If true, the <see cref="Page"/> that implements controls with <see cref="ProtectedAccess"/> set to <see cref="ProtectedAccess.Administrator"/> should prompt for a password when it becomes active.
    /// </summary>
    public static bool ShowFullLogin { get; set; }

    /// <summary>
    /// If true, we will show the Full login version instead of the Basic login.
    /// </summary>
    public static bool ShowOrganizationLogin { get; set; }

    /// <summary>
    /// If true, DataHubWebView will start in 'Run Mode' instead of 'Design Mode'
    /// </summary>
    public static bool StartInRunMode { get; set; }

    /// <summary>
    /// DHWV Project silent mode , run mode no visual changes to GUI effect.
    /// The purpose of DisableDesignMode is to keep the content in Run Mode.
    /// Unlike the StartInRunMode, they just start out in Run-Mode, but they can
    /// return to design mode.
    /// </summary>
    public static bool DisableDesignMode { get; set; }

    /// <summary>
    /// If true use the kiosk view, else the web view (parameterized via deep link).
    /// </summary>
    public static bool UseKioskView { get; set; }

    /// <summary>
    /// If true, run mode fills the screen (parameterized via deep link).
    /// </summary>
    public static bool UseFullScreenMode { get; set; }

    /// <summary>
    /// If true, DataHubWebView will hide the UI elements outlined red in
    /// Rtp/DataHubWebView_UIElements:Initial Display.jpg"].
    /// </summary>
    public static bool HideInitializationElements { get; set; }

    /// <summary>
    /// If specified, this value will override the Branding/Folder configuration
    /// property obtained from DHWinService.
    /// </summary>
    public static string BrandingFolder { get; set; }

    /// <summary>
    /// Determines whether password dialogs (and return key modal dialogs?)
    /// should require interactive feedback when run in "Run Mode".
    /// Defaults to false, re-use parameter set above.
    /// </summary>
    public static bool RunSilentlyInRunMode { get; set; }

    /// <summary>
    /// 4.0.12 and opimzations
    /// Determines whether to display loading page message and animation in run mode.
    /// </summary>
    public static bool HideLoadingPageMessageInRunMode { get; set; }
    /// <summary>
    /// 4.0.36
    /// Prevents all modal dialogs from being displayed to the user during run mode. This parameter is more restrictive than RunSilentlyInRunMode. 
    /// Be sure to set the passwords to the various groups (Administrators, Developers, DataHubWebViewers) if you are hiding all modal dialogs because the user will not be able to set login credentials.
    /// </summary>
    public static bool ForceNonInteractiveDialogsInRunMode { get; set; }

    /// <summary>
    /// 4.0.15 and opimzations
    /// Freezes screen transitions to prevent page opening in a small container for a brief moment.
    /// </summary>
    public static bool FreezeScreenWhileLoadingPageInRunMode { get; set; }

    /// <summary>
    /// 4.0.62
    /// Uses panel between content items to help with blocking access to designer buttons
    /// </summary>
    public static bool UseTransparentOverlayWhileLoadingPageInRunMode { get; set; }

    /// <summary>
    /// 4.0.51
    /// Shows exit confirmation when window is closed
    /// </summary>
    public static LogoutConfirmationPrompt ShowExitConfirmation { get; set; }

    /// <summary>
    /// 4.0.13a2
    /// Determines if the host will allow request to execute JavaScript on the browser/window
    /// </summary>
    public static bool EnableBrowserScripts { get; set; }

    /// <summary>
    /// 4.0.13a2
    /// Allows turning off the information icon in the bottom corner
    /// </summary>
    public static bool DisablePageInformationButton { get; set; }

    /// <summary>
    /// Determines whether or not to allow users to make changes to data points.
    /// </summary>
    public static bool MakeDataPointsReadOnly { get; set; }

    /// <summary>
    /// Determines whether or not to show hidden controls in control explorer.
    /// </summary>
    public static bool ShowHiddenControlsInControlExplorer { get; set; }


    /// <summary>
    /// 4.0.32.0
    /// Determines whether the banner state becomes left banner and right banner
    /// </summary>
    public static bool EnableBannerFeatures { get; set; }

    /// <summary>
    /// 4.0.32.0
    /// Banner feature will override the default top banner page with the one setup in this init parameters
    /// </summary>
    public static string DefaultTopBannerPageName { get; set; }

    /// <summary>
    /// 4.0.32.0
    /// Banner feature will override the default bottom banner page with the one setup in this init parameters
    /// </summary>
    public static string DefaultBottomBannerPageName { get; set; }

    /// <summary>
    /// 4.0.63.0
    /// Banner feature will override the default left banner page with the one setup in this init parameters
    /// </summary>
    public static string DefaultLeftBannerPageName { get; set; }

    /// <summary>
    /// 4.0.63.0
    /// Banner feature will override the default right banner page with the one setup in this init parameters
    /// </summary>
    public static string DefaultRightBannerPageName { get; set; }

    /// <summary>
    /// 4.0.32.0
    /// Bing Map control will retreive map imagery from "http://dev.virtualearth.net/" path using specified "MappingCredential" in this init parameter
    /// </summary>
    public static string MappingCredential { get; set; }

    /// <summary>
    /// 4.0.32.0
    /// This parameter is used by the Login View in Run Mode for the "Domain" combo-box when using a non Kiosk View.
    /// </summary>
    public static IEnumerable<string> DefaultDomains { get; set; }

  }
}
