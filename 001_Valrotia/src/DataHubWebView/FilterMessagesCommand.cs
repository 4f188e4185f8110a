using Valrotia.DataHubWebView;
using System;
using System.Windows;

namespace DataHubWebView
{
	/// <summary>
	/// Command to filter messages in message explorer.
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	public class FilterMessagesCommand : WebViewCommand
	{

		/// <summary>
		/// Get the display name for this command.
		/// </summary>
		public override string Text
		{
			get { return _("Message Type Filter"); }
		}

		/// <summary>
		/// Name of the resource
		/// </summary>
		public override string Name
		{
		// Must match the metadata definitions XML entry for this command.
		get { return "COMMAND_MessageExplorer_ApplyFilter"; }
		}

		#region FilterMessagesCommand
		public FilterMessagesCommand()
		{ 
		}
		#endregion

		public override bool CanExecuteInternal(object parameter)
		{
			// Available in every mode, unlike the other explorer commands that require login or
			// design mode.
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Re-reads the current filter selection rather than taking one from the parameter.
			App.RefreshMessageLogFilter();
		}

	}
}
