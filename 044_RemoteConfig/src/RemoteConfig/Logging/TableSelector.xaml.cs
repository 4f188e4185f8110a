using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using Valrotia;
using RemoteConfig.Extras;
using DataPoint = Valrotia.DataHubAPI.DataPoint;


namespace RemoteConfig.Logging
{
    /// <summary>
    /// Interaction logic for TableSelector.xaml
    /// </summary>
    public partial class TableSelector : SelectorPane
    {
        /// <summary>
        /// Raised only when a table is actually chosen from the list, not while the name is being
        /// typed.
        /// </summary>
        public event EventHandler TableColumnsRequested;
        private DataPoint SelectedPoint = null;
        public TableSelector()
        {
            InitializeComponent();
        }

        private void CBTable_DropDownOpened(object sender, EventArgs e)
        { }

        private void DCPoints_BranchSelectionChanged(object sender, object e)
        {
            // A non-DataPoint selection clears the stored point, so "<point>" then writes an empty
            // name.
            SelectedPoint = e as DataPoint;
        }

        /// <summary>
        /// Called when the this table selector control's combo box selection has chagned. Passes an event up to the parent
        /// to trigger a request for columns to the upstream DataHub server.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBTable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection raises this with no added items; skipping that case avoids a
            // column request for no table.
            if (e.AddedItems.Count > 0)
            {
                TableColumnsRequested?.Invoke(this, e);
            }
        }

        private void CBProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Called when the selection on the item name combo box has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CBItemName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // If the new selection was a placeholder
            if (e.AddedItems.Count > 0)
            {
                // The row's ODBCPoint comes from the combo box's DataContext, which the list view
                // sets per row.
                var point = (sender as ComboBox).DataContext as ODBCPoint;
                string newSelection = e.AddedItems[0] as string;
                // If the new selection was "point", we'll take the currently selected point from the DHC 
                if (newSelection == "<point>")
                {
                    // Deferred through the dispatcher because setting Text inside SelectionChanged
                    // would be overwritten when the combo box commits the "<point>" selection.
                    Dispatcher.BeginInvoke(new Action(()=> {
                        (sender as ComboBox).Text = SelectedPoint == null ? "" : SelectedPoint.FullName;
                    }));
                    
                }
                // If the new selection was "key", the property is cleared
                else if (newSelection == "<key>")
                {
                    // A key row carries no property, so any earlier property is dropped.
                    point.Property = string.Empty;                  
                }
                // Every selection resets the key flag, so choosing anything other than "<key>"
                // turns a key row back into an ordinary one.
                point.IsKey = (newSelection == "<key>");
            }
        }
    }
}
