/*
 * Opens the trace filter configuration dialog. It is available only in Design mode, and its
 * attributes require both the design-mode and troubleshoot permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_Troubleshoot)]
   public class ConfigureTraceFilterCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_FilterConfiguration; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Diagnostics.ConfigureTraceFilter; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_FilterConfigurationTooltip; } }

      public override bool CanExecuteInternal(object parameter)
      {
         // Design is the single mode that enables the command; Run, Login and every other mode
         // return false.
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
         {
            return false;
         }

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         App.ShowConfigureTraceFilterDialog();
      }
   }
}
