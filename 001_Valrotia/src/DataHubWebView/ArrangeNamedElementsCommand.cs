using System;
using System.Collections;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
   /// <summary>
   /// Arranges stacking order of elements named in the parameter, optionally relative to a target
   /// element; undo restores the z-index each element had before.
   /// </summary>
   [WebViewCommand]
   [RequiresControlRequestablePermission]
   [RequiresAnyContextWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
   public class ArrangeNamedElementsCommand : UndoableWebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ArrangeElements; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.DrawingSurface.ArrangeNamedElementsRelativeTo; } }

      protected DynamicElement DeTarget { get; set; }
      protected ElementZOrder ZOrder { get; set; }
      protected bool TargetExpected { get; set; }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design && App.ViewModel.CurrentEditorMode != EditorModes.Run)
            return false;

         // The parameter must hold the order plus at least one name, so fewer than two items
         // disables the command.
         var list = parameter as ICollection;
         if (list == null || list.Count < 2)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // First item in parameter should be the ZOrder
         // and the remaining objects should be the names of the controls you want to process
         if (parameter != null)
         {
            IEnumerable<object> collectionParams = null;
            if (parameter is IEnumerable)
            {
               collectionParams = ((IEnumerable)parameter).Cast<object>();
            }
            // Count() walks the sequence again each call; a one-item parameter does nothing.
            if (collectionParams != null && collectionParams.Count() >= 2)
            {
               // Convert the first string into a ZOrder enum and remove it from the collection of control names.
               var firstItem = collectionParams.First();
               var controlNameList = collectionParams.Skip(1);
               ElementZOrder elementZOrder;
               if (firstItem != null && Enum.TryParse(firstItem.ToString(), out elementZOrder))
               {
                  // If we are setting order relative to the DE or RaisedDEs order then prepare the DE target from the next string control name.
                  ICollection<DynamicElement> preExecElements = new Collection<DynamicElement>();
                  // Only the relative orders need a target; it is read from the first name after
                  // the order, e.g. ["RaisedByAnother", "Tank1", "Pump2"] raises Pump2 over Tank1.
                  TargetExpected = elementZOrder == ElementZOrder.BringInFrontOf || elementZOrder == ElementZOrder.SendBehind;
                  // Make sure there's another element after the target name.
                  if (TargetExpected && collectionParams.Count() >= 3)
                  {
                     // A target name with no matching element leaves DeTarget null, which skips
                     // the arrange step below.
                     DeTarget = CurrentCanvas.GetNamedDynamicElement(controlNameList.First() as string);
                     controlNameList = controlNameList.Skip(1);
                  }

                  // Names with no matching element are dropped silently, so undo covers only the
                  // elements found.
                  foreach (string controlName in controlNameList)
                  {
                     var ed = CurrentCanvas.GetNamedDynamicElement(controlName);
                     if (ed != null)
                        preExecElements.Add(ed);
                  }
                  PreExecuteElements = new ObservableCollection<DynamicElement>(preExecElements);
                  // Captured before arranging so Undo can put every z-index back.
                  PreExecuteElementsOrder = GetElementsOrder(PreExecuteElements);
                  ZOrder = elementZOrder;
               }
            }
         }
         // A relative order with no target found does nothing; an unparsable order reuses state
         // from an earlier run.
         if (!TargetExpected || DeTarget != null)
         {
            CurrentCanvas.ArrangeElementsRelativeTo(PreExecuteElements, DeTarget, ZOrder);
         }
      }

      public override void Undo()
      {
         CurrentCanvas.SelectElements(PreExecuteElements);
         // Restores the saved z-index per element rather than reversing the arrange operation.
         foreach (DynamicElement ed in PreExecuteElementsOrder.Keys)
         {
            var zi = PreExecuteElementsOrder[ed];
            ed.SetValue(System.Windows.Controls.Panel.ZIndexProperty, zi);
         }
      }
   }
}
