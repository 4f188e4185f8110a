/*
 * Restores the default banner setup by delegating to the app. Unlike the other banner commands, it
 * can execute in any editor mode, though its attributes still require the design-mode and
 * change-options permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;
using DataHubWebView.Core;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_ChangeOptions)]
   public class SetDefaultBannersCommand : WebViewCommand
   {
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Banners.SetDefaultBanners; } }
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.COMMAND_SetDefaultBanners; } }

      public override bool CanExecuteInternal(object parameter)
      {
         return true;
      }
      public override void ExecuteInternal(object parameter)
      {
         App.SetDefaultBanners();
      }
   }
}
