using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Valrotia.Wpf
{
    /// <summary>
    /// The list view of the settings grid.
    /// </summary>
    public class ExListView : ListView
    {
    }

    /// <summary>
    /// The grid view of the settings grid.
    /// </summary>
    public class ExGridView : GridView
    {
    }

    /// <summary>
    /// Sorts a list view's items by one property.
    /// </summary>
    public static class GridViewSort
    {
        public static void ApplySort(ICollectionView view, string propertyName, ListView listView, GridViewColumnHeader sortedColumnHeader, ListSortDirection direction)
        {
            using (view.DeferRefresh())
            {
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(propertyName, direction));
            }
        }
    }
}
