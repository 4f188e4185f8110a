/*
 * Turns banners on or off for the edit canvas in Design mode. When banners end up enabled but the
 * current canvas has no banner position set, it warns the user.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;
using DataHubWebView.Core;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_ChangeOptions)]
   public class EnableDisableBannersCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_EnableBannersCommand; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Banners.ToggleEnableDisable; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_EnableBannersCommandTooltip; } }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // A bool parameter sets the state explicitly; any other parameter, including null, flips
         // the current value.
         if (parameter is bool)
            EditCanvas.AreBannersEnabled = (bool)parameter;
         else
            EditCanvas.AreBannersEnabled = !EditCanvas.AreBannersEnabled;

         // The check reads the new state, so the warning can follow only an enable, e.g. toggling
         // from false on a canvas with None set gives true and None, and the message shows.
         if (EditCanvas.AreBannersEnabled && CurrentCanvas.WhichBannersAreSet() == BannerPosition.None)
         {
            Common.ShowMessage(ResourceManagerHelper.GetResourceTextString("CAPTION_BannersEnabledButNotSet"));
         }
      }
   }
}
