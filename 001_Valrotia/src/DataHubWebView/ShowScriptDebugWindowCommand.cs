/*
 * Shows or hides the script debug window in Design or Run mode. Attributes require design-mode
 * permission, one of the two page-editing web permissions, and the control-requestable check.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresControlRequestablePermission]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode)]
   [RequiresAnyWebPermissions(Permission.WebDesignMode_EditPage, Permission.WebDesignMode_EditOtherOwnerPage)]
   public class ShowScriptDebugWindowCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_ShowScriptDebugWindow; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Diagnostics.ToggleScriptDebugWindow; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ScriptDebugWindowTooltip; } }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design && App.ViewModel.CurrentEditorMode != EditorModes.Run)
         {
            return false;
         }

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // A bool parameter becomes a definite true or false request; any other parameter,
         // including null, is passed as a null bool?.
         App.ToggleScriptDebugWindow(parameter as bool?);
      }
   }
}
