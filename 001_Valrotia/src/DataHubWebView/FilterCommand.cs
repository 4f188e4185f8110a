using Valrotia.DataHubWebView;
using System.Windows;

namespace DataHubWebView
{
	/// <summary>
	///  Base class for all filter commands
	/// </summary>
	public abstract class FilterCommand : WebViewCommand
	{
		/// <summary>
		/// Explorer component type
		/// </summary>
		public abstract ExplorerComponent Cmp { get; }

		/// <summary>
		/// Property for clearing the filter.
		/// </summary>
		public abstract bool ClearFilter { get; }		

		#region FilterCommand
		/// <summary>
		/// Subclasses pick the panel through Cmp and whether to clear through ClearFilter; Execute
		/// passes both on unchanged.
		/// </summary>
		public FilterCommand()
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
			// If the application isn't in design mode then make the menu item invisible.
			if (!App.ViewModel.IsLoginOrDesignMode)
			{
				// Filtering is offered only in login or design mode.
				return false;
			}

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
			// Both values come from the subclass, so one Execute serves apply and clear for every
			// panel.
			App.ExplorerApplyFilter(Cmp, ClearFilter);			
		}
		#endregion		
	}
}
