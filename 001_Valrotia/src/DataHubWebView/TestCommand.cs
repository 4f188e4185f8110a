using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   /// <summary>
   /// Runs the application test routine; needs troubleshoot permission.
   /// </summary>
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_Troubleshoot)]
   public class TestCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_Test; } }
      /// <summary>
      /// Name of command.
      /// </summary>
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Test.TestCommand; } }

      /// <summary>
      /// CanExecuteInternal that allows command on all controls. This command doesn't have
      /// a single DE context.
      /// </summary>
      /// <returns></returns>
      /// <param name="parameter"></param>
      public override bool CanExecuteInternal(object parameter)
      {
         // Only run mode, kiosk and Design run mode for now
         if (!App.ViewModel.IsDesignRunOrKioskMode)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // Available in design, run or kiosk mode.
         App.TestCommand();
      }
   }
}
