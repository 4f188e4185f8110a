/*
 * Defines shared string, number and flag constants for the web viewer: message event names and
 * verbs, settings keys, property names for config records and page settings, option categories,
 * popup dialog request ids and sizes, control ids and port numbers, each grouped into nested
 * static classes by area. Every value is a public const, so the compiler copies it into each
 * assembly that uses it, and a changed value reaches a caller only once that caller is rebuilt.
 * Several classes share a name such as Properties across namespaces, so callers tell them apart by
 * namespace. The attribute at the top calls ModuleSupport.ModuleInitializer.Initialize from its
 * constructor.
 */
namespace System.Runtime.CompilerServices
{
   using System;
   using System.Runtime.CompilerServices;

   /// <summary>
   /// Attribute whose constructor calls into ModuleSupport.ModuleInitializer. The runtime builds
   /// attribute instances only when they are read, for example through reflection, so that call
   /// runs at that point and again for each instance created.
   /// </summary>
   public sealed class SuppressIldasmAttribute : Attribute
   {
      [MethodImpl(MethodImplOptions.NoInlining)]
      public SuppressIldasmAttribute()
      {
        // Calling a static member of ModuleInitializer first runs its static constructor if that
        // has not yet happened, so the first attribute instance also triggers the class's one-time
        // static setup before Initialize runs.
        ModuleSupport.ModuleInitializer.Initialize();
      }

      /// <summary>
      /// Returns a constant through a call marked NoInlining, so the JIT cannot fold the value into
      /// the caller; a condition built on it is evaluated when the program runs rather than fixed
      /// in the caller's code.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool ReturnsTrue()
      {
         return true;
      }
      /// <summary>
      /// Same non-inlined pattern as ReturnsTrue, giving false.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static bool ReturnsFalse()
      {
         return false;
      }
   }
}

namespace ModuleSupport
{
   using System;
   using System.Runtime.CompilerServices;

   /// <summary>
   /// Setup holder reached only through the static Initialize in the calls shown; its static
   /// constructor runs at most once per application domain, before Initialize first executes.
   /// </summary>
   internal class ModuleInitializer
   {
      private static bool initialized;

      /// <summary>
      /// Reached from every SuppressIldasmAttribute constructor call, so any work added here runs
      /// once per attribute instance and must tolerate being called repeatedly.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      internal static void Initialize()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      public ModuleInitializer()
      {
      }

      [MethodImpl(MethodImplOptions.NoInlining)]
      static ModuleInitializer()
      {
      }
   }
}

namespace Valrotia.DataHub.WebContent.Literals.ClientMessages
{
   /// <summary>
   /// Event names for client messages, grouped by area. Each value equals its member name, and
   /// ordinary string equality is case-sensitive, so the exact text is what both sides of a message
   /// must agree on.
   /// </summary>
   public static class Events
   {
      /// <summary>
      /// Content change notifications. Pairs such as PageChanged and PageBackupChanged, or
      /// ControlXamlChanged and ControlXamlBackupChanged, are distinct strings, so a string
      /// comparison against one never matches the other, and live items and their backups are
      /// reported separately.
      /// </summary>
      public static class Content
      {
         #region Category All/Any

         public const string WebServerRootPathChanged = "WebServerRootPathChanged";
         public const string WebContentRecached = "WebContentRecached";

         public const string PageChanged = "PageChanged";
         public const string PageBackupChanged = "PageBackupChanged";

         public const string ControlChanged = "ControlChanged";
         public const string ControlBackupChanged = "ControlBackupChanged";

         public const string ControlXamlChanged = "ControlXamlChanged";
         public const string ControlXamlBackupChanged = "ControlXamlBackupChanged";

         public const string ImageChanged = "ImageChanged";
         public const string MediaChanged = "MediaChanged";
         public const string SymbolChanged = "SymbolChanged";
         public const string SymbolMapChanged = "SymbolMapChanged";
         public const string ControlAssemblyChanged = "ControlAssemblyChanged";
         public const string ScriptChanged = "ScriptChanged";

         #endregion
      }

      /// <summary>
      /// Session-level events, kept apart from content events: a permission change for the
      /// principal and the closing of the session.
      /// </summary>
      public static class Session
      {
         #region Category All/Any

