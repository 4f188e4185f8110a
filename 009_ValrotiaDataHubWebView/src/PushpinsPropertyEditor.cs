/*
 * An expanded property editor for a list of pushpins that is stored as an encoded string value.
 * Value_Changed decodes the string into Pushpins, and UpdateEditorControls fills
 * PushpinsInDataGrid with clones that the grid shows, so Add, Remove and cell edits work only on
 * that working copy. OK and Apply call SaveChangesToPushpins, which copies each row's color back
 * into its item, refills Pushpins with clones and writes the encoded list to the parameter. The
 * grid, buttons and their handlers exist only after OnApplyTemplate has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// PushpinsPropertyEditor.
    /// </summary>
    [PropertyEditorType("pushpins")]
    public class PushpinsPropertyEditor : ExpandedPropertyEditor, IPropertyEditorParameterAwareness
    {
        private System.Windows.Controls.DataGrid PushpinsDataGrid;

        private System.Windows.Controls.DataGridColumn PushpinColorDataGridColumn;

        /// <summary>
        /// The committed list, decoded from Value. Value_Changed replaces it, and each save clears
        /// and refills it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PushpinItem> Pushpins;

        /// <summary>
        /// The working copy bound to the grid. It holds clones, so grid edits do not touch the
        /// items in Pushpins until a save copies them back.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<PushpinItem> PushpinsInDataGrid;

        private System.Windows.Controls.Button AddButton;

        private System.Windows.Controls.Button RemoveButton;
        /// <summary>
        /// Kept in a field so that a read-only state set before the template exists can be applied
        /// again in OnApplyTemplate.
        /// </summary>
        private bool m_IsReadOnly;
        private Parameter m_Parameter;
        /// <summary>
        /// Looked up when Parameter is set. AddButton_Click uses its value as the color for new
        /// rows when that value is a Color.
        /// </summary>
        private Parameter m_DefaultPushpinColorParameter;

        /// <summary>
        /// Finds and configures all control related properties and events.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply parts with these names, because the lines that follow use
            // them without a null check.
            PushpinsDataGrid = GetTemplateChild("PushpinsDataGrid") as System.Windows.Controls.DataGrid;

            PushpinColorDataGridColumn = GetTemplateChild("PushpinColorDataGridColumn") as System.Windows.Controls.DataGridColumn;

            PushpinsDataGrid.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(PushpinsDataGrid_SelectionChanged);

            PushpinsDataGrid.Loaded += new System.Windows.RoutedEventHandler(PushpinsDataGrid_Loaded);

            PushpinsDataGrid.LoadingRow += new EventHandler<DataGridRowEventArgs>(PushpinsDataGrid_LoadingRow);

            AddButton = GetTemplateChild("AddButton") as System.Windows.Controls.Button;

            AddButton.Click += new System.Windows.RoutedEventHandler(AddButton_Click);

            RemoveButton = GetTemplateChild("RemoveButton") as System.Windows.Controls.Button;

            RemoveButton.Click += new System.Windows.RoutedEventHandler(RemoveButton_Click);

            // Remove starts disabled. It becomes enabled only through SelectionChanged once a row
            // is selected.
            AddButton.IsEnabled = true;

            RemoveButton.IsEnabled = false;

            // The IsReadOnly setter changes the buttons only when the grid exists, so a value set
            // earlier is applied here.
            if (m_IsReadOnly)
            {
                IsReadOnly = true;
            }

            this.FireBindingRequested(this);
        }

        /// <summary>
        /// Gets the dynamic element parameter.
        /// </summary>
        Parameter IPropertyEditorParameterAwareness.Parameter
        {
            get
            {
                return m_Parameter;
            }

            set
            {
                m_Parameter = value;
                // The configuration is the parameter's grandparent. The default color parameter is
                // read from the content of the user control that hosts the dynamic element. If any
                // link in that chain is null, the previous default color parameter is kept.
                if ((m_Parameter != null) && (m_Parameter.Parent != null))
                {
                    EditableObjectConfig configuration = m_Parameter.Parent.Parent;
                    if ((configuration != null) && (configuration.DynamicElement != null) && (configuration.DynamicElement.ControlContainer != null))
                    {
                        UserControl user = (configuration.DynamicElement.ControlContainer as ContentControl).Content as UserControl;
                        if ((user != null) && (user.Content != null))
                        {
                            m_DefaultPushpinColorParameter = configuration.GetParameter(user.Content as DependencyObject, "DefaultPushpinColor");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a property editor should bind to the
        /// property normally or uses MultiBinding.
        /// </summary>
        bool IPropertyEditorParameterAwareness.BindNormally
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Get or Set the InitalizationString used to setup the type specific properties of the editor.
        /// </summary>
        public override string InitializationString
        {
            get
            {
                // This editor has no type-specific setup string. Get returns null and set ignores
                // its value.
                return null;
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the InitializationString is in read-only mode. If true, 
        /// the editor cannot modify the value of the string via the property shell window.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return m_IsReadOnly;
            }

            set
            {
                m_IsReadOnly = value;

                // A null grid means the template has not been applied and the buttons do not exist
                // yet. In that case only the field changes. Cancel stays enabled in both states.
                if (PushpinsDataGrid != null)
                {
                    AddButton.IsEnabled = !m_IsReadOnly;
                    RemoveButton.IsEnabled = !m_IsReadOnly;

                    OKButton.IsEnabled = !m_IsReadOnly;
                    CancelButton.IsEnabled = true;

                    ApplyButton.IsEnabled = !m_IsReadOnly;
                }
            }
        }

        /// <summary>
        /// Called when the property value has changed.
        /// </summary>
        public override void Value_Changed()
        {
            // Every value change rebuilds the working copy from the decoded list, so grid edits
            // that were not saved are dropped.
            Pushpins = PushpinItem.DecodePushpins(Value as string);
            UpdateEditorControls();
        }

        #region Event Handlers

        /// <summary>
        /// Handler for 'SelectionChanged' event for 'PushpinsDataGrid'.
        /// </summary>
        private void PushpinsDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Remove follows the selection. It is enabled exactly while a row is selected.
            RemoveButton.IsEnabled = PushpinsDataGrid.SelectedItem != null;
        }

        /// <summary>
        /// Handler for 'Loaded' event for 'PushpinsDataGrid'.
        /// </summary>
        private void PushpinsDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void PushpinsDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            FrameworkElement cell = PushpinColorDataGridColumn.GetCellContent(e.Row);

            // Applying the row template first generates the cell content, so the second lookup can
            // find the color editor.
            e.Row.ApplyTemplate();

            cell = PushpinColorDataGridColumn.GetCellContent(e.Row);

            // The handler is detached and then attached again, so a row editor that is loaded more
            // than once still holds only one subscription.
            if (cell is ColorListPropertyEditor)
            {
                (cell as ColorListPropertyEditor).BindingRequested -= ColorListPropertyEditor_BindingRequested;

                (cell as ColorListPropertyEditor).BindingRequested += ColorListPropertyEditor_BindingRequested;
            }
        }

        /// <summary>
        /// Fills a row's color editor from its PushpinItem. The item is found through the
        /// DataContext of the DataGridCell that hosts the editor.
        /// </summary>
        private void ColorListPropertyEditor_BindingRequested(object sender, EventArgs e)
        {
            ColorListPropertyEditor editor = sender as ColorListPropertyEditor;

            if (editor != null)
            {
                DataGridCell cell = editor.Parent as DataGridCell;

                if (cell != null)
                {
                    editor.Value = (cell.DataContext as PushpinItem).Color;
                }
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // The color comes from the default color parameter when its value is a Color.
            // Otherwise it falls back to PushpinItem.DefaultColor.
            Color color = PushpinItem.DefaultColor;

            if (m_DefaultPushpinColorParameter != null)
            {
                if (m_DefaultPushpinColorParameter.Value is System.Windows.Media.Color)
                {
                    color = (System.Windows.Media.Color)m_DefaultPushpinColorParameter.Value;
                }
            }

            PushpinItem pushpin = new PushpinItem(null, 0, 0, 0, null, color, true, true);

            // The new item goes only into the working copy. Pushpins changes on save.
            PushpinsInDataGrid.Add(pushpin);

            // If no row content has been generated for the item yet, no ColorListPropertyEditor is
            // found and this step is skipped.
            FrameworkElement cell = PushpinColorDataGridColumn.GetCellContent(pushpin);

            if (cell is ColorListPropertyEditor)
            {
                (cell as ColorListPropertyEditor).Value = pushpin.Color;
            }

            // Selecting the new row raises SelectionChanged, which enables Remove.
            PushpinsDataGrid.SelectedItem = pushpin;
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (PushpinsDataGrid.SelectedItem != null)
            {
                PushpinItem pushpin = PushpinsDataGrid.SelectedItem as PushpinItem;

                if (pushpin != null)
                {
                    // The index is captured before removal, and selection moves to the row above.
                    // Removing index 3 selects index 2. Removing index 0 sets -1, which clears the
                    // selection and disables Remove.
                    int selectedIndex = PushpinsDataGrid.SelectedIndex;

                    PushpinsInDataGrid.Remove(pushpin);

                    PushpinsDataGrid.SelectedIndex = selectedIndex - 1;
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets the Value property from editor control.
        /// </summary>
        protected override object GetValueFromEditor()
        {
            // Saving does not go through this method. SaveChangesToPushpins writes
            // m_Parameter.Value directly.
            return null;
        }

        /// <summary>
        /// Returns the control used to modify the value.
        /// </summary>
        public override FrameworkElement GetValueControl()
        {
            return PushpinsDataGrid;
        }

        #region UI

        private void UpdateEditorControls()
        {
            // Value_Changed can run before the template is applied. In that case nothing is built
            // until a later value change.
            if (PushpinsDataGrid == null)
            {
                return;
            }

            // A new collection of clones, so rows edited in the grid never share objects with
            // Pushpins.
            PushpinsInDataGrid = new System.Collections.ObjectModel.ObservableCollection<PushpinItem>();

            foreach (PushpinItem pushpin in Pushpins)
            {
                PushpinsInDataGrid.Add(pushpin.Clone());
            }

            // The grid is unbound now and rebound later through StaticDispatcher.BeginInvoke.
            // PushpinsInDataGrid is already replaced, so Add and Remove work on the new collection
            // even before the rebinding runs.
            PushpinsDataGrid.ItemsSource = null;

            StaticDispatcher.BeginInvoke(delegate()
            {
                PushpinsDataGrid.ItemsSource = PushpinsInDataGrid;
            });
        }

        private void SaveChangesToPushpins()
        {
            // Row colors are held in each row's ColorListPropertyEditor, so they are copied into
            // the items first. A row without generated content, or whose editor value is not a
            // Color, keeps its item's current Color.
            foreach (PushpinItem pushpin in PushpinsInDataGrid)
            {
                FrameworkElement cell = PushpinColorDataGridColumn.GetCellContent(pushpin);

                if (cell is ColorListPropertyEditor)
                {
                    ColorListPropertyEditor color = cell as ColorListPropertyEditor;

                    if (color.Value is Color)
                    {
                        pushpin.Color = (Color)color.Value;
                    }
                }
            }

            // Pushpins is refilled with clones, so later edits in the grid do not reach the saved
            // items. The encoded result then becomes the parameter's value.
            Pushpins.Clear();

            foreach (PushpinItem pushpin in PushpinsInDataGrid)
            {
                Pushpins.Add(pushpin.Clone());
            }

            m_Parameter.Value = PushpinItem.EncodePushpins(Pushpins);
        }

        #endregion

        #region Handle the event for the buttons on the control

        /// <summary>
        /// OKButton Event Handler.
        /// </summary>
        protected override void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // OK saves and then dismisses the expanded editor. Apply below saves and leaves the
            // editor open.
            SaveChangesToPushpins();

            FireExpandedEditorDismissed(this);
        }

        /// <summary>
        /// ApplyButton Event Handler.
        /// </summary>
        protected override void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            SaveChangesToPushpins();
        }        
        #endregion
    }
}
