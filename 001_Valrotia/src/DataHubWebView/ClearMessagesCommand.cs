using Valrotia.DataHubWebView;
using System.Linq;
using System.Windows;

namespace DataHubWebView
{
	/// <summary>
	/// Command used to clear the messages from the log
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ClearMessagesCommand : WebViewCommand
	{
		/// <summary>
		/// Get the display name of the resource
		/// </summary>
		public override string Text
		{
			get { return _("Clear Messages"); }
		}

		/// <summary>
		/// Gets the name of the resource.
		/// </summary>
		public override string Name
		{
		get { return "COMMAND_MessageExplorer_ClearMessages"; }
		}

		/// <summary>
		/// Get the tooltip of the resource
		/// </summary>
		public override string Tooltip
		{
			get { return _("Clear all messages from the log that are allowed to be removed"); }
		}

		#region ClearFilterCommand
		public ClearMessagesCommand()
		{ 
		}
		#endregion

		public override bool CanExecuteInternal(object parameter)
		{
			// If the application isn't in design mode then make the menu item invisible.
			if (!App.ViewModel.IsLoginOrDesignMode)
			{
				return false;
			}
			// Clearing is offered only while the message explorer shows the Content category.
			return App.ViewModel.CurrentMessageExplorerFilterMessageCategory == MessageCategory.Content;

		}

		public override void ExecuteInternal(object parameter)
		{			
			// The parameter acts as a confirmation flag; a non-bool non-null value throws on the
			// cast, and false or null clears nothing.
			if (parameter != null && (bool)parameter)
			{
				App.ClearMessageLogByMessageCategory();
			}
		}

	}	
}
