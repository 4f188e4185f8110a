/*
 * Holds the key prefixes for option categories and options, with separate KNOWN variants, each
 * ending in an underscore; OPTION_ plus a name forms an option key.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class Options {
    public const string CategoryKeyPrefix = @"OPTIONCATEGORY_";
    public const string OptionKeyPrefix = @"OPTION_";
    public const string KnownCategoryKeyPrefix = @"KNOWNOPTIONCATEGORY_";
    public const string KnownOptionKeyPrefix = @"KNOWNOPTION_";
  }
}
