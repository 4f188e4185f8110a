/*
 * Lists EX_ resource keys for exception messages: combined exception type and message text,
 * startup parameter problems, unhandled JavaScript errors, trace setup failures, unexpected switch
 * values, missing tags, and parameters, environment settings or modes that are not set up or
 * should not be requested.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class ExceptionMessages {
    public const string ExceptionTypeAndMessage = @"EX_ExceptionTypeAndMessage";
    /// <summary>
    /// Three startup-parameter keys separate an unexpected name, a deprecated name and an
    /// unexpected value, and InvalidOrEmptyInitParams covers the whole set of init parameters.
    /// </summary>
    public const string UnexpectedStartupParameter = @"EX_UnexpectedStartupParameter";
    public const string DeprecatedStartupParameter = @"EX_DeprecatedStartupParameter";
    public const string UnexpectedStartupParameterValue = @"EX_UnexpectedStartupParameterValue";
    public const string InvalidOrEmptyInitParams = @"EX_InvalidOrEmptyInitParams";
    public const string JavascriptUnhandledError = @"EX_JavascriptUnhandledError";
    public const string TraceNotInitialized = @"EX_TraceNotInitalized";
    public const string TraceFileStoreNotCreated = @"EX_TraceFileStoreNotCreated";
    public const string UnexpectedSwitchValue = @"EX_UnexpectedSwitchValue";
    public const string MissingTag = @"EX_MissingTag";
    public const string ParameterNotInitialized = @"EX_ParameterNotInitialized";
    public const string EnvironmentSettingsNotInitialized = @"EX_EnvironmentSettingsNotInitialized";
    public const string InitializationModeShouldNotBeRequested = @"EX_InitializationModeShouldNotBeRequested";
  }
}
