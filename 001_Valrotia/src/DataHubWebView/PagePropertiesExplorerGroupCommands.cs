using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	///  Command to expand all the groups in page properties explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PagePropertiesExplorerExpandAllGroupsCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the command
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_PagePropertyExplorer_ExpandAllGroups"; }
		}

		/// <summary>
		///  Get the display text of the command.
		/// </summary>
		public override string Text
		{
			get { return _("Expand all"); }
		}

		/// <summary>
		/// Get the display tooltip of the command.
		/// </summary>
		public override string Tooltip
		{
			get { return _("Expand All Groups"); }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			// Targets the page properties grid; with a null parameter every group in it is
			// expanded.
			get { return ExplorerComponent.PagePropertiesExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			// True expands; the collapse command differs only here and in its names.
			get { return true; }
		}

		#region PagePropertiesExplorerExpandAllGroupsCommand
		public PagePropertiesExplorerExpandAllGroupsCommand()
		{			
		}
		#endregion
	}

	/// <summary>
	/// Collapse all the groups in page properties explorer datagrid
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PagePropertiesExplorerCollapseAllGroupsCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the property
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_PagePropertyExplorer_CollapseAllGroups"; }
		}

		/// <summary>
		/// Get the display name of the command
		/// </summary>
		public override string Text
		{
			get { return _("Collapse all"); }
		}

		/// <summary>
		/// Get the display tooltip of the command.
		/// </summary>
		public override string Tooltip
		{
			get { return _("Collapse All Groups"); }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			// Targets the page properties grid; with a null parameter every group in it is
			// collapsed.
			get { return ExplorerComponent.PagePropertiesExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			// False collapses; the expand command differs only here and in its names.
			get { return false; }
		}

		#region PagePropertiesExplorerCollapseAllGroupsCommand
		public PagePropertiesExplorerCollapseAllGroupsCommand()
		{			
		}
		#endregion		
	}
}
