/*
 * Holds the CommonEvents category name and the label key prefixes for its script events, so the
 * category key becomes EDITORPARAMETERCATEGORY_CommonEvents.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class CommonScriptEventHandlers {
    public const string CategoryName = @"CommonEvents";
    public const string CategoryLabelKeyPrefix = @"EDITORPARAMETERCATEGORY_";
    public const string LabelKeyPrefix = @"EDITORPARAMETER_";
  }
}
