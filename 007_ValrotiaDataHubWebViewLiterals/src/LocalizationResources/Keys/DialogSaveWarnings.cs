/*
 * Lists WARNING_ resource keys for saving. For both controls and pages they cover overwriting an
 * existing item and lacking permission to save. They also cover a control name that is not unique,
 * no selected control, a rename blocked by an existing page, and a page owned by another user.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogSaveWarnings {
    public const string ControlExistsSavingWillOverwrite = @"WARNING_ControlExistsSavingWillOverwrite";
    public const string ControlNameNotUnique = @"WARNING_ControlNameNotUnique";
    public const string NoPermissionToSaveControl = @"WARNING_NoPermissionToSaveControl";
    public const string NoControlSelected = @"WARNING_NoControlSelected";
    public const string PageExistsSavingWillOverwrite = @"WARNING_PageExistsSavingWillOverwrite";
    public const string UnableToRenamePageAlreadyExists = @"WARNING_UnableToRenamePageAlreadyExists";
    public const string PageOwnedByOtherUser = @"WARNING_PageOwnedByOtherUser";
    public const string NoPermissionToSavePage = @"WARNING_NoPermissionToSavePage";
  }
}
