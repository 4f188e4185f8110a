using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// A command used to kiosk and non kiosk view 
	/// </summary>
	[WebViewCommand()]
	[RequiresControlRequestablePermission]
	public class ToggleKioskViewCommand : WebViewCommand
	{
		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Toggle Kiosk View"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
			get { return "COMMAND_ToggleKioskView"; }
		}

		#region ToggleKioskViewCommand
		public ToggleKioskViewCommand()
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
			// Only run and kiosk modes are acceptable for this command
			if (App.ViewModel.CurrentEditorMode != EditorModes.Run && App.ViewModel.CurrentEditorMode != EditorModes.Kiosk)
				return false;

			// If the Kiosk View in the configration is true, then Toogle Kiosk Mode is not allowed.
			if(InitParamSettings.UseKioskView)
				return false;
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
			// Kiosk is the fallback when the parameter is neither a mode nor a bool and the
			// current mode is neither run nor kiosk.
			EditorModes mode = EditorModes.Kiosk;
			// An explicit EditorModes parameter wins over the current mode, so the same command
			// can force a given view.
			if (parameter is EditorModes)
			{
				mode = (EditorModes)parameter;
			}
			else if (parameter is bool)
			{
				// True selects kiosk and false selects run.
				mode = ((bool)parameter) ? EditorModes.Kiosk : EditorModes.Run;
			}
			else if (App.ViewModel.CurrentEditorMode == EditorModes.Run)
			{
				mode = EditorModes.Kiosk;
			}
			else if (App.ViewModel.CurrentEditorMode == EditorModes.Kiosk)
			{
				mode = EditorModes.Run;
			}

			// Guards against an EditorModes parameter naming design or another mode, which this
			// command never applies.
			if (mode == EditorModes.Run || mode == EditorModes.Kiosk)
			{
				App.SetEditorMode(mode);
			}
		}

		
		#endregion

		protected override bool IsCommandPermitted()
		{
			// Returning true here skips the base permission attributes; only
			// RequiresControlRequestablePermission and the mode checks apply.
			return true;	// Other checks should ensure that this is valid
		}
	}
}
