// Stand-in for Itenso.Windows.Controls.ListViewLayout (ListViewLayoutManager), which no registry
// serves: only the member the project calls, the manager built over a ListView.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Itenso.Windows.Controls.ListViewLayout
{
    /// <summary>
    /// Lays out the GridView columns of a ListView: whenever the list is loaded or resized, the
    /// last column takes the width that the other columns leave free (never less than its minimum).
    /// </summary>
    public class ListViewLayoutManager
    {
        public const double MinimumLastColumnWidth = 20;

        public ListView ListView { get; private set; }

        public ListViewLayoutManager(ListView listView)
        {
            if (listView == null)
            {
                throw new ArgumentNullException(nameof(listView));
            }
            ListView = listView;
            ListView.Loaded += (s, e) => Refresh();
            ListView.SizeChanged += (s, e) => Refresh();
        }

        /// <summary>
        /// Gives the last column the list's free width.
        /// </summary>
        public void Refresh()
        {
            var gridView = ListView.View as GridView;
            if (gridView == null || gridView.Columns.Count == 0 || ListView.ActualWidth <= 0)
            {
                return;
            }
            double used = 0;
            for (int i = 0; i < gridView.Columns.Count - 1; i++)
            {
                used += gridView.Columns[i].ActualWidth;
            }
            double free = ListView.ActualWidth - used - SystemParameters.VerticalScrollBarWidth;
            gridView.Columns[gridView.Columns.Count - 1].Width = Math.Max(MinimumLastColumnWidth, free);
        }
    }
}
