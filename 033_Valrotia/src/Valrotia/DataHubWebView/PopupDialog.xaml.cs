/*
 * Code-behind for a modal popup whose content is one of several panels: security settings, input
 * box, text box, trace filter, list box, a save-page-as grid and an options grid. On load it moves
 * focus, after a delay, to the input control of the first visible panel. For save-page-as, the
 * grid's Loaded handler sets column headers and groups by folder. The grouping step fills the
 * folder combo box and picks the starting folder and filename from the PageConfig in Tag. The
 * three m_SavePageAs_ fields are shared state that selection handlers write and
 * RefreshSavePageAsTargetFolderText copies into the controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.DataHubWebView.Controls;
using Liquid;
using Microsoft.Maps.MapControl.Common;
using System.Windows.Input;

namespace Valrotia.DataHubWebView
{
	/// <summary>
	/// Shows a modal dialog hosted in a Liquid.Dialog control and handles the events of its content.
	/// </summary>
	public partial class PopupDialog : UserControl
	{
		/// <summary>
		/// DialogArgument is read when the options grid loads: it chooses the first column header
		/// and which category group stays expanded, so Parameters must be assigned before that grid
		/// loads.
		/// </summary>
		internal PopupDialogProperties Parameters;

		/// <summary>
		/// Current save target: written by the grid, combo box and group-header handlers and by the
		/// Tag match, and read only by RefreshSavePageAsTargetFolderText.
		/// </summary>
		string m_SavePageAs_TargetFolder;
		string m_SavePageAs_TargetFolderDisplayName;
		string m_SavePageAs_TargetFilename;

		/// <summary>
		/// The order of the checks sets priority: if more than one panel is visible, the earliest
		/// one in this chain gets focus.
		/// </summary>
		void PopupDialog_Loaded(object sender, RoutedEventArgs e)
		{
			Control controlToFocus;

			if (PopupDialogContentSecuritySettings.Visibility == Visibility.Visible)
			{
				controlToFocus = PopupDialogContentSecuritySettingsPassword;
			}
			else if (PopupDialogContentInputBox.Visibility == Visibility.Visible)
			{
				controlToFocus = PopupDialogContentInputBox;
			}
			else if (PopupDialogContentTextBox.Visibility == Visibility.Visible)
			{
				controlToFocus = PopupDialogContentTextBox;
			}
			else if (PopupDialogContentTraceFilterConfiguration.Visibility == Visibility.Visible)
			{
				// For the trace filter panel the filter text field gets focus, not the panel
				// itself.
				controlToFocus = PopupDialogContentTraceFilterText;
			}
			else if (PopupDialogContentListBox.Visibility == Visibility.Visible)
			{
				controlToFocus = PopupDialogContentListBox;
			}
			else
			{
				controlToFocus = null;
			}

			if (controlToFocus != null)
			{
				// Focus is queued through StaticDispatcher with a delay of 100 rather than set
				// directly inside Loaded.
				StaticDispatcher.BeginInvokeWithDelay(100, () =>
					{
						controlToFocus.Focus();
					});
			}
		}

		void SavePageAsDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			// Grid Loaded events also fire when this panel is hidden, so setup runs only for the
			// visible save-page-as panel.
			if (PopupDialogContentSavePageAsDataGrid.Visibility == Visibility.Visible)
			{
				DataGrid datagrid = sender as DataGrid;
				SetDataGridColumnHeaders(datagrid, "COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_");
				SetSavePageAsDataGridGrouping(GroupPagesBy.Folder);
			}
		}

		void SavePageAsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// One selected row is expected; if several arrive, a warning is logged and only the
			// first is used.
			if (e.AddedItems.Count > 1)
			{
				Trace.TraceWarning("More than one row is included in AddedItems", sendToDebugger: true);
			}
			if (e.AddedItems.Count > 0)
			{
				// The selected page's folder, display name and filename all become the save
				// target, so picking an existing row sets up an overwrite of that page.
				PageConfig page = e.AddedItems[0] as PageConfig;
				m_SavePageAs_TargetFolder = page.Folder;
				m_SavePageAs_TargetFolderDisplayName = page.FolderDisplayName;
				m_SavePageAs_TargetFilename = page.FileName;
				RefreshSavePageAsTargetFolderText();
			}
		}

		void SavePageAsDataGrid_LoadingRowGroup(object sender, DataGridRowGroupHeaderEventArgs e)
		{
			// handledEventsToo is true so the click still reaches this handler when the group
			// header has already marked the mouse-down as handled.
			e.RowGroupHeader.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(SavePageAsDataGrid_RowGroupHeader_MouseLeftButtonDown), handledEventsToo: true);
		}

		void SavePageAsDataGrid_UnloadingRowGroup(object sender, DataGridRowGroupHeaderEventArgs e)
		{
			// A new delegate built from the same instance and method compares equal, so this
			// removes the handler added when the group loaded.
			e.RowGroupHeader.RemoveHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(SavePageAsDataGrid_RowGroupHeader_MouseLeftButtonDown));
		}

		void SavePageAsDataGrid_RowGroupHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var datagridRow = sender as DataGridRowGroupHeader;
			if (datagridRow != null)
			{
				// The group name is treated as a folder display name. With grouping by Owner, no
				// page folder matches, the folder becomes null and is shown as empty. The filename
				// field is left unchanged.
				var cvg = datagridRow.DataContext as CollectionViewGroup;
				if (cvg != null && cvg.Name != null)
				{
					PopupDialogContentInputBox.Text = cvg.Name.ToString();
					m_SavePageAs_TargetFolderDisplayName = cvg.Name.ToString();
					m_SavePageAs_TargetFolder = GetFolderNameFromFolderDisplayName(m_SavePageAs_TargetFolderDisplayName);
					RefreshSavePageAsTargetFolderText();
				}
			}
		}

		void SavePageAsTargetFolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedValue is cast with as, so a non-string or cleared selection gives a null
			// display name and therefore a null folder.
			m_SavePageAs_TargetFolderDisplayName = PopupDialogContentSavePageAsTargetFolderComboBox.SelectedValue as string;
			m_SavePageAs_TargetFolder = GetFolderNameFromFolderDisplayName(m_SavePageAs_TargetFolderDisplayName);
			RefreshSavePageAsTargetFolderText();
		}

		/// <summary>
		/// Scans the unfiltered SourceCollection and returns the Folder of the first page whose
		/// display name matches. It returns null when no page matches, for example for the My Pages
		/// entry when no page lives there.
		/// </summary>
		string GetFolderNameFromFolderDisplayName(string displayName)
		{
			var collection = PopupDialogContentSavePageAsDataGrid.ItemsSource as PagedCollectionView;
			foreach (PageConfig page in collection.SourceCollection)
			{
				if (page.FolderDisplayName.Equals(displayName))
				{
					return page.Folder;
				}
			}
			return null;
		}

		void RefreshSavePageAsTargetFolderText()
		{
			// The heading is filled with the default text only when empty, so a heading set
			// elsewhere is kept.
			if (String.IsNullOrEmpty(PopupDialogContentSavePageAsTargetFolderTextBlock.Text))
			{
				PopupDialogContentSavePageAsTargetFolderTextBlock.Text = ResourceManagerHelper.GetResourceTextString("TEXT_SavePageAs");
			}
			PopupDialogContentSavePageAsTargetFolderComboBox.SelectedValue = m_SavePageAs_TargetFolderDisplayName;
			// Null target values are shown as empty text. The folder itself, not its display name,
			// is kept in PopupDialogContentUserData.
			PopupDialogContentInputBox.Text = m_SavePageAs_TargetFilename != null ? m_SavePageAs_TargetFilename : String.Empty;
			PopupDialogContentUserData.Text = m_SavePageAs_TargetFolder != null ? m_SavePageAs_TargetFolder : String.Empty;
		}
		
		void OptionsDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			if (PopupDialogContentOptionsDataGrid.Visibility == Visibility.Visible)
			{
				DataGrid datagrid = sender as DataGrid;
				SetDataGridColumnHeaders(datagrid, "COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_");

				// For the "ScriptCookies" argument the first column header gets its own resource
				// text, overriding the header set just above.
				if ((Parameters.DialogArgument is string) && ((string)Parameters.DialogArgument == "ScriptCookies"))
				{
					(datagrid.Columns[0]).Header = ResourceManagerHelper.GetResourceCommandText("COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_ScriptCookies", false);
				}

				SetOptionsDataGridGrouping(GroupOptionsBy.Category);
				// Any string argument is also treated as a category key, so the matching group
				// stays expanded and all others collapse.
				if (Parameters.DialogArgument is string)
				{
					SetOptionsDataGridGroupFocus(sender as DataGrid, Parameters.DialogArgument.ToString());
				}
			}
		}

		void OptionsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		void PopupDialogContentInputBox_GotFocus(object sender, RoutedEventArgs e)
		{
			TextBox textbox = sender as TextBox;
			// Selecting all text on focus lets typing replace the existing value.
			textbox.SelectAll();
		}

		/// <summary>
		/// Traverse the columns of the <paramref name="datagrid"/> and set the column header from the resource string for the column binding Paths.
		/// </summary>
		/// <param name="datagrid">The DataGrid whose column headers are to be set.</param>
		/// <param name="resourceKeyPrefix">The prefix key value usesd to retrieve the display string for the column header.</param>
		void SetDataGridColumnHeaders(DataGrid datagrid, string resourceKeyPrefix)
		{
			// Only bound columns are labelled; template and other columns keep their XAML header.
			// For example, with the save-page-as prefix, a column bound to FileName looks up
			// "COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_FileName".
			foreach (DataGridColumn column in datagrid.Columns)
			{
				var textcolumn = column as DataGridBoundColumn;
				if (textcolumn != null)
				{
					var key = resourceKeyPrefix + textcolumn.Binding.Path.Path;
					textcolumn.Header = ResourceManagerHelper.GetResourceCommandText(key, false);
				}
			}
		}

		/// <summary>
		/// Set the behavior of the DataGrid's grouping of rows
		/// </summary>
		/// <param name="groupby">The selection criteria for grouping rows in the DataGrid.</param>
		void SetSavePageAsDataGridGrouping(GroupPagesBy groupby)
		{
			DataGrid datagrid = PopupDialogContentSavePageAsDataGrid;

			var cvc = datagrid.ItemsSource as PagedCollectionView;

			// The page being saved must be in Tag; without it the target fields and combo box are
			// left untouched.
			var page = this.Tag as PageConfig;
			if (page == null)
			{
				Trace.TraceError("Unable to process SavePageAs dialog. PopupDialog.Tag is null.", sendToDebugger: true);
				return;
			}

			if (cvc == null)
			{
				Trace.TraceWarning(String.Format("{0}.ItemsSource has not been initialized.", datagrid.Name), sendToDebugger: true);
				return;
			}

			// The combo box list starts with the My Pages text, followed by each distinct folder
			// display name in view order. A folder already in the list, including My Pages itself,
			// is not added twice.
			var targetFolders = new List<string>();
			targetFolders.Add(ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages"));

			foreach (PageConfig navPage in cvc)
			{
				if (!targetFolders.Contains(navPage.FolderDisplayName))
				{
					targetFolders.Add(navPage.FolderDisplayName);
				}
			}
			PopupDialogContentSavePageAsTargetFolderComboBox.ItemsSource = targetFolders;

			PageConfig matchingPage = null;
			// The first page with the same FullName as the page being saved becomes the starting
			// target.
			foreach (PageConfig navPage in cvc)
			{
				if (navPage.FullName == page.FullName)
				{
					matchingPage = navPage;
					break;
				}
			}
			if (matchingPage != null)
			{
				Trace.TraceInformation(String.Format("Matching PageConfig found in ItemsSource (FileName={0}).", page.FullName), sendToDebugger: true);

				// Makes the existing page the view's current item, so that entry is current when
				// the dialog opens.
				cvc.MoveCurrentTo(matchingPage);

				m_SavePageAs_TargetFolderDisplayName = matchingPage.FolderDisplayName;
				m_SavePageAs_TargetFolder = matchingPage.Folder;
				m_SavePageAs_TargetFilename = matchingPage.FileName;
			}
			else
			{
				Trace.TraceInformation(String.Format("No matching PageConfig found in ItemsSource (FileName={0}).", page.FullName), sendToDebugger: true);

				// Switch to default "My Pages" folder
				cvc.MoveCurrentToPosition(-1);

				m_SavePageAs_TargetFolderDisplayName = ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages");
				m_SavePageAs_TargetFolder = GetFolderNameFromFolderDisplayName(m_SavePageAs_TargetFolderDisplayName);
				// The page's own filename is kept as the proposed name, with null shown as empty.
				m_SavePageAs_TargetFilename = string.IsNullOrEmpty(page.FileName) ? String.Empty : page.FileName; 
			}
			// The target is refreshed before the CanGroup check, so the controls are filled even
			// when grouping cannot be applied.
			RefreshSavePageAsTargetFolderText();

			if (!cvc.CanGroup)
			{
				Trace.TraceWarning(String.Format("{0}.ItemsSource has not been initialized.", datagrid.Name), sendToDebugger: true);
				return;
			}

			// Clearing first keeps repeated calls from stacking group levels. Header styles apply
			// by level, so the first style is used for the outer group and the second for the
			// inner one.
			cvc.GroupDescriptions.Clear();
			datagrid.RowGroupHeaderStyles.Clear();

			Style outerGroupHeaderStyle = (Style)datagrid.Resources["PopupDialogSavePageAsOuterGroupHeaderStyle"];
			Style innerGroupHeaderStyle = (Style)datagrid.Resources["PopupDialogSavePageAsInnerGroupHeaderStyle"];
			switch (groupby)
			{
				// Unknown values fall through with grouping cleared, which has the same effect as
				// None.
				default:
					break;

				// Hierarchal grouping
				case GroupPagesBy.WorkbookAndPage:
					// Groups by Owner first, then by folder display name within each owner.
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));

					datagrid.RowGroupHeaderStyles.Add(outerGroupHeaderStyle);
					datagrid.RowGroupHeaderStyles.Add(innerGroupHeaderStyle);
					break;

				// Hierarchal grouping
				case GroupPagesBy.FolderAndOwner:
					// Groups by folder first, then by owner within each folder.
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));

					datagrid.RowGroupHeaderStyles.Add(outerGroupHeaderStyle);
					datagrid.RowGroupHeaderStyles.Add(innerGroupHeaderStyle);
					break;

				case GroupPagesBy.Owner:
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("Owner"));
					datagrid.RowGroupHeaderStyles.Add(outerGroupHeaderStyle);
					break;

				case GroupPagesBy.Folder:
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));
					datagrid.RowGroupHeaderStyles.Add(outerGroupHeaderStyle);
					break;

				case GroupPagesBy.None:
					// The grid is displayed ungrouped.
					return;
			}
		}

		void SetOptionsDataGridGrouping(GroupOptionsBy groupby)
		{
			DataGrid datagrid = PopupDialogContentOptionsDataGrid;

			var cvc = datagrid.ItemsSource as PagedCollectionView;
			// Grouping is skipped, with a warning, when the source is not a PagedCollectionView or
			// cannot group.
			if (cvc == null || !cvc.CanGroup)
			{
				Trace.TraceWarning(String.Format("{0}.ItemsSource has not been initialized.", datagrid.Name), sendToDebugger: true);
				return;
			}

			cvc.GroupDescriptions.Clear();

			datagrid.RowGroupHeaderStyles.Clear();
			Style optionsGroupHeaderStyle = (Style)datagrid.Resources["PopupDialogOptionsCategoryGroupHeaderStyle"];

			switch (groupby)
			{
				case GroupOptionsBy.None:
					break;

				case GroupOptionsBy.Category:
					cvc.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
					datagrid.RowGroupHeaderStyles.Add(optionsGroupHeaderStyle);
					break;
			}
		}

		/// <summary>
		/// Collapses every category group except the one named by categoryKey. A group is kept open
		/// when its name matches either the OPTIONCATEGORY_ or the KNOWNOPTIONCATEGORY_ resource
		/// text for that key.
		/// </summary>
		void SetOptionsDataGridGroupFocus(DataGrid datagrid, string categoryKey)
		{
			if (String.IsNullOrEmpty(categoryKey))
			{
				return;
			}

			var cvc = datagrid.ItemsSource as PagedCollectionView;
			if (cvc == null)
			{
				return;
			}

			// Any exception during the pass, including a null Groups list, is swallowed, so the
			// grid stays as it is.
			try
			{
				foreach (CollectionViewGroup group in (cvc.Groups as ReadOnlyObservableCollection<object>))
				{
					if ((group.Name.ToString() != ResourceManagerHelper.GetResourceTextString("OPTIONCATEGORY_" + categoryKey))
						&& (group.Name.ToString() != ResourceManagerHelper.GetResourceTextString("KNOWNOPTIONCATEGORY_" + categoryKey)))
					{				
						// Each group is scrolled into view before it is collapsed.
						datagrid.ScrollIntoView(group, null);
						datagrid.CollapseRowGroup(group, true);
					}
				}
			}
			catch
			{
			}
		}

		void PopupDialogContentTraceFilterContainsText_Checked(object sender, RoutedEventArgs e)
		{
			// Checking "contains text" enables the filter field and focuses it so the user can
			// type straight away; unchecking disables it again.
			PopupDialogContentTraceFilterText.IsEnabled = true;
			PopupDialogContentTraceFilterText.Focus();
		}

		void PopupDialogContentTraceFilterContainsText_Unchecked(object sender, RoutedEventArgs e)
		{
			PopupDialogContentTraceFilterText.IsEnabled = false;
		}

		void PopupDialogContentTraceFilterText_GotFocus(object sender, RoutedEventArgs e)
		{
			PopupDialogContentTraceFilterText.SelectAll();
		}

        void PropertyEditorContainer_ExpandedEditorVisibilityChangeRequested(object sender, EventArgs e)
        {
            // Events from any other sender or with other argument types are ignored.
            var container = sender as PropertyEditorContainer;
            
            var args = e as VisibilityChangedEventArgs;
            if (container == null || args == null)
            {
                return;
            }

            // When the expanded editor asks to become hidden, the whole dialog closes with the No
            // result.
            if (args.Visibility != System.Windows.Visibility.Visible)
            {
                LiquidDialog.Close(DialogButtons.No);
            }
        }

		/// <summary>
		/// Request navigation to the help page stored in this button's Tag.
		/// </summary>
		/// <param name="sender">The clicked button.</param>
		/// <param name="e">Unused event arguments.</param>
		private void PopupDialogHelpButton_Click(object sender, EventArgs e)
		{
			// Navigate to a page
			string uriString = PopupDialogHelpButton.Tag as string;
			// A null or empty Tag is ignored. Otherwise the URL goes to the root visual, cast to
			// IApplication, as a COMMAND_NavigateToUrl request.
			if ((uriString != null) && (uriString.Length > 0))
			{
				((IApplication)Application.Current.RootVisual).RequestCommand(this, new CommandRequestedEventArgs("COMMAND_NavigateToUrl", uriString));
			}
		}
	}
}
