/*
 * Lists REASON_ resource keys that explain why a requested command was refused or failed: a null
 * or unrecognized command, denied user or requestor permission, an invalid application state, or a
 * failed execution.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class CommandRequestedReason {
    public const string NullCommand = @"REASON_NullCommand";
    public const string UnrecognizedCommand = @"REASON_UnrecognizedCommand";
    public const string UserPermissionDenied = @"REASON_UserPermissionDenied";
    public const string RequestorPermissionDenied = @"REASON_RequestorPermissionDenied";
    public const string InvalidApplicationState = @"REASON_InvalidApplicationState";
    public const string ExecutionFailed = @"REASON_ExecutionFailed";
  }
}
