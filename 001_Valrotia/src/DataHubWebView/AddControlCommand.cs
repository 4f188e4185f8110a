using Valrotia.DataHubWebView;
using DataHubWebView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DataHubWebView
{
    /// <summary>
    /// Base for commands that place a new control centred on Point with the given Size, undoable by
    /// deleting it.
    /// </summary>
    public abstract class AddControlCommand : UndoableWebViewCommand
    {
        private EditableObjectConfig _createdControl;
        private Point _point;
        private Size _size;

        public EditableObjectConfig CreatedControl
        {
            get { return _createdControl; }
            set
            {
                if (object.Equals(_createdControl, value)) return;
                _createdControl = value;
                OnPropertyChanged(nameof(CreatedControl));
            }
        }
        public virtual Point Point
        {
            get { return _point; }
            set
            {
                if (Point.Equals(_point, value)) return;
                _point = value;
                OnPropertyChanged(nameof(Point));
            }
        }
        public virtual Size Size
        {
            get { return _size; }
            set
            {
                if (Size.Equals(_size, value)) return;
                _size = value;
                OnPropertyChanged(nameof(Size));
            }
        }
        public AddControlCommand() : base() { }

        public override bool CanExecuteInternal(object parameter)
        {
            if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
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
                // A parameter that is not an EditableObjectConfig leaves CreatedControl null.
                CreatedControl = parameter as EditableObjectConfig;
            }
            else
            {
                // No parameter means a redo: the control is re-added from the element kept at the
                // first execute.
                CreatedControl = PreExecuteElements.First().EditableObjectConfig;
            }
            // Point is the centre, so it is shifted by half the size. Example: Point (400,300),
            // Size 100x50 gives top-left (350,275).
            double x = Point.X - Size.Width / 2;
            double y = Point.Y - Size.Height / 2;
            if (CreatedControl != null)
            {
                // The existing DynamicElement is passed in so a redo reuses the same element that
                // earlier undo entries refer to.
                CreatedControl.DynamicElement = CurrentCanvas.AddControl(CreatedControl, x, y, 16000, Size.Width, Size.Height, CreatedControl.DynamicElement);
            }
            //Give the DynamicElement to the UndoService while this create control command is in the stack to prevent an issue 
            //where a the Undo alters the DynamicElement and no longer matches the DynamicElement on the canvas and in the stack.
            //When the command is back to the top of the stack the DynamicElement will again be in sync with the EditableObjectConfig so
            //the DynamicElement can be put back on the DataHubPage EditableObjectConfigList.  Dropping and Redropping or Executing
            //will all work nicely
            CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(new List<DynamicElement> { CreatedControl.DynamicElement });
            PreExecuteElements = new ObservableCollection<DynamicElement> { CreatedControl.DynamicElement };
            // The one-shot placement, zoom focus and target captures are cleared so they do not
            // apply to the next add.
            CurrentCanvas.CaptureNewControlPlacementPoint(false);
            CurrentCanvas.CaptureZoomFocalPoint(false);
            CurrentCanvas.CaptureTargetDynamicElement(false);
            CurrentCanvas.RefreshGrabHandles(null);
            CurrentCanvas.SelectElements(PreExecuteElements);
            // A new control always appears above existing ones.
            CurrentCanvas.ArrangeSelectedElements(ElementZOrder.BringToFront);
            CurrentCanvas.FireNewElementSelectedEvent();
        }

        public override void Undo()
        {
            if (CreatedControl != null)
            {
                // The undo entry's element is reattached to the config before deleting, so delete
                // and later redo use the same instance.
                CreatedControl.DynamicElement = PreExecuteElements.First();
            }
            CurrentCanvas.DeleteElements(PreExecuteElements, true);
        }
    }
}
