/*
 * Copies a text reference to the selected item of either the page properties explorer or the
 * property explorer onto the clipboard. Both CanExecuteInternal and ExecuteInternal parse the
 * parameter's string as an ExplorerComponent to choose which selection to read. The command is
 * enabled only in design mode on a page that App.IsPageEditable accepts.
 */
using System;
using System.Windows;

using Valrotia.DataHubWebView;

namespace DataHubWebView
{
	[WebViewCommand()]
	[RequiresAnyContextWebPermissions("WebDesignMode_EditPage", "WebDesignMode_EditOtherOwnerPage")]
	public class CopyAsReferenceCommand : WebViewCommand
	{
		public override string Text
		{
			get { return _("Copy Reference"); }
		}

		public override string Name
		{
			get { return "COMMAND_PropertyExplorer_CopyAsReference"; }
		}

		public override string Tooltip
		{
			get { return _("Copies a reference to this Parameter"); }
		}

		#region BindCommand
		public CopyAsReferenceCommand()
		{
		}
		#endregion


		public override bool CanExecuteInternal(object parameter)
		{
			ExplorerComponent cmp;
			// The TryParse result is not checked. When the text matches no member, cmp holds the
			// enum's default value. For a component other than the two explorers, the selection
			// check below does not apply.
			Enum.TryParse<ExplorerComponent>(parameter.ToString(), out cmp);
			// Only design mode is acceptable for this command
			if (App.ViewModel.CurrentEditorMode != EditorModes.Design)
				return false;

			// Needs a current selection
			if(        (cmp == ExplorerComponent.PagePropertiesExplorer && App.ViewModel.PagePropertiesSelectedItem == null)
					|| (cmp == ExplorerComponent.PropertyExplorer && App.ViewModel.PropertyExplorerSelectedItem == null)
			)
				return false;

			// Cannot set on page declarations or anything that is not editable in design mode
			if (!App.IsPageEditable(App.ViewModel.CurrentPage))
				return false;

			return true;
		}

		public override void ExecuteInternal(object parameter)
		{
			ExplorerComponent cmp;
			Enum.TryParse<ExplorerComponent>(parameter.ToString(), out cmp);
			// A page properties item gives GetPropertyNameReference and a property explorer item
			// gives GetParameterNameReference. Any other component, or a null selection, leaves
			// the clipboard unchanged.
			if (cmp == ExplorerComponent.PagePropertiesExplorer && App.ViewModel.PagePropertiesSelectedItem != null)
				Clipboard.SetText(App.ViewModel.PagePropertiesSelectedItem.GetPropertyNameReference());
			else if (cmp == ExplorerComponent.PropertyExplorer && App.ViewModel.PropertyExplorerSelectedItem != null)
				Clipboard.SetText(App.ViewModel.PropertyExplorerSelectedItem.GetParameterNameReference());
		}
	}
}
