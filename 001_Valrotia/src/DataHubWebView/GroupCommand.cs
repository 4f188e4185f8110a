/*
 * Wraps the selected top-level elements in a group as an undoable step and ungroups them on undo.
 * The first run receives the elements as its parameter, groups them into a new container and
 * records the resulting selection in PostExecuteElements. A run with a null parameter instead
 * moves PreExecuteElements back into the container stored earlier, so the same group element is
 * reused. Undo selects PostExecuteElements and ungroups it. When any element being grouped has a
 * locked config, the command hands the new selection to COMMAND_LockGroupIfChildIsLocked.
 */
namespace DataHubWebView
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Controls;
    using EditorModes = Valrotia.DataHubWebView.EditorModes;

    /// <summary>
    /// The group command.
    /// </summary>
    [WebViewCommandAttribute]
    [RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
    public class GroupCommand : UndoableWebViewCommand
    {
        /// <summary>
        /// Gets the text.
        /// </summary>
        public override string Text
        {
            get { return _("Group"); }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public override string Name
        {
            get { return "COMMAND_FormatArrangeGroup"; }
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

            if (this.CurrentCanvas.SelectedElements.Any(de => de.ParentDynamicElement != null))
            {
                return false;
            }

            // A lone selected element that is itself a container cannot be grouped, while a single
            // plain element or two containers can.
            if (this.CurrentCanvas.SelectedElements.Count == 1
                && this.CurrentCanvas.SelectedElements.First().GetInterface(typeof(IControlContainer)) != null)
            {
                return false;
            }

            // Elements whose container is set to fit the page are never grouped, whatever else is
            // selected with them.
            if (this.CurrentCanvas.SelectedElements.Any(de => de.ControlContainer != null && de.ControlContainer.FitPage))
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
            // Lock state is read from the selection before this method changes it, because
            // afterwards the selection is replaced by the grouping result.
            bool isGroupObjectLocked = this.CurrentCanvas.SelectedElements.Any(
                de => de.EditableObjectConfig != null && de.EditableObjectConfig.IsLocked);
            if (parameter != null)
            {
                this.PreExecuteElements = new ObservableCollection<DynamicElement>((ObservableCollection<DynamicElement>)parameter);
                this.CurrentCanvas.SelectElements(this.PreExecuteElements);
                this.CurrentCanvas.AddSelectedElementsToNewGroup();
            }
            else
            {
                this.CurrentCanvas.SelectElements(this.PreExecuteElements);
                // First() of PostExecuteElements is the container kept from the earlier run, and
                // the type string is passed through unchanged; a non-null result is handed to the
                // undo service's stack update.
                DynamicElement updatedDE = this.CurrentCanvas.AddSelectedElementsToContainer(this.PostExecuteElements.First(), "Valrotia:GroupContainer:1", true);
                if (updatedDE != null)
                {
                    this.CurrentCanvas.CanvasViewModel.UndoService.UpdateDynamicElementsInStack(new List<DynamicElement>() { updatedDE });
                }
            }

            // This snapshot is what Undo ungroups and what the null-parameter path takes its
            // container from, so it has to be taken after grouping.
            this.PostExecuteElements = new ObservableCollection<DynamicElement>(this.CurrentCanvas.SelectedElements);
            if (isGroupObjectLocked)
            {
                this.CurrentCanvas.CanvasViewModel.Commands["COMMAND_LockGroupIfChildIsLocked"].Execute(this.PostExecuteElements);
            }
        }

        /// <summary>
        /// The undo.
        /// </summary>
        public override void Undo()
        {
            // Undo reverses only the grouping; PreExecuteElements still holds the members for the
            // next run.
            this.CurrentCanvas.SelectElements(this.PostExecuteElements);
            this.CurrentCanvas.UngroupSelectedElement(true);
        }
    }
}
