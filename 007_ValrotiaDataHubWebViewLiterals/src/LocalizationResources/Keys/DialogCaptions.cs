/*
 * Lists resource keys for dialog captions, each starting with CAPTION_. They cover application
 * closing and run mode, login and connection failures, trace logging, the dialog queue, isolated
 * storage, page saving and renaming, options, secure sessions, element selection, tag editing and
 * browser support.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogCaptions {
    public const string OnBeforeUnload = @"CAPTION_OnBeforeUnload";
    public const string HelpAbout = @"CAPTION_HelpAbout";
    public const string TraceMessageHistory = @"CAPTION_TraceMessageHistory";
    public const string ContentEventHistory = @"CAPTION_ContentEventHistory";
    public const string CheckCommandPermissions = @"CAPTION_CheckCommandPermissions";
    public const string OutputCommandMappings = @"CAPTION_OutputCommandMappings";
    public const string ApplicationClosing = @"CAPTION_ApplicationClosing";
    public const string EnteringRunMode = @"CAPTION_EnteringRunMode";
    public const string ExitingRunMode = @"CAPTION_ExitingRunMode";
    /// <summary>
    /// There are three login-failure keys: a general one, one for lacking authorization to connect
    /// and one for lacking permission to view pages.
    /// </summary>
    public const string LoginFailed = @"CAPTION_LoginFailed";
    public const string LoginFailedNotAuthorizedToConnect = @"CAPTION_LoginFailedNotAuthorizedToConnect";
    public const string LoginFailedNoViewPagePermission = @"CAPTION_LoginFailedNoViewPagePermission";
    /// <summary>
    /// Connection problems split into a general failure and a missing-license case.
    /// </summary>
    public const string ConnectionFailed = @"CAPTION_ConnectionFailed";
    public const string ConnectionNoLicense = @"CAPTION_ConnectionNoLicense";
    public const string TraceFilterConfiguration = @"CAPTION_TraceFilterConfiguration";
    /// <summary>
    /// Threshold-reached and cleared form a pair for the dialog queue, and DialogText and
    /// DialogTitles hold queue keys of their own.
    /// </summary>
    public const string DialogQueueThresholdReached = @"CAPTION_DialogQueueThresholdReached";
    public const string DialogQueueCleared = @"CAPTION_DialogQueueCleared";
    /// <summary>
    /// There are two isolated storage captions, one for a required quota increase and one for
    /// critically low free space, and FormatStrings holds a key of the same
    /// IsolatedStorageIncreaseRequired name.
    /// </summary>
    public const string IsolatedStorageIncreaseRequired = @"CAPTION_IsolatedStorageIncreaseRequired";
    public const string IsolatedStorageFreespaceCriticallyLow = @"CAPTION_IsolatedStorageFreespaceCriticallyLow";
    /// <summary>
    /// The trace logging captions cover a failure to enable logging, purging old log files and a
    /// log that is not initialized.
    /// </summary>
    public const string TraceLoggingFailedToEnable = @"CAPTION_TraceLoggingFailedToEnable";
    public const string PurgeOldLogFiles = @"CAPTION_PurgeOldLogFiles";
    public const string TraceLogNotInitialized = @"CAPTION_TraceLogNotInitialized";
    public const string DynamicElementNameAlreadyInUse = @"CAPTION_DynamicElementNameAlreadyInUse";
    public const string SavePageAs = @"CAPTION_SavePageAs";
    public const string RenamePage = @"CAPTION_RenamePage";
    public const string Options = @"CAPTION_Options";
    public const string ScriptCookies = @"CAPTION_ScriptCookies";
    public const string DefaultPageNotSet = @"CAPTION_DefaultPageNotSet";
    /// <summary>
    /// This key pairs with the two outcome keys that follow it, one for options that were reset and
    /// one for options that were not.
    /// </summary>
    public const string ResetOptionsToDefaultValues = @"CAPTION_ResetOptionsToDefaultValues";
    public const string OptionsWereReset = @"CAPTION_OptionsWereReset";
    public const string OptionsWereNotReset = @"CAPTION_OptionsWereNotReset";
    public const string BannersEnabledButNotSet = @"CAPTION_BannersEnabledButNotSet";
    public const string Security = @"CAPTION_Security";
    public const string PermissionContextChangeForcedRunMode = @"CAPTION_PermissionContextChangeForcedRunMode";
    public const string NoEditPagePermission = @"CAPTION_NoEditPagePermission";
    /// <summary>
    /// Setting up a secure session and re-establishing one use separate captions.
    /// </summary>
    public const string InitializingSecureSession = @"CAPTION_InitializingSecureSession";
    public const string ReestablishingSecureSession = @"CAPTION_ReestablishingSecureSession";
    /// <summary>
    /// The three selection keys are named for zero, one and several selected elements.
    /// </summary>
    public const string ElementsSelected_None = @"CAPTION_ElementsSelected_None";
    public const string ElementsSelected_Single = @"CAPTION_ElementsSelected_Single";
    public const string ElementsSelected_Multiple = @"CAPTION_ElementsSelected_Multiple";
    /// <summary>
    /// Tag keys add a Tags_ segment after CAPTION_, as in CAPTION_Tags_TagsAdded, unlike the other
    /// keys here.
    /// </summary>
    public const string CommonTags = @"CAPTION_Tags_CommonTags";
    public const string CommonTags_None = @"CAPTION_Tags_CommonTags_None";
    /// <summary>
    /// Input-tag captions cover invalid input and each of the select, add and remove actions,
    /// matching the three tag-action titles in DialogTitles.
    /// </summary>
    public const string InputTagsAreInvalid = @"CAPTION_Tags_InputTagsAreInvalid";
    public const string InputTagsForSelect = @"CAPTION_Tags_InputTagsForSelect";
    public const string InputTagsForAdd = @"CAPTION_Tags_InputTagsForAdd";
    public const string InputTagsForRemove = @"CAPTION_Tags_InputTagsForRemove";
    public const string TagsAdded = @"CAPTION_Tags_TagsAdded";
    public const string TagsRemoved = @"CAPTION_Tags_TagsRemoved";
    public const string TagsRemoved_None = @"CAPTION_Tags_TagsRemoved_None";
    public const string ValidTagSyntaxExplanation = @"CAPTION_Tags_ValidTagSyntaxExplanation";
    public const string UnableToRenameFilenameInUse = @"CAPTION_UnableToRenameFilenameInUse";
    public const string BrowserDoesNotSupportWebSockets = @"CAPTION_BrowserDoesNotSupportWebSockets";
  }
}
