namespace DataHubWebView
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using Valrotia.DataHubWebView;
    using Valrotia.DataHubWebView.Diagnostics;
    using static Valrotia.DataHubWebView.PermissionManagement;
    using DataHubWebView.Core;

    /// <summary>
    /// <para>Interaction logic for DialogSavePageAs.xaml.</para>
    /// </summary>
    public partial class DialogSavePageAs : BaseDialogUserControl
    {
		/// <summary>
		/// The view model logically containing all data for this view.
		/// </summary>
		private SavePageDialogViewModel mViewModel;

		/// <summary>
		/// The PageConfig (if any) of the page to save.
		/// </summary>
		private PageConfig mPageToSave;

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogSavePageAs"/> class.
        /// </summary>
        public DialogSavePageAs()
        {
            // This constructor leaves mViewModel null; every handler below reads it.
            this.InitializeComponent();
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="DialogSavePageAs"/> class.
		/// </summary>
		/// <param name="viewModel">The view model logically containing all data for this view.</param>
		public DialogSavePageAs(SavePageDialogViewModel viewModel)
		{
			this.InitializeComponent();
			this.mViewModel = viewModel;
		}

		/// <summary>
		/// <para>Event handler for the SelectionChanged event on the SavePageAsDataGrid.</para>
		/// <para>Stores the folder and file names of the selected page.</para>
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args, containing which page row was selected.</param>
		private void SavePageAsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The grid uses single selection, so more than one added row is only traced and the
			// first row is used.
			if (e.AddedItems.Count > 1)
			{
				Trace.TraceWarning("More than one row is included in AddedItems", true);
			}

			// An empty AddedItems, as when the selection is cleared, leaves the stored folder and
			// file untouched.
			if (e.AddedItems.Count > 0)
			{
				// Rows are assumed to be PageConfig items; any other item type makes pageConfig
				// null and the next line throws.
				PageConfig pageConfig = e.AddedItems[0] as PageConfig;
				this.mViewModel.FolderName = pageConfig.Folder;
				this.mViewModel.FolderDisplayName = pageConfig.FolderDisplayName;
				this.mViewModel.FileName = pageConfig.FileName;
				this.RefreshSavePageAsTargetFolderText();
			}
		}

		/// <summary>
		/// <para>Event handler for the SelectionChanged event on the SavePageAsTargetFolderComboBox.</para>
		/// <para>Stores the target folder and file names for display.</para>
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args, containing which combo box item was selected.</param>
		private void SavePageAsTargetFolder_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A null selection stores a null display name, which resolves to the personal pages
			// folder below.
			this.mViewModel.FolderDisplayName = this.SavePageAsTargetFolderComboBox.SelectedValue as string;
			// The display name maps back to a real folder through the grid rows, since the combo
			// box holds display names only.
			this.mViewModel.FolderName = this.GetFolderNameFromFolderDisplayName(this.mViewModel.FolderDisplayName);
			this.RefreshSavePageAsTargetFolderText();
		}

		/// <summary>
		/// Look up the FolderName for the selected display name in the grid.
		/// </summary>
		/// <param name="displayName">The FolderDisplayName of the item in question.</param>
		/// <returns>The FolderName corresponding to the input.</returns>
		private string GetFolderNameFromFolderDisplayName(string displayName)
		{
			CollectionView view = this.SavePageAsDataGrid.ItemsSource as CollectionView;
			// Fallback when no row matches, such as a new page or the My Pages entry with no pages
			// yet: the user's personal folder plus "/Pages".
			string folderName = UserProfile.PersonalFolder + @"/Pages";
			foreach (PageConfig config in view)
			{
				// Compares with ordinal, case-sensitive equality, and the first matching row wins.
				if (config.FolderDisplayName.Equals(displayName))
				{
					folderName = config.Folder;
					break;
				}
			}

			return folderName;
		}

		/// <summary>
		/// Refresh UI for display of Target Folder Name.
		/// </summary>
		private void RefreshSavePageAsTargetFolderText()
		{
			// Setting SelectedValue can raise the combo box selection handler again, which writes
			// the same values back.
			this.SavePageAsTargetFolderComboBox.SelectedValue = this.mViewModel.FolderDisplayName;
			this.SavePageAsTargetFolderComboBox.Text = this.mViewModel.FolderDisplayName;
			// A null file name shows as an empty box rather than keeping the old text.
			this.SavePageAsFileNameInputBox.Text = this.mViewModel.FileName != null ? this.mViewModel.FileName : string.Empty;
		}

		/// <summary>
		/// <para>Event handler for when the SavePageAsDataGrid loads (replacement for Page_Loaded).</para>
		/// <para>Initialize GroupDescriptions for the CollectionView.</para>
		/// </summary>
		/// <param name="sender">The data grid that raised the event.</param>
		/// <param name="e">The event arguments.</param>
		private void SavePageAsDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			CollectionView view = this.mViewModel.Pages as CollectionView;
			// My Pages is always added first, so it leads the folder list even when no page lives
			// there.
			this.mViewModel.TargetFolders.Add(ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages"));
			foreach (PageConfig config in view)
			{
				// Skipping duplicates keeps each folder display name listed once however many
				// pages share it.
				if (!this.mViewModel.TargetFolders.Contains(config.FolderDisplayName))
				{
					this.mViewModel.TargetFolders.Add(config.FolderDisplayName);
				}
			}
			
			this.SetDataGridColumnHeaders(sender as DataGrid, "COMMAND_SavePageAsDataGrid_ToggleGridColumnVisibility_");
			// Clearing first keeps repeated Loaded events from stacking folder groupings.
			view.GroupDescriptions.Clear();
			view.GroupDescriptions.Add(new PropertyGroupDescription("FolderDisplayName"));

			// Grab the async state so we can get access to the PageConfig of the page we were saving from.
			// We need this to seed the FilterText and UI selections.
			this.mPageToSave = (this.mViewModel?.CallbackObject as PopupDialogProperties)?.AsyncState as PageConfig;

			// Run through the CollectionView, find the matching PageConfig (if it exists)
			PageConfig config2 = null;
			// Matches by full name ignoring case; when there is no page to save, the name compared
			// is null and no row matches.
			foreach (PageConfig collectionViewItem in view)
			{
				if (collectionViewItem.FullName.Equals(this.mPageToSave?.FullName, StringComparison.InvariantCultureIgnoreCase))
				{
					config2 = collectionViewItem;
					break;
				}
			}

			if (config2 != null)
			{
				// Move the DataGrid to the correct PageConfig.
				Trace.TraceInformation($"Matching PageConfig found in ItemsSource (FileName={this.mPageToSave.FullName}).", true);
				// Makes the existing page current so the grid starts on the row being saved over.
				view.MoveCurrentTo(config2);
			}

			// Set the display name, file name and target folder name properties appropriately for the view.
			if (config2 != null)
			{
				// Page matches the DataGrid's existing items, use their properties.
				this.mViewModel.FolderDisplayName = config2.FolderDisplayName;
				this.mViewModel.FolderName = config2.Folder;
				this.mViewModel.FileName = config2.FileName;
			}
			else
			{
				// New page, set properties accordingly.
				this.mViewModel.FolderDisplayName = ResourceManagerHelper.GetResourceTextString("KEYWORD_MyPages");
				// Resolves the real folder for My Pages, falling back to the personal pages folder
				// when no row carries that display name.
				this.mViewModel.FolderName = this.GetFolderNameFromFolderDisplayName(this.mViewModel.FolderDisplayName);
				// A new page keeps its own file name if it has one, otherwise the box starts
				// empty.
				this.mViewModel.FileName = string.IsNullOrEmpty(this.mPageToSave?.FileName) ? string.Empty : this.mPageToSave.FileName;
			}

			// Pushes the chosen folder and file name into the combo box and text box, which are
			// not all bound to the model.
			this.RefreshSavePageAsTargetFolderText();
		}

		/// <summary>
		/// Iterate through the columns in a datagrid and use the header value (expected to be a string) as a key to look up a value in the resource
		/// pool.
		/// </summary>
		/// <param name="datagrid">The data grid whose headers to translate using the resource pool.</param>
		/// <param name="resourceKeyPrefix">The resource manager prefix to use when constructing the resource key.</param>
		private void SetDataGridColumnHeaders(DataGrid datagrid, string resourceKeyPrefix)
		{
			foreach (DataGridColumn column in datagrid.Columns)
			{
				DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
				if (boundColumn != null)
				{
					Binding binding = boundColumn.Binding as Binding;
					// Header keys are the prefix plus the binding path, for example the prefix
					// followed by FileName.
					string resourceKey = resourceKeyPrefix + binding.Path.Path;
					boundColumn.Header = ResourceManagerHelper.GetResourceCommandText(resourceKey, false);
				}
			}
		}

		/// <summary>
		/// Event handler for the FileNameInputBox Loaded event.
		/// </summary>
		/// <param name="sender">the sender.</param>
		/// <param name="e">Routed event args.</param>
		private void SavePageAsFileNameInputBox_Loaded(object sender, RoutedEventArgs e)
		{
			// The file name box takes focus on load, so its text is selected ready to overwrite.
			this.SavePageAsFileNameInputBox.Focus();
		}

		/// <summary>
		/// Event handler for the keyboard focus event on the user input textbox.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event args.</param>
		private void SavePageAsFileNameInputBox_GotKeyboardFocus(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).SelectAll();
		}

		/// <summary>
		/// Event handler for the mouse button event on the user input textbox.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The event args.</param>
		private void SavePageAsFileNameInputBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			TextBox textBoxSender = sender as TextBox;
			if (textBoxSender != null && !textBoxSender.IsKeyboardFocusWithin)
			{
				textBoxSender.Focus();
				// Handling the first click keeps the mouse from clearing the select-all done on
				// focus.
				e.Handled = true;
			}
		}
	}
}
