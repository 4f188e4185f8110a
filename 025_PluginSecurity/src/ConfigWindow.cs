using System ;
using System.Windows.Forms ;

namespace Plugin_Security
{
	/// <summary>
	/// Passed to handlers when a security row is edited; a handler sets Cancel to true to reject
	/// the change.
	/// </summary>
	public class DataRowChangedEventArgs : EventArgs {
		public SecurityDataRow DataRow ;
		public DataGridViewRow GridRow ;
		public bool Cancel ;

		public DataRowChangedEventArgs(DataGridViewRow gridrow, SecurityDataRow datarow) {
			this.DataRow = datarow ;
			this.GridRow = gridrow ;
			Cancel = false ;
		}
	}

	/// <summary>
	/// A handler fills ResultSet with the rows matching QueryString.
	/// </summary>
	public class DataSetRequestedEventArgs : EventArgs {
		public string QueryString ;
		public Valrotia.SQLiteResultSet ResultSet ;

		public DataSetRequestedEventArgs(string query) {
			this.QueryString = query ;
		}
	}
}
