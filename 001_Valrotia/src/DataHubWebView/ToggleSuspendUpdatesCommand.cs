/*
 * Asks the app to enable or disable data point updates based on the editor mode. It is available
 * in Login or Design mode and needs design-mode permission plus one of the two page-editing web
 * permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode)]
   [RequiresAnyWebPermissions(Permission.WebDesignMode_EditPage, Permission.WebDesignMode_EditOtherOwnerPage)]
   public class ToggleSuspendUpdatesCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_SuspendResumeDesignModeUpdates; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.DataHub.ToggleSuspendDesignModeUpdates; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_SuspendResumeDesignModeUpdatesTooltip; } }

      public override bool CanExecuteInternal(object parameter)
      {
         // DataPoint Updates can only be suspended/resumed in Login or Design Mode
         if (!App.ViewModel.IsLoginOrDesignMode)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // The command's parameter is not used; null is always passed, so any value supplied with
         // the command has no effect here.
         App.EnableOrDisableDataPointUpdatesBasedOnEditorMode(null);
      }
   }
}
