/*
 * Carries a grid row and its matching model row to row event handlers, with a Cancel flag that
 * starts false for handlers to set.
 */
using System;
using System.Windows.Forms;

namespace Valrotia.DataHub.Security
{
    public class DataRowChangedEventArgs:EventArgs
    {
        public SecurityDataRow DataRow;
        public DataGridViewRow GridRow;
        public bool Cancel;

        public DataRowChangedEventArgs(DataGridViewRow gridrow, SecurityDataRow datarow)
        {
            this.DataRow = datarow;
            this.GridRow = gridrow;
            this.Cancel = false;
        }
    }
}
