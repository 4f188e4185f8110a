/*
 * Cancels a pending operation, choosing what to do from the current editor mode; the command can
 * always execute.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;
using DataHubWebView.Core;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresControlRequestablePermission]
   public class CancelOperationCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_Cancel; } }
      /// <summary>
      /// Name of command.
      /// </summary>
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Miscellaneous.CancelPendingOperation; } }

      public override bool CanExecuteInternal(object parameter)
      {
         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // Initialization mode does nothing, Login mode clears the login form's credentials, and
         // every other mode resets the app for its next operation.
         if (App.ViewModel.CurrentEditorMode != EditorModes.Initialization)
         {
           if (App.ViewModel.CurrentEditorMode == EditorModes.Login)
             Valrotia.DataHubWebView.DataHubConnectionController.Instance.ClearLoginFormCredentials();
           else
             App.ResetForNextOperation();
         }
      }

      /// <summary>
      /// Returns true without calling the base check, so the command is permitted whatever
      /// permissions are granted.
      /// </summary>
      protected override bool IsCommandPermitted()
      {
         return true;
      }
   }
}
