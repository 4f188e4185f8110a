/*
 * Base for undoable alignment commands: a subclass supplies only the ElementAlign value. Execute
 * selects the elements, snapshots their positions into PreExecuteElementPositions, then has the
 * canvas align the selection; Undo reselects the same elements and moves them back to that
 * snapshot.
 */
using Valrotia.DataHubWebView;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DataHubWebView
{
    public abstract class AlignCommand : UndoableWebViewCommand
    {
        protected abstract ElementAlign Alignment { get; }

        public AlignCommand() : base() { }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            // At least two elements must be selected, since one has nothing to align against.
            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count < 2)
            {
                return false;
            }

            // Every element must share the first one's parent, so elements from different nesting
            // levels are refused.
            if (CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != CurrentCanvas.SelectedElements.First().ParentDynamicElement))
            {
                return false;
            }

            if (CurrentCanvas.SelectedElements.Any(de => de.EditableObjectConfig.IsLocked))
            {
                return false;
            }

            // Each needs a ControlContainer whose size-and-position lock matches the first
            // element's.
            if (CurrentCanvas.SelectedElements.Any(de => de.ControlContainer == null || de.ControlContainer.SizeAndPositionAreLocked != CurrentCanvas.SelectedElements.First().ControlContainer.SizeAndPositionAreLocked))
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
            CurrentCanvas.SelectElements(PreExecuteElements);

            // Positions must be captured before AlignSelectedElements moves anything, since Undo
            // restores from this snapshot.
            PreExecuteElementPositions = GetElementPositions(PreExecuteElements);
            CurrentCanvas.AlignSelectedElements(Alignment);
        }

        public override void Undo()
        {
            CurrentCanvas.SelectElements(PreExecuteElements);
            CurrentCanvas.ArrangeElementsToPosition(PreExecuteElementPositions);
        }
    }
}
