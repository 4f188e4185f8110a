/*
 * Opens the message history dialog for trace messages. Attributes require the design-mode and
 * troubleshoot permissions, while the inherited check still allows design, run or kiosk mode.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Literals.DataHubSecurity.Group;

namespace DataHubWebView
{
   [WebViewCommand]
   [RequiresAllDataHubPermissions(Permission.WebView_DesignMode, Permission.WebView_DesignMode_Troubleshoot)]
   public class ShowTraceHistoryCommand : MessageHistoryCommand
   {
      public override string Text { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ViewTraceHistoryCommand; } }
      public override string Name { get { return Valrotia.DataHubWebView.Literals.UI.Commands.View.ViewTraceHistory; } }
      public override string Tooltip { get { return DataHubWebViewApplicationInfrastructureResources.CAPTION_ViewTraceHistoryCommandTooltip; } }

      /// <summary>
      /// Selects Trace as the type that the inherited ExecuteInternal hands to the dialog.
      /// </summary>
      protected override Trace.TraceMessageType TraceMessageType { get { return Trace.TraceMessageType.Trace; } }
   }
}
