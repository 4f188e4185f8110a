/*
 * Passes BannerPosition.None to the shared logic in SetBannersCommand. This subclass only supplies
 * that position, the command name and the caption, and it requires design-mode and change-options
 * permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;
using DataHubWebView.Core;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_ChangeOptions)]
   public class SetBannerNoneCommand : SetBannersCommand
   {
      protected override BannerPosition BannerPosition { get { return Valrotia.DataHubWebView.BannerPosition.None; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Banners.SetNone; } }
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_SetBannerNone; } }
   }
}
