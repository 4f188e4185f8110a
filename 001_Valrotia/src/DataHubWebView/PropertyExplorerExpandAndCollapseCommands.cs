using System.Linq;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// Command to expand the clicked group in property explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PropertyExplorerExpandGroupCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the command
		/// </summary>
		public override string Name
		{
		// Defines no Text; the clicked group name arrives as the parameter, and a null parameter
		// expands the whole property explorer.
		get { return "COMMAND_PropertyExplorer_ExpandGroup"; }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PropertyExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			get { return true; }
		}

		#region PropertyExplorerExpandGroupCommand
		public PropertyExplorerExpandGroupCommand()
		{			
		}
		#endregion
	}

	/// <summary>
	/// Collapse the clicked group from datagrid in property explorer
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PropertyExplorerCollapseGroupCommand : ExpandeCollapseDatagridCommand
	{
		/// <summary>
		/// Name of the property
		/// </summary>
		public override string Name
		{
		// Defines no Text; the clicked group name arrives as the parameter, and a null parameter
		// collapses the whole property explorer.
		get { return "COMMAND_PropertyExplorer_CollapseGroup"; }
		}

		/// <summary>
		/// Gets the explorer component type
		/// </summary>
		protected override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PropertyExplorer; }
		}

		/// <summary>
		/// Gets the expand property of the command.
		/// </summary>
		protected override bool Expand
		{
			get { return false; }
		}

		#region PropertyExplorerCollapseGroupCommand
		public PropertyExplorerCollapseGroupCommand()
		{			
		}
		#endregion
	}
}
