using Valrotia.DataHubWebView;


namespace DataHubWebView
{
	/// <summary>
	/// A command used to enter into the run mode 
	/// </summary>
	[WebViewCommand()]
	[RequiresAllDataHubPermissions("WebView_RunMode")]
	[RequiresAnyWebPermissions("WebRunMode_ViewPage", "WebRunMode_ViewOtherOwnerPage")]
	[RequiresControlRequestablePermission]
	public class EnterRunModeCommand : WebViewCommand
	{
		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
			// This string must match the command entry in the metadata definitions XML; renaming
			// it here alone unbinds the command.
			get { return "COMMAND_EnterRunMode"; }
		}

		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Enter Run Mode"); }
		}

		#region EnterRunModeCommand
		public EnterRunModeCommand()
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
			// Design mode passes too, so the menu item stays available from design and Execute
			// does the switch.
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
			// Kiosk already counts as running, so entering run mode from kiosk leaves kiosk view
			// in place instead of dropping back to plain run mode.
			if (App.ViewModel.CurrentEditorMode != EditorModes.Run && App.ViewModel.CurrentEditorMode != EditorModes.Kiosk)
			{
				App.SetEditorMode(EditorModes.Run);
			}
			
		}
		#endregion
	}
}
