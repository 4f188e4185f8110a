/*
 * Replays and reverts a move of two or more sibling elements between two stored position sets.
 * Execute and Undo only read PreExecuteElementPositions and PostExecuteElementPositions and
 * neither assigns them, so both must hold positions before the command runs. Each path selects the
 * stored elements, arranges them and refreshes the grab handles.
 */
namespace DataHubWebView
{
    using System.Linq;

    using Valrotia.DataHubWebView;

    [WebViewCommandAttribute]
    public class MoveCommand : UndoableWebViewCommand
    {
        public override string Text
        {
            get { return _("Move"); }
        }

        public override string Name
        {
            get { return "MoveCommand"; }
        }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            // Fewer than two selected elements, or elements under different parents, disable the
            // command.
            if (this.CurrentCanvas.SelectedElements == null || this.CurrentCanvas.SelectedElements.Count < 2)
            {
                return false;
            }

            if (this.CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != this.CurrentCanvas.SelectedElements.First().ParentDynamicElement))
            {
                return false;
            }

            return true;
        }

        public override void ExecuteInternal(object parameter)
        {
            this.CurrentCanvas.SelectElements(this.PreExecuteElements);
            this.CurrentCanvas.ArrangeElementsToPosition(this.PostExecuteElementPositions);
            this.CurrentCanvas.RefreshGrabHandles(null);
        }

        public override void Undo()
        {
            this.CurrentCanvas.SelectElements(this.PreExecuteElements);
            this.CurrentCanvas.ArrangeElementsToPosition(this.PreExecuteElementPositions);
            this.CurrentCanvas.RefreshGrabHandles(null);
        }
    }
}
