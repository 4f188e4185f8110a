/*
 * Toggles the global read-only option on data points in design, run or kiosk mode. Attributes
 * require run-mode and change-data permissions plus write-point data access, and the permission
 * override adds a check on an init parameter.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_RunMode, Permission.WebView_RunMode_ChangeData)]
   [RequiresAllDataPermissions(Valrotia.DataHubWebView.Literals.DataHubSecurity.Access.WritePoint)]
   public class ToggleGlobalReadOnlyCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ToggleDataPointWrites; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.DataHub.ToggleGlobalReadOnly; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ToggleDataPointWrites; } }

      public override bool CanExecuteInternal(object parameter)
      {
         // DataPoint writes can only be toggled in Run Mode, Kiosk or Design Mode
         if (!App.ViewModel.IsDesignRunOrKioskMode)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // A bool parameter sets the option; anything else flips its current value.
         if (parameter is bool)
            Valrotia.DataHubWebView.Literals.DataHub.DataPoint.Options.GlobalReadOnly = (bool)parameter;
         else
            Valrotia.DataHubWebView.Literals.DataHub.DataPoint.Options.GlobalReadOnly = !Valrotia.DataHubWebView.Literals.DataHub.DataPoint.Options.GlobalReadOnly;
      }

      protected override bool IsCommandPermitted()
      {
         // The base attribute checks run first. When the init setting that makes data points
         // read-only is on, the command is refused even if every permission is granted.
         if (!base.IsCommandPermitted())
            return false;
         return !InitParamSettings.MakeDataPointsReadOnly;
      }
   }
}
