/*
 * Base for undoable z-order commands: a subclass picks the ElementZOrder. Execute selects the
 * elements, records each one's current order in PreExecuteElementsOrder and has the canvas
 * rearrange the selection; Undo reselects them and writes the recorded indices back.
 */
using Valrotia.DataHubWebView;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace DataHubWebView
{
    public abstract class ArrangeCommand : UndoableWebViewCommand
    {
        protected abstract ElementZOrder ElementZOrder { get; }

        public ArrangeCommand() : base() { }

        public override bool CanExecuteInternal(object parameter)
        {

            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            {
                return false;
            }

            // Unlike alignment, one selected element is enough, and page editability and locks are
            // not checked here.
            if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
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
            // The order is captured before ArrangeSelectedElements changes it, so Undo has the
            // original values.
            PreExecuteElementsOrder = GetElementsOrder(PreExecuteElements);

            CurrentCanvas.ArrangeSelectedElements(ElementZOrder);
        }

        public override void Undo()
        {
            CurrentCanvas.SelectElements(PreExecuteElements);

            // ZIndex values are restored directly through Panel.SetZIndex, element by element,
            // rather than through the canvas.
            foreach (DynamicElement element in PreExecuteElementsOrder.Keys)
            {
                int index = PreExecuteElementsOrder[element];
                Panel.SetZIndex(element, index);
            }
        }
    }
}
