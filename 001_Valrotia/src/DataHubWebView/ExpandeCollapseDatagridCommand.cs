using Valrotia.DataHubWebView;
using System.Windows;

namespace DataHubWebView
{
	/// <summary>
	/// Base class for expand and collapse commands
	/// </summary>
	public abstract class ExpandeCollapseDatagridCommand : WebViewCommand
	{
		/// <summary>
		/// Explorer component, table.
		/// </summary>
		protected abstract ExplorerComponent Cmp { get; }

		/// <summary>
		/// Indicates wether to expand or not.
		/// </summary>
		protected abstract bool Expand { get; }

		#region ExpandeCollapseDatagridCommand
		/// <summary>
		/// Subclasses fix the panel through Cmp and the direction through Expand.
		/// </summary>
		public ExpandeCollapseDatagridCommand()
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
			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// A parameter names one group to expand or collapse; without one the whole grid is
			// affected.
			if (parameter != null)
			{
				// The parameter is turned into a string, so any object naming the group works.
				App.ExpandCollapseDatagridGroup(Cmp, parameter.ToString(), Expand);
			}
			else
			{
				App.ExpandCollapseDatagrid(Cmp, Expand);
			}
		}
	}
}
