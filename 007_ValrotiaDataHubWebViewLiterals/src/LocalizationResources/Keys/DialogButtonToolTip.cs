/*
 * Holds the resource key for the tooltip of a popup dialog's help button.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogButtonToolTip {
    public const string PopupDialogHelpButton = @"BUTTONTOOLTIP_PopupDialogHelpButton";
  }
}
