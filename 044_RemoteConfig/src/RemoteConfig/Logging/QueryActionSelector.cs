/*
 * Turns the action list and its buttons into events for the parent dialog. It holds no state and
 * leaves every list change to those handlers.
 */
using Valrotia.NancyApi.Model;
using RemoteConfig.Extras;
using System;
using System.Windows.Controls;

namespace RemoteConfig.Logging
{
    public partial class QueryActionSelector : SelectorPane
    {
        public event EventHandler<ODBCAction> ActionSelected;
        public event EventHandler ActionCreate;
        public event EventHandler ActionModify;
        public event EventHandler ActionRemove;

        public QueryActionSelector()
        {
            InitializeComponent();
        }

        void LVActions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is reported; a change that only removes items raises
            // nothing, so the parent keeps its last selection.
            if(e.AddedItems.Count > 0)
            {
                ActionSelected?.Invoke(this, e.AddedItems[0] as ODBCAction);
            }
        }

        void BCreate_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ActionCreate?.Invoke(this, e);
        }

        void BModify_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ActionModify?.Invoke(this, e);
        }

        void BRemove_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ActionRemove?.Invoke(this, e);
        }
    }
}
