/*
 * Undoable toggle of the size-and-position lock on each selected element's control container. It
 * needs Design mode, a non-empty selection whose elements all have a container sharing one lock
 * state, and an editable current page. Execute records the selection for Undo, chooses the new
 * lock value and applies it to every container; Undo applies the opposite value to the recorded
 * elements.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAnyContextWebPermissions(Valrotia.DataHubWebView.Literals.DataHubSecurity.Group.Permission.WebDesignMode_EditPage, Valrotia.DataHubWebView.Literals.DataHubSecurity.Group.Permission.WebDesignMode_EditOtherOwnerPage)]
   public class SetLockSizeAndPositionCommand : UndoableWebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_LockControlsCommand; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ToggleLockSizeAndPosition; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_LockControlsTooltip; } }
      /// <summary>
      /// The lock value applied by the last execute. Undo writes its negation, relying on
      /// CanExecuteInternal having required every selected element to share one lock state before
      /// the change.
      /// </summary>
      protected bool LockSizeAndPosition { get; set; }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            return false;
         if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count == 0)
            return false;
         // All controls must have a container and the same lock status
         if (CurrentCanvas.SelectedElements.Any(de => de.ControlContainer == null || de.ControlContainer.SizeAndPositionAreLocked != CurrentCanvas.SelectedElements.First().ControlContainer.SizeAndPositionAreLocked))
            return false;
         // Make sure the page it is on is editable
         if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         PreExecuteElements = new ObservableCollection<DynamicElement>(CurrentCanvas.SelectedElements);
         // A bool parameter sets the lock explicitly; otherwise the first element's current state
         // is inverted, e.g. unlocked becomes locked.
         if (parameter is bool)
         {
            LockSizeAndPosition = (bool)parameter;
         }
         else if (CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count > 0 && CurrentCanvas.SelectedElements.First().ControlContainer != null)
         {
            LockSizeAndPosition = !CurrentCanvas.SelectedElements.First().ControlContainer.SizeAndPositionAreLocked;
         }
         foreach (DynamicElement ed in CurrentCanvas.SelectedElements)
         {
            if (ed.ControlContainer != null)
            {
               ed.ControlContainer.SizeAndPositionAreLocked = LockSizeAndPosition;
            }
         }
      }

      public override void Undo()
      {
         foreach (DynamicElement ed in PreExecuteElements)
         {
            if (ed.ControlContainer != null)
            {
               ed.ControlContainer.SizeAndPositionAreLocked = !LockSizeAndPosition;
            }
         }
      }
   }
}
