/*
 * Toggles whether banner content is shown on the edit canvas in Design mode. It is enabled only in
 * Design mode, with banners enabled and at least one banner position set on the current canvas;
 * design-mode and change-options permissions are required.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_ChangeOptions)]
   public class ToggleShowBannerContentCommand : WebViewCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ShowContentInDesignMode; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Banners.ToggleShowContent; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ShowContentInDesignModeTooltip; } }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            return false;

         if (!EditCanvas.AreBannersEnabled)
            return false;

         // None means no banner position has been assigned, so there is no banner content to show.
         if (CurrentCanvas.WhichBannersAreSet() == BannerPosition.None)
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // A bool parameter sets the flag; any other value flips it.
         if (parameter is bool)
            EditCanvas.IsBannerContentShowingInDesignMode = (bool)parameter;
         else
            EditCanvas.IsBannerContentShowingInDesignMode = !EditCanvas.IsBannerContentShowingInDesignMode;
      }
   }
}
