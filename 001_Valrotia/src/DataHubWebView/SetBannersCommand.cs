/*
 * Shared logic for commands that assign a page to a banner position. Subclasses provide the
 * position, and the page comes either from a PageConfig parameter or from the currently selected
 * page.
 */
namespace DataHubWebView
{
   using Valrotia.DataHubWebView;
   using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

   public abstract class SetBannersCommand : WebViewCommand
   {
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_SetBannerCommandTooltip; } }

      protected abstract BannerPosition BannerPosition { get; }

      public override bool CanExecuteInternal(object parameter)
      {
         if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
            return false;

         // Parameter is a passed configuration rather than selected from the screen
         if (!(parameter is Valrotia.DataHubWebView.PageConfig) && App.ViewModel.SelectedPage == default(PageConfig))
            return false;

         return true;
      }

      public override void ExecuteInternal(object parameter)
      {
         // The PageConfig parameter takes precedence over the selected page when both are present.
         if (parameter is Valrotia.DataHubWebView.PageConfig)
            App.SetBannerPage(this.BannerPosition, (PageConfig)parameter, false);
         else if (App.ViewModel.SelectedPage != default(PageConfig))
            App.SetBannerPage(this.BannerPosition, App.ViewModel.SelectedPage, false);
      }
   }
}
