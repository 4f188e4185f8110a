using System.Collections.Generic;

using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	[WebViewCommand()]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class ClearBindingExpressionsCommand : WebViewCommand
	{
		public override string Text
		{
			get { return _("Clear Expressions"); }
		}

		public override string Name
		{
			get { return "COMMAND_PropertyExplorer_ClearBindingExpressions"; }
		}

		public ClearBindingExpressionsCommand()
		{
		}

		public override bool CanExecuteInternal(object parameter)
		{
			// Only design mode is acceptable for this command
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			// Needs a current selection
			if (App.ViewModel.PropertyExplorerSelectedItem == null)
				return false;

			// Read-only properties, or ones whose editor starts read-only, cannot have their
			// expressions cleared.
			if (App.ViewModel.PropertyExplorerSelectedItem.IsReadOnly || App.ViewModel.PropertyExplorerSelectedItem.InitializeEditorToReadOnly)
				return false;

			// Cannot set on page declarations or anything that is not editable in design mode
			if (!App.IsPageEditable(App.ViewModel.CurrentPage))
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			// Only this first call is guarded against a null selection; the block below reads the
			// selection again.
			if (App.ViewModel.PropertyExplorerSelectedItem != null)
				App.ViewModel.PropertyExplorerSelectedItem.ClearAllBindingExpressions();

			// The collection editor needs its list resurrected if it has been nullified by an expression
			if (App.ViewModel.PropertyExplorerSelectedItem.Value is System.Collections.ICollection &&
				App.ViewModel.PropertyExplorerSelectedItem.EditorType != "builder" &&
				PropertyEditorHelper.GetPropertyEditor(App.ViewModel.PropertyExplorerSelectedItem, PropertyEditorPurposes.ValueExpanded) == null)
			{
				// Restores the default so the collection editor has a list again after an
				// expression left the value empty.
				App.ViewModel.PropertyExplorerSelectedItem.Value = App.ViewModel.PropertyExplorerSelectedItem.Default;
			}
		}
	}
}
