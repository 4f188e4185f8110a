using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// Command to expand the clicked group in control explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class ControlExplorerExpandGroupCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the command
		/// </summary>
		public override string Name
		{
		// Defines no Text; the clicked group name arrives as the parameter, and a null parameter
		// expands the whole control explorer.
		get { return "COMMAND_ControlExplorer_ExpandGroup"; }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.ControlExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			get { return true; }
		}

		#region ControlExplorerExpandGroupCommand
		public ControlExplorerExpandGroupCommand()
		{			
		}
		#endregion
	}
}
