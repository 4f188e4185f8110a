/*
 * Opens the message history dialog for connection status messages, reusing MessageHistoryCommand's
 * mode check and dialog call. Attributes require run-mode permission plus either of the two
 * page-viewing web permissions.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_RunMode)]
   [RequiresAnyWebPermissions(Permission.WebRunMode_ViewPage, Permission.WebRunMode_ViewOtherOwnerPage)]
   public class ShowConnectionMessageHistoryCommand : MessageHistoryCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ViewConnectionMessageHistoryCommand; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.View.ViewConnectionMessageHistory; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ViewConnectionMessageHistoryCommandToolTip; } }

      /// <summary>
      /// This is the value the inherited ExecuteInternal passes to the dialog.
      /// </summary>
      protected override Trace.TraceMessageType TraceMessageType { get { return Trace.TraceMessageType.ConnectionStatus; } }
   }
}
