/*
 * Holds the prefix for in-progress file operation messages, which ends in an underscore ready for
 * an operation name.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class FileOperations {
    public const string InProgressPrefix = @"FILEOPERATION_InProgress_";
  }
}
