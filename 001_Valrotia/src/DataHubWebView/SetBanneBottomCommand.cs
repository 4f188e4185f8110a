/*
 * Assigns a page to the bottom banner. All behaviour comes from SetBannersCommand; this subclass
 * only supplies the Bottom position, the command name and the caption, and it requires design-mode
 * and change-options permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;
using DataHubWebView.Core;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_ChangeOptions)]
   public class SetBanneBottomCommand : SetBannersCommand
   {
      protected override BannerPosition BannerPosition { get { return Valrotia.DataHubWebView.BannerPosition.Bottom; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.Banners.SetBottom; } }
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_SetBannerBottom; } }
   }
}
