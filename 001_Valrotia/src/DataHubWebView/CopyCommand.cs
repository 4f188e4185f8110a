/*
 * Copies the selected elements into the canvas view model's CopiedElements collection and, since
 * the page itself is unchanged, is not undoable. CutCommand reuses it by presetting
 * PreExecuteElements and calling Execute(null).
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using System.Collections.ObjectModel;
using PermissionManagement = Valrotia.DataHubWebView.PermissionManagement;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class CopyCommand : WebViewCommand
    {
        #region new WebViewCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.Edit.Copy;
            }
        }

        public override string Text { get { return _("Copy"); } }

        public override string Tooltip { get { return _("Copies the current selection onto the clipboard"); } }
        #endregion //new WebViewCommand methods and properties

        public CopyCommand() : base() { }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            // Each copy resets PasteCount to zero before the copied set is replaced.
            CurrentCanvas.CanvasViewModel.PasteCount = 0;

            // With a null parameter the command works on PreExecuteElements as already set, which
            // is how CutCommand drives it; otherwise the parameter must be an
            // ObservableCollection<DynamicElement> or the cast throws.
            if (parameter != null)
            {
                PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
            }

            // A fresh collection replaces the previous copy rather than appending to it.
            CurrentCanvas.CanvasViewModel.CopiedElements = new ObservableCollection<EditableObjectConfig>();

            foreach (DynamicElement selectedElement in PreExecuteElements)
            {
                EditableObjectConfig selectedEitableObjectCOnfig = EditableObjectConfigHelper.CopyObjectConfig(selectedElement);

                // Elements whose CopyObjectConfig result is null are skipped, so CopiedElements
                // can hold fewer items than were selected.
                if (selectedEitableObjectCOnfig != null)
                {
                    CurrentCanvas.CanvasViewModel.CopiedElements.Add(selectedEitableObjectCOnfig);
                }
            }
        }
    }
}
