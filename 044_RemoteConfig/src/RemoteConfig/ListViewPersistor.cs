/*
 * Groups a ListView with two name strings for column widths and order.
 */
using System.Windows.Controls;

namespace RemoteConfig
{
	public class ListViewPersistor
	{
		public ListView ListViewControl;
		public string ColumnWidthName;
		public string ColumnOrderName;
	}
}
