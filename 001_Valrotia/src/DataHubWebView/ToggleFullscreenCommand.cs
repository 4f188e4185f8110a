using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	/// <summary>
	/// A command used to toggle full screen mode
	/// </summary>
	[WebViewCommand()]
	public class ToggleFullScreenCommand : WebViewCommand
	{
		/// <summary>
		///  Gets the display name for this command
		/// </summary>
		public override string Text
		{
			get { return _("Toggle Full Screen"); }
		}

		/// <summary>
		/// Gets the name with which this command is associated in the metadata definitions XML
		/// </summary>
		public override string Name
		{
			get { return "COMMAND_ToggleFullscreen"; }
		}

		#region ToggleFullScreenCommand
		public ToggleFullScreenCommand()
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
			// Checked first so the command is unavailable in every mode when full screen in run
			// mode is turned off.
			if (!App.ViewModel.UseFullScreenInRunMode)
			{
				return false;
			}
			// Only run and kiosk modes are acceptable for this command
			if (App.ViewModel.CurrentEditorMode != EditorModes.Run && App.ViewModel.CurrentEditorMode != EditorModes.Kiosk)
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
			// Toggles rather than sets, so two executions return the window to its previous state.
			App.ToggleFullscreen();
		}
		#endregion

		/// <summary>
		/// No permission is required; the mode and setting checks in CanExecuteInternal are the
		/// only gates.
		/// </summary>
		protected override bool IsCommandPermitted()
		{
			return true;
		}
	}
}