         public const string PrincipalPermissionsChanged = "PrincipalPermissionsChanged";
         public const string SessionClosed = "SessionClosed";

         #endregion
      }
   }

   /// <summary>
   /// Verbs that label a message's kind. Unlike the others, Domains is lowercase, so code comparing
   /// verbs case-sensitively should use the constant rather than retype the text.
   /// </summary>
   public static class MessageVerbs
   {
      #region Category All/Any

      public const string EventNotification = "EventNotification";
      public const string ShowMessage = "ShowMessage";

      public const string Domains = "domains";

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ApplicationSettings
{
   /// <summary>
   /// Keys under which login details are stored. The text contains spaces and differs from the
   /// member names, so the string, not the identifier, is the key; renaming a member is harmless,
   /// but changing the text changes which entry a lookup finds.
   /// </summary>
   public static class Login
   {
      public const string LastLoginOrganization = "Last Login Organization";
      public const string LastLoginUsername = "Last Login Username";
      public const string LastLoginTimestamp = "Last Login Timestamp";
      public const string LastExitTimestamp = "Last Exit Timestamp";
   }
   /// <summary>
   /// Window geometry for the out-of-browser window is kept as four separate keys, one each for
   /// top, left, width and height, rather than as one combined value.
   /// </summary>
   public static class OOBWindow
   {
      public const string WindowTop = "Window Top";
      public const string WindowLeft = "Window Left";
      public const string WindowWidth = "Window Width";
      public const string WindowHeight = "Window Height";
   }
}

namespace Valrotia.DataHubWebView.Literals.ConfigClasses.EditableObjectConfig
{
   /// <summary>
   /// Property names of the editable-object configuration record. ErrorIndicator, ActionButton,
   /// ActionCheckBox, Owner, Description, Folder, IsIncludedInGroupAction and Information also
   /// appear with the same text in PageConfig.Properties. Classes named Properties exist in four
   /// namespaces here, so importing two of them makes an unqualified Properties ambiguous; qualify
   /// it or use an alias.
   /// </summary>
   public static class Properties
   {
      #region Category All/Any

      public const string ErrorIndicator = "ErrorIndicator";
      public const string ActionButton = "ActionButton";
      public const string ActionCheckBox = "ActionCheckBox";

      public const string ControlName = "ControlName";
      public const string ControlNameKey = "ControlNameKey";
      public const string Owner = "Owner";
      public const string DefaultUICulture = "DefaultUICulture";  // string

      public const string DescriptionKey = "DescriptionKey";

      public const string Description = "Description";
      public const string ShortDescription = "ShortDescription";
      public const string Category = "Category";

      public const string Folder = "Folder";
      public const string ConfigFileName = "ConfigFileName"; // "Config"
      public const string ControlFileName = "ControlFileName"; // "Xaml or DLL"

      public const string IsIncludedInGroupAction = "IsIncludedInGroupAction";

      public const string HelpFileName = "HelpFileName";

