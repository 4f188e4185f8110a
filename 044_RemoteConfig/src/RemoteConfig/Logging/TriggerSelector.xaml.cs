using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Logging
{
    /// <summary>
    /// Interaction logic for TriggerSelector.xaml
    /// </summary>
    public partial class TriggerSelector : SelectorPane
    {
        /// <summary>
        /// stores the latest datapoint object selected in the branch control on this pane
        /// </summary>
        private DataPoint SelectedPoint { get; set; }
        /// <summary>
        /// The EventTrigger object that was set as the DataContext in the LVLogTriggers
        /// list view
        /// </summary>
        private Valrotia.NancyApi.Model.EventTrigger Trigger => DataContext as Valrotia.NancyApi.Model.EventTrigger;
        public TriggerSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the selected DataPoint in this pane's branch control changes.  Save it, awaiting either
        /// the BPointNameSelect button getting pushed, with will update the selected trigger in the data context.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DCPoints_BranchSelectionChanged(object sender, object e)
        {
            // A non-DataPoint selection clears the stored point, so the next Set click does
            // nothing.
            SelectedPoint = e as DataPoint;
        }

        /// <summary>
        /// called when the "set" button is clicked.  This will take the point name that was last saved as
        /// the selected point in the data browser control, and sets it to the current selected Leg's trigger
        /// point name.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BPointNameSelect_Click(object sender, RoutedEventArgs e)
        {
            // Only act if a point has been selected and a trigger is bound
            if (SelectedPoint != null && Trigger != null)
            {
                // Trigger is null when the DataContext is not an EventTrigger; the click is then
                // ignored.
                Trigger.Point = SelectedPoint.FullName;
            }
        }

        /// <summary>
        /// Translates the controls on the newly selected tab
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TCTriggerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the newly selected tab is translated, since a tab's content is built when that
            // tab is first shown.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                var tabitem = e.AddedItems[0] as TabItem;
                // Content that is not a UIElement arrives here as null.
                if (tabitem != null) UiConfig.TranslateControls(tabitem.Content as UIElement, "datahubgui");
            }
        }
    }
}
