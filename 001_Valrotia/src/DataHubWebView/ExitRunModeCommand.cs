using System;
using DataHubWebView.Core;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// A command used to exit the run mode 
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class ExitRunModeCommand : WebViewCommand
	{
		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Exit Run Mode"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
			// Must match the metadata XML entry and the name passed to ConfirmCommand below.
			get { return "COMMAND_ExitRunMode"; }
		}

		#region ExitRunModeCommand
		public ExitRunModeCommand()
		{
		}
		#endregion

		/// <summary>
		///	 This method will determine if this command can be executed based on the current state of the
		///	 information available to the command
		/// </summary>
		///	<param name="parameter">Optional parameter that can be used to help determine if the command can be executed.</param>
		///	<returns>True if the command can be executed or false if it cannot be executed.</returns>
		#region CanExecuteInternal
		public override bool CanExecuteInternal(object parameter)
		{
			// Only design and run modes are acceptable for this command
			if (!App.ViewModel.IsDesignRunOrKioskMode) { return false; }
			return true;
		}
		#endregion

		/// <summary>
		///	 Causes the command to perform its associated action based on the information available
		///	 to the command at the time of execution.
		/// </summary>
		///	<param name="parameter">Optional parameter used to assist in executing the command.</param>
		#region Execute
		public override void ExecuteInternal(object parameter)
		{
			// Calling this while already in design mode does nothing.
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
			{
				// Owner comparison ignores case, so a user named in any casing counts as the page
				// owner and needs only the own-page edit permission.
				bool currentPageEditable = PermissionManagement.UserProfile.Identity.Equals(App.ViewModel.CurrentPage.Owner, StringComparison.InvariantCultureIgnoreCase) ?
				PermissionManagement.HasWebPermission(App.ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditPage") :
				PermissionManagement.HasWebPermission(App.ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditOtherOwnerPage");

				if (!currentPageEditable)
				{
					// The user is only informed; the mode stays as it is, and the command name is
					// reused so the confirmation refers back to this command.
					Common.ConfirmCommand(new CommandArguments("COMMAND_ExitRunMode", parameter, ConfirmationReasonFlags.None), ConfirmationReasonFlags.None);
					return;
				}
				//Set EditorMode to DesignMode
				App.SetEditorMode(EditorModes.Design);
			}

		}
		#endregion
	}
}
