/*
 * Registers an undoable delete for the canvas selection. CanExecuteInternal allows it only in
 * design mode, with a non-empty selection of top-level elements, on an editable page.
 * ExecuteInternal removes the stored elements and clears the selection, and Undo rebuilds them
 * from their saved configs. PreExecuteElements is the state shared between the two: it is filled
 * from the parameter on the first run and reused as is when the command runs with a null
 * parameter, so Undo and any later run act on the same set.
 */
namespace DataHubWebView
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubWebView;

    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class DeleteCommand : UndoableWebViewCommand
    {
        /// <summary>
        /// Gets the Name
        /// </summary>
        public override string Name
        {
            get { return "COMMAND_Delete"; }
        }

        /// <summary>
        /// Gets the Text
        /// </summary>
        public override string Text
        {
            get { return _("Delete"); }
        }

        /// <summary>
        /// The can execute internal.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The can execute internal.
        /// </returns>
        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            if (this.CurrentCanvas.SelectedElements == null || this.CurrentCanvas.SelectedElements.Count == 0)
            {
                return false;
            }

            // Any selected element with a parent element disables delete, so only top-level
            // elements are removed; for example, a selection of one top-level shape plus one child
            // of a group returns false.
            if (this.CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != null))
            {
                return false;
            }

            if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The execute internal.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void ExecuteInternal(object parameter)
        {
            // With a null parameter the set stored by an earlier run is deleted again, rather than
            // the live selection.
            if (parameter != null)
            {
                this.PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
            }

            this.CurrentCanvas.DeleteElements(this.PreExecuteElements, true);
            this.CurrentCanvas.SelectElements(null);
        }

        /// <summary>
        /// The undo.
        /// </summary>
        public override void Undo()
        {
            Collection<EditableObjectConfig> octs = new Collection<EditableObjectConfig>();
            foreach (DynamicElement de in this.PreExecuteElements)
            {
                // Each deleted element's config is refreshed and copied before it is collected,
                // and elements whose config is still null are left out, so they are not restored.
                EditableObjectConfigHelper.UpdateChildElements(de.EditableObjectConfig);
                EditableObjectConfigHelper.CopyObjectConfig(de);
                if (de.EditableObjectConfig != null)
                {
                    octs.Add(de.EditableObjectConfig);
                }
            }

            // Sorting by Z keeps the original stacking order when re-adding: configs with Z 1, 5
            // and 3 are added in the order 1, 3, 5.
            var orderedoct = octs.OrderBy(ec => ec.Z);

            var canvasElements = this.CurrentCanvas.AddControls(new Collection<EditableObjectConfig>(orderedoct.ToList()), 0, 0, 16000);
            foreach (var item in canvasElements)
            {
                EditableObjectConfigHelper.CopyObjectConfig(item);
            }

            // Undo ends up with the elements AddControls returned, not the deleted instances, so
            // those are passed to the undo service's stack update and then selected.
            this.CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(canvasElements);
            this.CurrentCanvas.SelectElements(canvasElements);
        }
    }
}
