/*
 * Provides upload commands for pages, images, media and scripts. Each one derives from
 * UploadCommand, which is enabled only in design editor mode; on execute it parses the command
 * parameter into a ContentFolder and calls App.PromptUserToSelectFileForUpload with that folder
 * and the subclass's ItemType. The My and Shared variants set the same ItemType and differ here
 * only in Name and Tooltip, so the destination folder comes from the parameter the caller
 * supplies, not from the class. None of the upload commands carry permission attributes.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using System.Security;

namespace DataHubWebView
{
    public abstract class UploadCommand : WebViewCommand
    {
        /// <summary>
        /// The only setting subclasses supply besides their display strings; it is passed to the
        /// upload prompt alongside the parsed folder.
        /// </summary>
        protected abstract ContentItemType ItemType { get; }

        /// <summary>
        /// The parameter is not examined here; only the editor mode decides whether upload is
        /// offered.
        /// </summary>
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // The parameter must not be null, since ToString is called on it. TryParse's result is
            // ignored, so text that is not a ContentFolder name leaves eParameter at the enum's
            // zero value and the prompt still opens with that folder.
            System.Enum.TryParse(parameter.ToString(), out ContentFolder eParameter);
            App.PromptUserToSelectFileForUpload(eParameter, ItemType);
        }

    }

    /// <summary>
    /// Personal-folder variants begin here; each fixes only ItemType, Name, Text and Tooltip, and
    /// the folder still comes from the parameter.
    /// </summary>
    [WebViewCommand]
    public class UploadPageToMyCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Page; } }

        public override string Name { get { return "COMMAND_UploadPageToMy"; } }

        public override string Text { get { return _("Page..."); } }

        public override string Tooltip { get { return _("Uploads the selected page file(s) to my personal folder on the server"); } }
    }

    [WebViewCommand]
    public class UploadImageToMyCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Image; } }

        public override string Name { get { return "COMMAND_UploadImageToMy"; } }

        public override string Text { get { return _("Image..."); } }

        public override string Tooltip { get { return _("Uploads the selected image file(s) to my personal folder on the server"); } }
    }

    [WebViewCommand]
    public class UploadMediaToMyCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Media; } }

        public override string Name { get { return "COMMAND_UploadMediaToMy"; } }

        public override string Text { get { return _("Media..."); } }

        public override string Tooltip { get { return _("Uploads the selected media file(s) to my perdonal folder on the server"); } }
    }

    [WebViewCommand]
    public class UploadScriptToMyCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Script; } }

        public override string Name { get { return "COMMAND_UploadScriptToMy"; } }

        public override string Text { get { return _("Script..."); } }

        public override string Tooltip { get { return _("Uploads the selected script file(s) to my personal folder on the server"); } }
    }

    /// <summary>
    /// Shared-folder variants begin here; each uses the same ItemType as its My counterpart, and
    /// the folder used at execution again comes from the parameter.
    /// </summary>
    [WebViewCommand]
    public class UploadPageToSharedCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Page; } }

        public override string Name { get { return "COMMAND_UploadPageToShared"; } }

        public override string Text { get { return _("Page..."); } }

        public override string Tooltip { get { return _("Uploads the selected page file(s) to my personal folder on the server"); } }
    }
    
    [WebViewCommand]
    public class UploadImageToSharedCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Image; } }

        public override string Name { get { return "COMMAND_UploadImageToShared"; } }

        public override string Text { get { return _("Image..."); } }

        public override string Tooltip { get { return _("Uploads the selected image file(s) to the organization's shared folder on the server"); } }
    }

    [WebViewCommand]
    public class UploadMediaToSharedCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Media; } }

        public override string Name { get { return "COMMAND_UploadMediaToShared"; } }

        public override string Text { get { return _("Media..."); } }

        public override string Tooltip { get { return _("Uploads the selected media file(s) to the organization's shared folder on the server"); } }
    }

    [WebViewCommand]
    public class UploadScriptToSharedCommand : UploadCommand
    {
        protected override ContentItemType ItemType { get { return ContentItemType.Script; } }

        public override string Name { get { return "COMMAND_UploadScriptToShared"; } }

        public override string Text { get { return _("Script..."); } }

        public override string Tooltip { get { return _("Uploads the selected script file(s) to the organization's shared folder on the server"); } }
    }

}
