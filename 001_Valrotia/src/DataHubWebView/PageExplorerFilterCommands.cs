using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// This command will apply the filter to page explorer items.
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PageExplorerApplyFilter : FilterCommand
	{		

		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Apply Page Filter"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_PageExplorer_ApplyFilter"; }
		}

		/// <summary>
		/// Explorer component type
		/// </summary>
		public override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PageExplorer; }
		}

		/// <summary>
		/// Property for clearing the filter.
		/// </summary>
		public override bool ClearFilter
		{
			// False makes the shared Execute apply the filter to the page explorer.
			get { return false; }
		}

		#region PageExplorerApplyFilter
		public PageExplorerApplyFilter()
		{
		}
		#endregion			
	}

	/// <summary>
	/// This command will clear filters applied to page explorer items
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class PageExplorerClearFilter : FilterCommand
	{
		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Clear Page Filter"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_PageExplorer_ClearFilter"; }
		}

		/// <summary>
		/// Explorer component type
		/// </summary>
		public override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.PageExplorer; }
		}

		/// <summary>
		/// Property for clearing the filter.
		/// </summary>
		public override bool ClearFilter
		{
			// True makes the shared Execute clear the page explorer filter instead of applying it.
			get { return true; }
		}

		#region PageExplorerClearFilter
		public PageExplorerClearFilter()
		{
		}
		#endregion
	}
}
