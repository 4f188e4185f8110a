using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Logging
{
    /// <summary>
    /// Interaction logic for QuerySelector.xaml
    /// </summary>
    public partial class QuerySelector : SelectorPane
    {
        /// <summary>
        /// Raised when Submit is clicked; the handler is expected to query the server for the
        /// columns of the defined table.
        /// </summary>
        public event EventHandler QueryColumnsRequested;
        private DataPoint SelectedPoint = null;
        /// <summary>
        /// Null whenever the DataContext is not an ODBCQueryDef, so every use must check it first.
        /// </summary>
        private ODBCQueryDef Query => DataContext as ODBCQueryDef;
        public QuerySelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the objects Submit button is clicked, this will pass an event up to the parent, which should
        /// initiate a DataHub query to populate the list of columns from the defined table.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Raise the QueryColumnsRequested event so other objects can use it to initiate a column query
            QueryColumnsRequested?.Invoke(this, e);
        }

        /// <summary>
        /// Called when the point selection button is clicked, this will update the selected point to datahub
        /// that was stored when the branch control triggered an event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BSetPoint_Click(object sender, RoutedEventArgs e)
        {
            // Both are needed: a click before any point is picked, or with no query bound, leaves
            // the name unchanged.
            if (SelectedPoint != null && Query != null)
            {
                Query.DataSetPointName = SelectedPoint.FullName;
            }
        }

        /// <summary>
        /// Called when the selection in the point browser changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCPoints_BranchSelectionChanged(object sender, object e)
        {
            // Anything that is not a DataPoint, such as a branch node, clears the stored selection
            // to null.
            SelectedPoint = e as DataPoint;
        }
    }
}
