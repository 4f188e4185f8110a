using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// This command will apply the filter to control explorer items.
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class ControlExplorerApplyFilter : FilterCommand
	{		

		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Apply Filter"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_ControlExplorer_ApplyFilter"; }
		}

		/// <summary>
		/// Explorer component type
		/// </summary>
		public override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.ControlExplorer; }
		}

		/// <summary>
		/// Property for clearing the filter.
		/// </summary>
		public override bool ClearFilter
		{
			// False makes the shared Execute apply the filter to the control explorer.
			get { return false; }
		}

		#region ControlExplorerApplyFilter
		public ControlExplorerApplyFilter()
		{
		}
		#endregion			
	}

	/// <summary>
	/// This command will clear filters applied to control explorer items
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class ControlExplorerClearFilter : FilterCommand
	{
		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Clear Filter"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_ControlExplorer_ClearFilter"; }
		}

		/// <summary>
		/// Explorer component type
		/// </summary>
		public override ExplorerComponent Cmp
		{
			get { return ExplorerComponent.ControlExplorer; }
		}

		/// <summary>
		/// Property for clearing the filter.
		/// </summary>
		public override bool ClearFilter
		{
			// True makes the shared Execute clear the control explorer filter.
			get { return true; }
		}

		#region ControlExplorerClearFilter
		public ControlExplorerClearFilter()
		{
		}
		#endregion
	}
}
