using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// An extended ListView that listens for keyboard commands and disables Automatic Column Width when the window is resized.
    /// </summary>
    [Serializable]
    public partial class ExListView : ListView
    {
        /// <summary>
        /// extended control which catches the SHIFT-TAB + TAB event for cell editing in a listbox
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Down on the last row returns before the base handler, so the selection stays on the
            // last item instead of moving off the list.
            if (e.Key == Key.Down)
            {
                if (this.SelectedItem != null)
                {
                    if (this.SelectedItem == this.Items.GetItemAt(this.Items.Count - 1)) return;
                }
            }
            else if (e.Key == Key.Tab && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                // Shift+Tab moves focus back onto the row container of the current item; the key
                // is then consumed and the base handler never sees it.
                var singleItem = this.Items.CurrentItem;
                if (singleItem == null) return;
                var row = (ListViewItem)ItemContainerGenerator.ContainerFromItem(singleItem);
                if (row != null) row.Focus();
                return;
            }
            base.OnKeyDown(e);
        }

        // Arbitrary elements to use for collapsed columns at the end of the ListView;
        private ushort collapsedColumnIndex;
        private double collapsedColumnWidth;

        /// <summary>
        /// This is a bit of a hack to prevent the ListView from using Automatic Column Widths when the Window is Resized.
        /// It accomplishes this by finding all the Auto-Width columns and 'fixing' them to their current size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            // Columns must be fixed before the base resize logic runs, or auto widths are
            // recomputed first.
            SetFixedColumns();
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// Pins every auto-width column to its current ActualWidth so a resize does not make
        /// GridView re-measure them; the last two columns are skipped by the loop bound.
        /// </summary>
        private void SetFixedColumns()
        {
            var gridView = View as GridView;
            if (gridView == null) return;

            // These two values are recorded but nothing here reads them; the width is only
            // recorded when at least one column exists.
            collapsedColumnIndex = (ushort)gridView.Columns.Count;
            if (gridView.Columns.Count > 0)
                collapsedColumnWidth = (double)gridView.Columns[gridView.Columns.Count - 1].Width;
            for (var i = 0; i < gridView.Columns.Count - 2; i++)
            {
                var col = gridView.Columns[i];
                double originalWidth = col.ActualWidth;
                col.Width = originalWidth;
            }
        }
    }
}