      public const string Information = "Information";

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ConfigClasses.PageConfig
{
   /// <summary>
   /// Property names of a page's configuration record, separate from PageProperty.Properties, which
   /// names the editable page settings; names such as PageName, Owner, FileName, IsZipped and
   /// IsReadOnly occur in both.
   /// </summary>
   public static class Properties
   {
      #region Category All/Any

      public const string ErrorIndicator = "ErrorIndicator";
      public const string ActionButton = "ActionButton";
      public const string ActionCheckBox = "ActionCheckBox";

      public const string PageName = "PageName";                    // string //      65535 max
      public const string Owner = "Owner";                          // string //      65535 max
      public const string Description = "Description";              // string // 256 at 65535 max
      public const string Folder = "Folder";                        // string // 256 at 65535 max
      public const string FileName = "FileName";                    // string - Ro! // 256 at 65535 max
      public const string IsDirty = "IsDirty";                      // bool
      public const string IsIncludedInGroupAction = "IsIncludedInGroupAction";

      public const string Information = "Information";

      public const string LastEditedBy = "LastEditedBy";
      public const string LastEditedDateTime = "LastedEditedDateTime";

      public const string IsZipped = "IsZipped";                    // bool
      public const string HasBackup = "HasBackup";                  // bool
      public const string IsBackup = "IsBackup";                    // bool
      public const string BackupDateTime = "BackupDateTime";

      public const string IsReadOnly = "IsReadOnly";                // bool

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ConfigClasses.PageProperty
{
   /// <summary>
   /// Category names for page properties. Six are defined; the regions in Properties below are
   /// headed Identity, View, File and Advanced.
   /// </summary>
   public static class Categories
   {
      #region Category All/Any

      public const string Identity = "Identity";
      public const string Canvas = "Canvas";
      public const string View = "View";
      public const string File = "File";
      public const string Advanced = "Advanced";
      public const string Script = "Script";

      #endregion
   }

   /// <summary>
   /// Page setting names grouped by the category region they fall under. The names are plain
   /// strings, so a misspelled literal still compiles; using these constants keeps callers and
   /// whatever reads the settings on the same text.
   /// </summary>
   public static class Properties
   {
      #region Category Identity

      public const string PageName = "PageName";                    // string //      65535 Max
      public const string FileName = "FileName";                    // string       // 256 at 65535 max
      public const string Owner = "Owner";                          // string //      65535 Max
      public const string Description = "Description";              // string
      public const string Width = "Width";                          // int
      public const string Height = "Height";                        // int
      public const string GridSize = "GridSize";                    // int
      public const string Background = "Background";                // Brush
      public const string GridLineColor = "GridLineColor";          // Brush
      public const string BackgroundImageSource = "BackgroundImageSource";
      public const string BackgroundImageStretch = "BackgroundImageStretch";
      public const string RunModeBackground = "RunModeBackground";  // Brush
      public const string BadDataAdornmentDefault = "BadDataAdornmentDefault"; // Brush

      public const string LastEditedBy = "LastEditedBy";
      public const string LastEditedDateTime = "LastEditedDateTime";

      public const string IsZipped = "IsZipped";
      public const string HasBackup = "HasBackup";
      public const string IsBackup = "IsBackup";
      public const string BackupDateTime = "BackupDateTime";

      public const string IsReadOnly = "IsReadOnly";
      #endregion

      #region Category View

      public const string ZoomFactor = "ZoomFactor";                                     // double

      // Viewable Extents
      public const string ViewablePageWidth = "ViewablePageWidth";                       // int
      public const string ViewablePageHeight = "ViewablePageHeight";                     // int

      // Logical Offsets and Centers
      public const string ViewableHorizontalOffset = "ViewableHorizontalOffset";         // double
      public const string ViewableVerticalOffset = "ViewableVerticalOffset";             // double

      /// <summary>
      /// Centers are separate keys from the offsets above, each a double, so a center and an offset
      /// are stored independently rather than one being derived from the other here.
      /// </summary>
      public const string ViewableHorizontalCenter = "ViewableHorizontalCenter";         // double
      public const string ViewableVerticalCenter = "ViewableVerticalCenter";             // double

      public const string ViewableHorizontalScrollbarVisibility = "ViewableHorizontalScrollbarVisibility"; // Enum
      public const string ViewableVerticalScrollbarVisibility = "ViewableVerticalScrollbarVisibility"; // Enum

      public const string AutoResolveUris = "AutoResolveUris";       // bool
      #endregion

      #region Category File

      public const string TargetPlatforms = "TargetPlatforms";                           // int

      #endregion

      #region Category Advanced

      public const string PageLoadStartedScript = "PageLoadStartedScript";               // string - RW
      public const string PageLoadCompleteScript = "PageLoadCompleteScript";             // string - RW

      /// <summary>
      /// Three shortcut-key settings: a filter pattern, the pattern handled on the page, and the
      /// script for a pressed key. By name they pair with ShortcutKeyPatternHandledHere and
      /// ShortcutKeyPressed in DHControlContainer.CommonScriptEventNames.
      /// </summary>
      public const string ShortcutKeyFilterPattern = "ShortcutKeyFilterPattern";         // string - RW
      public const string ShortcutKeyPatternToHandleHere = "ShortcutKeyPatternToHandleHere"; // string - RW
      public const string ShortcutKeyPressedScript = "ShortcutKeyPressedScript";         // string - RW

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ConfigClasses.Parameter
{
   /// <summary>
   /// Parameter property names in two regions: the first names rows in a property grid, as its
   /// region title says, and the second names the parameter's own fields.
   /// </summary>
   public static class Properties
   {
      #region Category Identification Property Grid Row-Locations

      public const string ErrorIndicator = "ErrorIndicator";
      public const string ActionCheckBox = "ActionCheckBox";
      public const string BindingTypeIcon = "BindingTypeIcon";
      public const string Category = "Category";

      #endregion

      #region Category All/Any

      public const string ParameterName = "ParameterName";		// string  //
      public const string Label = "Label";						// string  //
      public const string Value = "Value";						// string  //
      public const string BindingType = "BindingType";			// enum    //

      /// <summary>
      /// Binding names: three expression kinds, point, simple and script, each have their own key,
      /// next to a separate CurrentBindingExpression key and the BindingType enum value above.
      /// </summary>
      public const string BindingExpressions = "BindingExpressions";
      public const string BindingInfo = "BindingInfo";
      public const string CurrentBindingExpression = "CurrentBindingExpression";
      
      public const string PointBindingExpression = "PointBindingExpression";
      public const string SimpleBindingExpression = "SimpleBindingExpression";
      public const string ScriptBindingExpression = "ScriptBindingExpression";

      public const string DataPointAttribute = "DataPointAttribute";

      public const string Default = "Default";					// - string  //
      public const string TargetPath = "TargetPath";			// - string  //
      public const string EditorType = "EditorType";			// - int     //
      public const string EditorTypeClass = "EditorTypeClass";// - object  - Read-only!

      public const string IsIncludedInGroupAction = "IsIncludedInGroupAction";

      public const string Information = "Information";

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.Configuration
{
   /// <summary>
   /// Because these are const, code that branches on IsSkkyHubWebView has that branch fixed when it
   /// is compiled; changing the flag affects only assemblies rebuilt against the new value.
   /// </summary>
   public static class AssemblyInfo
   {
      #region Category All/Any

      public const string Prefix = "DataHubWebView";

      public const bool IsSkkyHubWebView = true;

      #endregion
   }

   /// <summary>TCP and HTTP default port numbers</summary>
   public static class DefaultPorts
   {
      #region Category All/Any

      /// <summary>
      /// Http and Https repeat the values in WellKnownPorts. Tcp equals TcpMin and TcpSsl is the
      /// next port, so both default TCP ports lie inside the TcpMin to TcpMax range.
      /// </summary>
      public const int Http = 80;
      public const int Https = 443;
      public const int Tcp = 4502;
      public const int TcpSsl = 4503;
      /// <summary>
      /// The range includes both ends, so 4534 - 4502 + 1 gives 33 usable port numbers.
      /// </summary>
      public const int TcpMin = 4502;  // Successive set, or lowest port number in set
      public const int TcpMax = 4534;  // Successive set, or highest port number in set

      #endregion
   }

   /// <summary>
   /// Link constants. The environment constants at the end are aliases, so a caller using
   /// OnlineHelpPage or AboutLegalPage gets whichever product-specific entry they point to, and
   /// switching products means changing just those two lines.
   /// </summary>
   public static class ExternalLinks
   {
      #region Category All/Any

      /// <summary>
      /// A const may refer to one declared further down. This resolves to the same text as
      /// AboutTalmeNixPage.
      /// </summary>
      public const string ValrotiaHomePage = ExternalLinks.AboutTalmeNixPage;
      public const string AboutTalmeNixPage = "http://www.vendor.example/";
      public const string ControlHelpPage = "http://forum.vendor.example/phpbb/index.php";

      public const string AboutSilverlightPage = "http://www.microsoft.com/silverlight/what-is-silverlight/";
      public const string SilverlightHomePage = "http://www.silverlight.net/";

      public const string DataHubWebViewOnlineHelpPage = "http://www.vendor.example/Docs/bookwv.html";
      public const string SkkyHubWebViewOnlineHelpPage = "http://www.cloudvendor.example/docs/help/#scs-wv-workingwith.html";

      public const string AboutDataHubWebViewLegalPage = "http://www.cloudvendor.example/legal/";
      public const string AboutSkkyHubWebViewLegalPage = "http://www.vendor.example/legal/";

      // Environment Constants
      public const string OnlineHelpPage = ExternalLinks.SkkyHubWebViewOnlineHelpPage;
      public const string AboutLegalPage = ExternalLinks.AboutSkkyHubWebViewLegalPage;

      #endregion
   }

   /// <summary>Standard HTTP method names</summary>
   public static class HttpMethods
   {
      #region Category All/Any

      /// <summary>
      /// Upper-case text; HTTP method names are case-sensitive, so these values must not be changed
      /// to lower case.
      /// </summary>
      public const string GET = "GET";
      public const string POST = "POST";
      public const string SOAP = "SOAP";

      #endregion
   }

   public static class SilverlightHost
   {
      #region Category All/Any

      public const string AppBridge = "SilverlightToAppBridge";

      #endregion
   }

   public static class SpecialOrganizations
   {
      #region Category All/Any

      public const string Local = "Local";

      #endregion
   }
   
   /// <summary>Wellknown protocol ports</summary>
   public static class WellKnownPorts
   {
      #region Category All/Any

      /// <summary>
      /// Http and Https repeat DefaultPorts, while HttpAlternate at 8080 and the other entries have
      /// no counterpart there.
      /// </summary>
      public const int Http = 80;     // HTTP over TCP/IP
      public const int Sftp = 115;    // Simple File Transfer Protocol - Obsolete
      public const int Nntp = 119;    // News (NetNews over TCP/IP)
      public const int Https = 443;   // HTTPS over TCP/IP over SSL
      public const int HttpsDataHubWebView = 453;   // HTTPS over TCP/IP over SSL
      public const int HttpAlternate = 8080;

      #endregion
   }
}


namespace Valrotia.DataHubWebView.Literals.Configuration.UI
{
   /// <summary>
   /// Option category keys. Several values differ from the member name by a prefix such as
   /// PageEditing, Controls or DesignMode; for example DynamicElementLinking holds
   /// "PageEditingDynamicElementLinking". Stored or compared text must therefore come from the
   /// constant's value, not from nameof on the member.
   /// </summary>
   public static class Options
   {
      public static class Categories
      {
         #region All/Any

         public const string Animation = "Animation";
         public const string Audio = "Audio";
         public const string AutoCorrect = "AutoCorrect";

         public const string DynamicElementLinking = "PageEditingDynamicElementLinking";
         public const string DynamicElementAdornments = "PageEditingDynamicElementAdornments";
         public const string DynamicElementDataBindingAdornments = "PageEditingDynamicElementDataBindingAdornments";

         public const string CommonProperties = "ControlsCommonProperties";
         public const string StatusBars = "StatusBars";
         public const string Warnings = "Warnings";

         public const string PageExplorer = "PageExplorer";
         public const string ControlExplorer = "ControlExplorer";
         public const string PropertyExplorer = "PropertyExplorer";
         public const string MessageExplorer = "MessageExplorer";

         public const string PickersAndBuilders = "DesignModePickersAndBuilders";
         public const string Symbols = "Symbols";

         public const string DataHub = "DataHub";
         public const string Localization = "Localization";

         public const string DesignMode = "DesignMode";
         public const string DesignModeExplorer = "DesignModeExplorer";
         public const string Performance = "DesignModePerformance";

         public const string RunMode = "RunMode";
         public const string Mapping = "ControlsMapping";

         public const string PageDefaults = "PageEditingPageDefaults";

         public const string Banners = "Banners";
         public const string Diagnostics = "Diagnostics";

         public const string TraceFilterConfiguration = "TraceFilterConfiguration";
         #endregion
      }

      /// <summary>
      /// Permission names, each value equal to its member name: one for troubleshooting and one for
      /// configuring trace settings.
      /// </summary>
      public static class Permissions
      {
         #region All/Any

         public const string CanTroubleshoot = "CanTroubleshoot";

         public const string CanConfigureTraceSettings = "CanConfigureTraceSettings";

         #endregion
      }
   }
}

namespace Valrotia.DataHubWebView.Literals.Configuration.UI.PopupDialog
{
   public static class Canvas
   {
      #region Category All/Any

      /// <summary>
      /// A 100 ms interval gives at most ten resize ticks per second; a fade-in duration of 0 means
      /// no fade time.
      /// </summary>
      public const int ResizeTimerIntervalInMilliseconds = 100;
      public const int FadeInDurationInMilliseconds = 0;

      #endregion
   }

   public static class Elements
   {
      #region Category All/Any

      /// <summary>
      /// RequestIdHeight is 0, so no height is set aside for a request id row; the remaining values
      /// are width and height pairs.
      /// </summary>
      public const double RequestIdHeight = 0;
      public const double ButtonWidth = 75;
      public const double ButtonHeight = 50;

      public const double BaseWidth = 200;
      public const double BaseHeight = 110;

      public const double ContentNone_Width = 500;
      public const double ContentNone_Height = 150;

      public const double ContentWaitMessage_Width = 500;
      public const double ContentWaitMessage_Height = 100;

      public const double ContentImage_Width = 500;
      public const double ContentImage_Height = 400;

      /// <summary>
      /// The list-style contents ListBox, DataGrid, MessageHistory, SaveAs and
      /// PropertyEditorContainer all use the same 645 by 400 size, wider than the 500-wide text,
      /// image and input contents.
      /// </summary>
      public const double ContentListBox_Width = 645;
      public const double ContentListBox_Height = 400;

      public const double ContentDataGrid_Width = 645;
      public const double ContentDataGrid_Height = 400;

      public const double ContentTextBlock_Width = 500;
      public const double ContentTextBlock_Height = 310;

      public const double ContentTextBox_Width = 500;
      public const double ContentTextBox_Height = 200;

      public const double ContentInputBox_Width = 500;
      public const double ContentInputBox_Height = 175;

      public const double ContentProgressBar_Width = 500;
      public const double ContentProgressBar_Height = 100;

      public const double ContentMessageHistory_Width = 645;
      public const double ContentMessageHistory_Height = 400;

      public const double ContentSaveAs_Width = 645;
      public const double ContentSaveAs_Height = 400;

      public const double ContentOptions_Width = 500;
      public const double ContentOptions_Height = 400;

      /// <summary>
      /// TraceFilter and SecuritySettings are the narrowest contents, at 350 by 250.
      /// </summary>
      public const double ContentTraceFilter_Width = 350;
      public const double ContentTraceFilter_Height = 250;

      public const double ContentPropertyEditorContainer_Width = 645;
      public const double ContentPropertyEditorContainer_Height = 400;

      public const double ContentSecuritySettings_Width = 350;
      public const double ContentSecuritySettings_Height = 250;

      #endregion
   }

   public static class Queue
   {
      #region Category All/Any

      /// <summary>
      /// Purge prompt settings: a threshold of 5 queued items and a 1 minute wait before asking
      /// again. Both are ints, so the wait is in whole minutes.
      /// </summary>
      public const int QueueThresholdBeforePromptToPurge = 5;
      public const int QueueThresholdAskAgainInMinutes = 1;

      #endregion
   }

   public static class RequestIds
   {
      #region Category All/Any

      /// <summary>
      /// Each id is a fixed string naming one dialog request. Within this class the ids differ only
      /// in their fourth group, so a new one needs a value there that is not already used; since
      /// they act as identifiers, two requests sharing an id would be indistinguishable.
      /// </summary>
      public const string QueueThresholdReachedPrompt = "03EB71E3-4448-2010-0001-436F67656E74";
      public const string TraceFilterConfiguration = "03EB71E3-4448-2010-0002-436F67656E74";
      public const string MessageHistory = "03EB71E3-4448-2010-0003-436F67656E74";
      public const string ContentEventHistory = "03EB71E3-4448-2010-0004-436F67656E74";
      public const string PromptUserToConfirmLogFilePurge = "03EB71E3-4448-2010-0005-436F67656E74";
      public const string IsloatedStorageQuotaIncreaseRequired = "03EB71E3-4448-2010-0006-436F67656E74";

      public const string SavePageAs = "03EB71E3-4448-2010-0010-436F67656E74";
      public const string SavePageAs_ConfirmOverwrite = "03EB71E3-4448-2010-0011-436F67656E74";

      public const string SaveControlAs = "03EB71E3-4448-2010-0012-436F67656E74";
      public const string SaveControlAs_ConfirmOverwrite = "03EB71E3-4448-2010-0013-436F67656E74";

      public const string RenamePage = "03EB71E3-4448-2010-0014-436F67656E74";

      public const string Options = "03EB71E3-4448-2010-0030-436F67656E74";
      public const string ResetOptions = "03EB71E3-4448-2010-0031-436F67656E74";

      public const string GeneralConfirmationPrompt = "03EB71E3-4448-2010-0032-436F67656E74";

      public const string InputTags = "03EB71E3-4448-2010-0021-436F67656E74";

      /// <summary>
      /// The test prompts and message boxes use the 1000 block of the fourth group, apart from the
      /// working dialogs and the property editor at 2000.
      /// </summary>
      public const string TestPromptForCommand = "03EB71E3-4448-2010-1000-436F67656E74";
      public const string TestMessageBoxOKCancel = "03EB71E3-4448-2010-1001-436F67656E74";
      public const string TestMessageBoxOKCancelCustom = "03EB71E3-4448-2010-1002-436F67656E74";
      public const string TestMessageBoxYesNoCustom = "03EB71E3-4448-2010-1003-436F67656E74";
      public const string TestMessageBoxImmediate = "03EB71E3-4448-2010-1004-436F67656E74";
      public const string TestPopupDialogInputBox = "03EB71E3-4448-2010-1005-436F67656E74";

      public const string PropertyEditor= "03EB71E3-4448-2010-2000-436F67656E74";
      public const string Security = "03EB71E3-4448-2010-0020-436F67656E74";

      #endregion
   }
}


namespace Valrotia.DataHubWebView.Literals.ControlClasses
{
   /// <summary>
   /// Each control id is one string of three colon-separated parts; Symbol's final part differs
   /// from that of the other entries, so ids are compared as whole strings.
   /// </summary>
   public static class ControlIDs
   {
      #region Category All/Any

      public const string Group = "Valrotia:GroupContainer:1";
      public const string Image = "Valrotia:Image:1";
      public const string Hyperlink = "Valrotia:HyperlinkText:1";
      public const string HyperlinkButton = "Valrotia:HyperlinkButton:1";
      public const string HyperlinkImage = "Valrotia:HyperlinkImage:1";
      public const string MediaPlayer = "Valrotia:MediaPlayer:1";
      public const string Symbol = "Valrotia:Symbol:3";

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ControlClasses.DHControlContainer
{
   /// <summary>
   /// Event names a control script can handle: lifecycle events first, then mouse events, then the
   /// shortcut-key pair that matches the shortcut settings in PageProperty.Properties.
   /// </summary>
   public static class CommonScriptEventNames
   {
      #region Category All/Any

      public const string ControlInitialized = "ControlInitialized";
      public const string ControlDisposed = "ControlDisposed";

      public const string MouseEnter = "MouseEnter";
      public const string MouseLeave = "MouseLeave";
      public const string MouseMove = "MouseMove";
      public const string MouseLeftButtonDown = "MouseLeftButtonDown";
      public const string MouseLeftButtonUp = "MouseLeftButtonUp";
      public const string MouseWheel = "MouseWheel";

      public const string ShortcutKeyPatternHandledHere = "ShortcutKeyPatternHandledHere";
      public const string ShortcutKeyPressed = "ShortcutKeyPressed";

      #endregion
   }

   /// <summary>
   /// Only one container property name is defined, the flag for locking size and position.
   /// </summary>
   public static class Properties
   {
      #region Category All/Any

      public const string SizeAndPositionAreLocked = "SizeAndPositionAreLocked";

      #endregion
   }
}

namespace Valrotia.DataHubWebView.Literals.ControlClasses.DHGroup
{
   /// <summary>
   /// Group parameters fall into two sets: layout and editing settings from Scaling to
   /// ShowDesignTimeBorder, then names dealing with children: ChildCount, Children, SelectChild and
   /// RemoveChild.
   /// </summary>
   public static class Parameters
   {
      #region Category All/Any

      public const string Scaling = "Scaling";
      public const string ContentAlignment = "ContentAlignment";
      public const string ClipToRegion = "ClipToRegion";
      public const string CanUngroup = "CanUngroup";
      public const string CanSelectChild = "CanSelectChild";
      public const string ShowDesignTimeBorder = "ShowDesignTimeBorder";

      public const string ChildCount = "ChildCount";
      public const string Children = "Children";
      public const string SelectChild = "SelectChild";
      public const string RemoveChild = "RemoveChild";

      #endregion
   }
}
