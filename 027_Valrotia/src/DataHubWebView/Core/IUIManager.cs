/*
 * Declares the UI operations that show each dialog, and each one takes the view model that backs
 * that dialog. Every dialog method returns a Task the caller can await. The wait message alone is
 * shown and hidden synchronously, by a pair of void calls.
 */
namespace DataHubWebView.Core
{
    using System.Threading.Tasks;
    using System.Windows.Controls;

    public interface IUIManager
    {
        void ShowWaitMessage(WaitDialogViewModel<ContentControl> model);

        /// <summary>
        /// This takes no model, so it cannot name which wait message to close.
        /// </summary>
        void HideWaitMessage();

        Task ShowDialogMessage(MessageBoxDialogViewModel model);

        Task ShowSavePageAsDialog(SavePageDialogViewModel model);

        Task ShowInputDialog(InputDialogViewModel model);

        Task ShowMessageHistoryDialog(MessageHistoryViewModel model);

        Task ShowOptionsDialog(OptionsDialogViewModel model);

        Task ShowSecurityDialog(SecurityDialogViewModel model);

        Task ShowTraceFilterConfigurationDialog(TraceFilterConfigViewModel model);

        Task ShowPropertiesEditorDialog(PropertyEditorDialogViewModel model);

        Task ShowRemapPointBindingsDialog(RemapPointBindingsDialogViewModel model);

        Task ShowEditPointBindingsDialog(EditPointBindingsDialogViewModel model);
    }
}
