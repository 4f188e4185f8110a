/*
 * Undoable toggle of the fit-page flag on one selected element's control container, enabled only
 * in Design mode with exactly one selected element on an editable page. ExecuteInternal first
 * reselects any elements recorded by an earlier run, then records that element and its z-order for
 * Undo before changing the flag. Undo reselects the recorded element, writes back the opposite
 * fit-page value and restores the saved z-index.
 */
using System.Linq;
using System.Collections.ObjectModel;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAnyContextWebPermissions(Valrotia.DataHubWebView.Literals.DataHubSecurity.Group.Permission.WebDesignMode_EditPage, Valrotia.DataHubWebView.Literals.DataHubSecurity.Group.Permission.WebDesignMode_EditOtherOwnerPage)]
   public class ToggleFitPageCommand : UndoableWebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_FitToPage; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ToggleFitPage; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_FitToPageTooltip; } }
      /// <summary>
      /// The fit-page value applied by the last execute; Undo writes its negation.
      /// </summary>
      protected bool FitPage { get; set; }

      public override bool CanExecuteInternal(object parameter)
      {
         // FitPage can only be dealt with in Design Mode
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            return false;

         // Only uses the first element for now so limit selection to one for now
         if (CurrentCanvas.SelectedElements == null || CurrentCanvas.SelectedElements.Count != 1)
            return false;
         // Make sure the page it is on is editable
         if (!App.IsPageEditable(App.ViewModel.CurrentPage))
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // Redo and reselect the controls
         if (PreExecuteElements != null)
            CurrentCanvas.SelectElements(PreExecuteElements);
         if (CurrentCanvas.SelectedElements != null && CurrentCanvas.SelectedElements.Count == 1)
         {
            PreExecuteElements = new ObservableCollection<DynamicElement>(CurrentCanvas.SelectedElements);
            // The z-order is captured before fit-page changes, so Undo can put the element back at
            // its earlier z-index.
            PreExecuteElementsOrder = GetElementsOrder(PreExecuteElements);
            var ed = CurrentCanvas.SelectedElements.First();
            if (ed != null && ed.ControlContainer != null)
            {
               // A bool parameter sets the value explicitly; otherwise the current value is
               // inverted, e.g. false becomes true.
               FitPage = parameter is bool ? (bool)parameter : !ed.ControlContainer.FitPage;
               ed.ControlContainer.FitPage = FitPage;
            }
         }
      }

      public override void Undo()
      {
         CurrentCanvas.SelectElements(PreExecuteElements);
         // Only the first recorded element is restored, since execute records a selection of
         // exactly one.
         var ed = PreExecuteElements.First();
         if (ed != null && ed.ControlContainer != null)
         {
            ed.ControlContainer.FitPage = !FitPage;
            var zi = PreExecuteElementsOrder[ed];
            ed.SetValue(System.Windows.Controls.Panel.ZIndexProperty, zi);
         }
      }
   }
}
