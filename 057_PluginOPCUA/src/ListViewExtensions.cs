using System.Windows.Forms;

namespace Plugin_OPCUA
{
    public static class ListViewExtensions
    {
        const string Up = " \u25B2", Down = " \u25BC";

        /// <summary>
        /// Marks the sorted column's header with an arrow for the order, and no other header.
        /// </summary>
        public static void SetSortIcon(this ListView listView, int columnIndex, SortOrder order)
        {
            for (int ii = 0; ii < listView.Columns.Count; ii++)
            {
                ColumnHeader header = listView.Columns[ii];
                string text = header.Text.EndsWith(Up) || header.Text.EndsWith(Down) ? header.Text.Substring(0, header.Text.Length - Up.Length) : header.Text;
                header.Text = ii == columnIndex && order != SortOrder.None ? text + (order == SortOrder.Ascending ? Up : Down) : text;
            }
        }
    }
}
