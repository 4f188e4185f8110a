using System.Linq;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// Command to expand the clicked group in page explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PageExplorerExpandGroupCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the command
		/// </summary>
		public override string Name
		{
		// Defines no Text; the clicked group name arrives as the parameter, and a null parameter
		// expands the whole page explorer.
		get { return "COMMAND_PageExplorer_ExpandGroup"; }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PageExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			get { return true; }
		}

		#region PageExplorerExpandGroupCommand
		public PageExplorerExpandGroupCommand()
		{			
		}
		#endregion
	}

	/// <summary>
	/// Collapse the clicked group from datagrid in page explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PageExplorerCollapseGroupCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the property
		/// </summary>
		public override string Name
		{
		// Defines no Text; the clicked group name arrives as the parameter, and a null parameter
		// collapses the whole page explorer.
		get { return "COMMAND_PageExplorer_CollapseGroup"; }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PageExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			get { return false; }
		}

		#region PageExplorerCollapseGroupCommand
		public PageExplorerCollapseGroupCommand()
		{			
		}
		#endregion
	}
}
