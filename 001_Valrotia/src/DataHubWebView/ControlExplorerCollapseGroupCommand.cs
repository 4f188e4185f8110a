/*
 * Adapts the inherited ExpandeCollapseDatagridCommand to the control explorer by supplying the
 * command name, selecting ExplorerComponent.ControlExplorer as the target and returning false for
 * Expand.
 */
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Diagnostics;
using System.Windows;

namespace DataHubWebView
{
    [WebViewCommand]
    [RequiresAllDataHubPermissions(new string[] { "WebView_RunMode" })]
    [RequiresAnyWebPermissions(new string[] { "WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage" })]
    public class ControlExplorerCollapseGroupCommand : ExpandeCollapseDatagridCommand
    {
        public override string Name { get { return "COMMAND_ControlExplorer_CollapseGroup"; } }

        protected override ExplorerComponent Cmp { get { return ExplorerComponent.ControlExplorer; } }

        protected override bool Expand { get { return false; } }
    } 
}
