/*
 * Turns the action pane's list selection and its create, modify and remove button clicks into
 * public events, so the containing code decides what each one does.
 */
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System;
using System.Windows;

namespace RemoteConfig.Logging
{
    public partial class ActionSelector : SelectorPane
    {

        public event EventHandler<ODBCAction> ActionSelected;
        public event EventHandler ActionCreate;
        public event EventHandler ActionModify;
        public event EventHandler ActionRemove;

        public ActionSelector()
        {
            this.InitializeComponent();
        }

        private void LVActions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only the first newly added item is forwarded. Clearing the selection raises nothing,
            // and an item that is not an ODBCAction arrives as null.
            if (e.AddedItems.Count > 0)
                ActionSelected?.Invoke(this, e.AddedItems[0] as ODBCAction);
        }

        private void BCreate_Click(object sender, RoutedEventArgs e)
        {
            ActionCreate?.Invoke(this, e);
        }

        private void BModify_Click(object sender, RoutedEventArgs e)
        {
            ActionModify?.Invoke(this, e);
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            ActionRemove?.Invoke(this, e);
        }
    }
}
