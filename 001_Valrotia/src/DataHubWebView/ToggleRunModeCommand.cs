using System;

using DataHubWebView.Core;
using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	///	A command used to switch between run and design modes.
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_DesignMode")]
	[RequiresAnyWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ToggleRunModeCommand : WebViewCommand
	{
		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
			get { return "COMMAND_ToggleRunMode"; }
		}

		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Toggle Run Mode"); }
		}

		public ToggleRunModeCommand()
		{
		}

		public override bool CanExecuteInternal(object parameter)
		{
			// Only design and run modes are acceptable for this command
			if (!App.ViewModel.IsDesignRunOrKioskMode) { return false; }

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Run is the fallback when neither parameter type matches and the current mode is none
			// of design, run or kiosk.
			EditorModes mode = EditorModes.Run;
			if (parameter is EditorModes)
			{
				mode = (EditorModes)parameter;
			}
			else if (parameter is bool)
			{
				// True selects run and false selects design.
				mode = ((bool)parameter) ? EditorModes.Run : EditorModes.Design;
			}
			else if (App.ViewModel.CurrentEditorMode == EditorModes.Design)
			{
				mode = EditorModes.Run;
			}
			else if (App.ViewModel.CurrentEditorMode == EditorModes.Run || App.ViewModel.CurrentEditorMode == EditorModes.Kiosk)
			{
				mode = EditorModes.Design;
			}

			// Entering run mode needs no page edit check, so it returns before the ownership test.
			if (mode == EditorModes.Run)
			{
				App.SetEditorMode(EditorModes.Run);
				return;
			}

			// Any non-run target, including an explicit mode parameter, falls through to this
			// check and ends in design mode.
			bool currentPageEditable = App.ViewModel.CurrentPage == null || (PermissionManagement.UserProfile.Identity.Equals(App.ViewModel.CurrentPage.Owner, StringComparison.InvariantCultureIgnoreCase) ?
				PermissionManagement.HasWebPermission(App.ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditPage") :
				PermissionManagement.HasWebPermission(App.ViewModel.CurrentPage.GetPermissionContext(), "WebDesignMode_EditOtherOwnerPage"));

			if (!currentPageEditable)
			{
				// The user is only informed and the mode is left unchanged.
				Common.ConfirmCommand(new CommandArguments("COMMAND_ToggleRunMode", parameter, ConfirmationReasonFlags.None), ConfirmationReasonFlags.None);
				return;
			}

			App.SetEditorMode(EditorModes.Design);
		}

		protected override bool IsCommandPermitted()
		{
			// Base permission attributes still apply; the init setting can only remove the command
			// further.
			if (!base.IsCommandPermitted()) return false;

			return !InitParamSettings.DisableDesignMode;
		}
	}
}
