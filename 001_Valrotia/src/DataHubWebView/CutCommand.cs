/*
 * Undoable cut: Execute copies the selection through a CopyCommand instance, then deletes it from
 * the canvas; Undo rebuilds controls from the removed elements' configs. Because Undo gets back
 * the elements returned by AddControls, it passes them to
 * UndoService.UpdateDynamicElementsInStack, as AddControlCommand does, so the undo stack stays in
 * step with the canvas.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using PermissionManagement = Valrotia.DataHubWebView.PermissionManagement;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class CutCommand : UndoableWebViewCommand
    {
        #region new WebViewCommand methods and properties

        public override string Name
        {
            get
            {
                return Valrotia.DataHubWebView.Literals.UI.Commands.Edit.Cut;
            }
        }

        public override string Text { get { return _("Cut"); } }

        public override string Tooltip { get { return _("Removes the current selection and copies it onto the clipboard"); } }

        #endregion //new WebViewCommand methods and properties

        public CutCommand() : base() { }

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

            // Any nested element, one with a ParentDynamicElement, blocks the cut; only top-level
            // selections qualify.
            if (CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != null))
            {
                return false;
            }

            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }
            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            if (parameter != null)
            {
                PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
            }

            // The CopyCommand gets its own list copy and this canvas, then runs with a null
            // parameter so it uses that list; copying must come before the deletion below.
            CopyCommand copyCommand = new CopyCommand { PreExecuteElements = new ObservableCollection<DynamicElement>(PreExecuteElements), CurrentCanvas = CurrentCanvas };
            copyCommand.Execute(null);

            CurrentCanvas.DeleteElements(PreExecuteElements, true);
            // The selection is cleared because its elements were just removed.
            CurrentCanvas.SelectElements(null);
        }

        public override void Undo()
        {
            Collection<EditableObjectConfig> editableObejctConfigs = new Collection<EditableObjectConfig>();

            foreach (DynamicElement dynamicElement in PreExecuteElements)
            {
                // Each element's config has its children updated before CopyObjectConfig runs, so
                // the copy reflects them.
                EditableObjectConfigHelper.UpdateChildElements(dynamicElement.EditableObjectConfig);
                EditableObjectConfig selectedEitableObjectCOnfig = EditableObjectConfigHelper.CopyObjectConfig(dynamicElement);

                if (selectedEitableObjectCOnfig != null)
                {
                    editableObejctConfigs.Add(selectedEitableObjectCOnfig);
                }
            }

            // Configs are re-added in ascending Z, e.g. Z values 3, 1, 2 are passed as 1, 2, 3.
            IOrderedEnumerable<EditableObjectConfig> orderedEditableObjectConfigs = editableObejctConfigs.OrderBy(ec => ec.Z);

            List<DynamicElement> dynamicElementsPreExecute = CurrentCanvas.AddControls(new Collection<EditableObjectConfig>(orderedEditableObjectConfigs.ToList()), 0, 0, 16000);

            foreach (DynamicElement dynamicElement in dynamicElementsPreExecute)
            {
                EditableObjectConfigHelper.CopyObjectConfig(dynamicElement);
            }

            CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(dynamicElementsPreExecute);
            // The restored controls become the new selection.
            CurrentCanvas.SelectElements(new ObservableCollection<DynamicElement>(dynamicElementsPreExecute));
        }
    }
}
