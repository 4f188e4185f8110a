/*
 * Shifts the selected sibling elements by a fixed step and lets consecutive nudges of the same
 * kind share one undo entry. Subclasses supply only the kind and the Dx and Dy step. On the first
 * run ExecuteInternal records the starting positions and calls the canvas Nudge. Undo records the
 * current positions before moving back, and a later run with a null parameter arranges the
 * elements to those recorded positions. PostExecute pushes a shallow copy onto the undo stack
 * unless the top entry is a nudge of the same kind.
 */
namespace DataHubWebView
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubWebView;

    public abstract class NudgeCommand : UndoableWebViewCommand
    {
        protected abstract ElementNudge Nudge { get; }

        protected abstract int Dx { get; }

        protected abstract int Dy { get; }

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

            // All selected elements must share the first one's parent, and any locked element in
            // the selection disables nudging.
            if (this.CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != this.CurrentCanvas.SelectedElements.First().ParentDynamicElement))
            {
                return false;
            }

            if (this.CurrentCanvas.SelectedElements.Any(de => de.EditableObjectConfig.IsLocked))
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
                this.PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
            }

            this.CurrentCanvas.SelectElements(this.PreExecuteElements);
            // Positions are captured after selecting and before moving, so they are the state that
            // Undo returns to.
            this.PreExecuteElementPositions = this.GetElementPositions(this.PreExecuteElements);

            if (parameter != null)
            {
                this.CurrentCanvas.Nudge(this.Dx, this.Dy);
            }
            else
            {
                this.CurrentCanvas.ArrangeElementsToPosition(this.PostExecuteElementPositions);
            }
        }

        public override void Undo()
        {
            this.CurrentCanvas.SelectElements(this.PreExecuteElements);
            this.PostExecuteElements = new ObservableCollection<DynamicElement>(this.CurrentCanvas.SelectedElements);
            this.PostExecuteElementPositions = this.GetElementPositions(this.PostExecuteElements);
            this.CurrentCanvas.ArrangeElementsToPosition(this.PreExecuteElementPositions);
        }

        public override void PostExecute(object parameter)
        {
            if (this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Count > 0)
            {
                UndoableWebViewCommand previousCommand = this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Peek();
                // Only the nudge kind is compared, not the elements: three NudgeRight presses in a
                // row leave one entry whose starting positions date from before the first press,
                // so a single undo reverts all three moves.
                if (previousCommand is NudgeCommand && (previousCommand as NudgeCommand).Nudge == this.Nudge)
                {
                    return;
                }
            }

            // The shallow copy keeps the current field values; this instance is reused, and its
            // next run reassigns the position fields with new collections, which the pushed copy
            // does not see.
            NudgeCommand nc = (this.MemberwiseClone() as NudgeCommand);
            this.CurrentCanvas.CanvasViewModel.UndoService.UndoStack.Push(nc);
        }
    }
}
