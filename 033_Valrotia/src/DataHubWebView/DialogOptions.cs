namespace DataHubWebView
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using DataHubWebView.Core;
    using Valrotia.Helper;
    using Valrotia.DataHubWebView;
    using OptionAttribute = Valrotia.DataHubWebView.OptionAttribute;

    /// <summary>
    /// <para>Interaction logic for DialogOptions.xaml.</para>
    /// </summary>
    public partial class DialogOptions : BaseDialogUserControl
    {
        /// <summary>
        /// The OptionsDialogViewModel backing this view.
        /// </summary>
        private OptionsDialogViewModel mViewModel;


        /// <summary>Initializes a new instance of the <see cref="DialogOptions"/> class.</summary>
        public DialogOptions()
        {
            // This constructor leaves the view model and all three commands null; the Loaded
            // handler and the buttons need the other constructor.
            this.InitializeComponent();
        }

        /// <summary>Initializes a new instance of the <see cref="DialogOptions"/> class.</summary>
        /// <param name="model">The OptionsDialogViewModel to use as this instance's model.</param>
        public DialogOptions(OptionsDialogViewModel model)
        {
            this.InitializeComponent();
            this.mViewModel = model;

            // The reset callback runs before the window closes and receives the model; a null
            // callback is skipped and the dialog still closes.
            this.ResetCommand = new RelayCommand( () =>
            {
                model.ResetCallback?.Invoke(model);
                this.DialogWindow.Close();
            });

            this.ExpandOptionsCommand = new RelayCommand(() =>
			{
				// Expanders exist only for groups already realised in the visual tree, so only
				// those groups are expanded.
				IEnumerable<Expander> containedExpanders = this.PopupDialogContentOptionsDataGrid.GetVisualChildren<Expander>();
				foreach (Expander selectedExpander in containedExpanders)
				{
					selectedExpander.IsExpanded = true;
				}
			});

			// Mirrors the expand command, setting the same realised expanders to collapsed.
			this.CollapseOptionsCommand = new RelayCommand(() =>
			{
				IEnumerable<Expander> containedExpanders = this.PopupDialogContentOptionsDataGrid.GetVisualChildren<Expander>();
				foreach (Expander selectedExpander in containedExpanders)
				{
					selectedExpander.IsExpanded = false;
				}
			});
        }

        /// <summary>Gets the Reset button command.</summary>
        /// <value>The Reset button command, if initialized.</value>
        public ICommand ResetCommand { get; private set; }

        /// <summary>Gets the command that expands all option groups.</summary>
        /// <value>The expand options command, if initialized.</value>
        public ICommand ExpandOptionsCommand { get; private set; }

		/// <summary>Gets the command that collapses all option groups.</summary>
		/// <value>The collapse options command, if initialized.</value>
		public ICommand CollapseOptionsCommand { get; private set; }

		/// <summary>
		/// <para>Event handler for the SelectionChanged event on each of the PopupDialogContentOptionsDataGrid controls.</para>
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args, containing which item was added/removed from the selection set.</param>
		private void PopupDialogContentOptionsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

		/// <summary>
		/// Event handler for when the PopupDialogContentOptionsDataGrid loads (replacement for Page_Loaded).
		/// </summary>
		/// <param name="sender">The data grid that raised the event.</param>
		/// <param name="e">The event arguments.</param>
		private void PopupDialogContentOptionsDataGrid_Loaded(object sender, RoutedEventArgs e)
		{
			// Assumes Options is a CollectionView and that mViewModel is set; otherwise the code
			// below throws.
			CollectionView options = this.mViewModel.Options as CollectionView;
			DataGrid datagrid = sender as DataGrid;
			
			// Headers are looked up from the prefix plus each column's binding path, for example
			// the prefix followed by Label or Value.
			SetDataGridColumnHeaders(datagrid, "COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_");
			// When every option belongs to the ScriptCookies category, the first column gets its
			// own header in place of the generic one.
			if (options.SourceCollection.OfType<OptionAttribute>().All(x => x.CategoryKey.Equals("ScriptCookies", StringComparison.InvariantCultureIgnoreCase)))
			{
				datagrid.Columns[0].Header = ResourceManagerHelper.GetResourceCommandText("COMMAND_OptionsDataGrid_ToggleGridColumnVisibility_ScriptCookies", false);
			}
			// Clearing first keeps repeated Loaded events from adding the Category grouping more
			// than once.
			options.GroupDescriptions.Clear();
			options.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
		}

		/// <summary>
		/// <para>Iterate through the columns in a datagrid and use the header value (expected to be a string) as a key to look up a value in the resource
		/// pool.</para>
		/// <para>Replace the string resource with the value from the resource pool, if any.</para>
		/// </summary>
		/// <param name="datagrid">The data grid whose headers to translate using the resource pool.</param>
		/// <param name="resourceKeyPrefix">The resource manager prefix to use when constructing the resource key.</param>
		private void SetDataGridColumnHeaders(DataGrid datagrid, string resourceKeyPrefix)
		{
			foreach (DataGridColumn column in datagrid.Columns)
			{
				// Columns not derived from DataGridBoundColumn have no binding path and keep their
				// headers.
				DataGridBoundColumn boundColumn = column as DataGridBoundColumn;
				if (boundColumn != null)
				{
					Binding binding = boundColumn.Binding as Binding;
					// Assumes every bound column uses a plain Binding with a path; any other
					// binding type leaves binding null.
					string resourceKey = resourceKeyPrefix + binding.Path.Path;
					boundColumn.Header = ResourceManagerHelper.GetResourceCommandText(resourceKey, false);
				}
			}
		}
    }
}
