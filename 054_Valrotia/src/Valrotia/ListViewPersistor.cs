/*
 * Pairs a WPF ListView with the setting names for its column widths and column order.
 */
using System.Xml.Serialization;

namespace Valrotia
{
	public class ListViewPersistor
	{
		public System.Windows.Controls.ListView ListViewControl;

		public string ColumnWidthName;
		public string ColumnOrderName;

	}
}
