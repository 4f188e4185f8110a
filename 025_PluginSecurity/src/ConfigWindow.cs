/*
 * Builds a configuration page with three buttons and routes each click into a security worker
 * thread started through the owning plugin. Each click packs the plugin, an initialize-only flag
 * and a reset type into a SecurityThreadArg. It then hands the new thread to the plugin, which
 * tracks it and clears its references when the thread raises Terminating. Plugin must be assigned
 * before any button is clicked. Two event-argument classes carry a grid row change with a cancel
 * flag, and a query string with a slot for its result set.
 */
using System ;
using System.Drawing ;
using System.Windows.Forms ;

namespace Plugin_Security
{
	/// <summary>
	/// The plugin's page in the hub's configuration dialog: one button opens the permission
	/// editor, two reset the security database in a worker that ends when done.
	/// </summary>
	public class ConfigWindow : UserControl {
		public SecurityMain Plugin ;

		public Button BConfigure = new Button { Name = "BConfigure", Text = "Configure Permissions", Location = new Point(12, 12), Size = new Size(230, 23) } ;
		public GroupBox groupBox1 = new GroupBox { Name = "groupBox1", Text = "Maintenance", Location = new Point(3, 62), Size = new Size(460, 105) } ;
		public Button BResetDefaults = new Button { Name = "BResetDefaults", Text = "Reset Default Users and Groups", Location = new Point(9, 25), Size = new Size(230, 23) } ;
		public Button BResetDatabase = new Button { Name = "BResetDatabase", Text = "Reset Entire Permission Database", Location = new Point(9, 65), Size = new Size(230, 23) } ;

		public ConfigWindow() {
			groupBox1.Controls.Add(BResetDefaults) ;
			groupBox1.Controls.Add(BResetDatabase) ;
			Controls.Add(BConfigure) ;
			Controls.Add(groupBox1) ;
			// Configure passes false with no reset type, while both reset buttons pass true with
			// their reset flags.
			BConfigure.Click += (sender, e) => StartThread(false, SecurityInitializeType.None) ;
			BResetDefaults.Click += (sender, e) => StartThread(true, SecurityInitializeType.ResetUsers | SecurityInitializeType.ResetGroups) ;
			BResetDatabase.Click += (sender, e) => StartThread(true, SecurityInitializeType.ResetAll) ;
		}

		private void StartThread(bool initialize_only, SecurityInitializeType type) {
			SecurityThreadArg arg = new SecurityThreadArg(Plugin, initialize_only, type) ;
			// SetConfigurationThread overwrites the plugin's ConfigThread, so only the most
			// recently started worker is tracked.
			Plugin.SetConfigurationThread(Plugin.InstantiateThread("Plugin_Security.SecurityThread", arg) as SecurityThread) ;
		}
	}

	public class DataRowChangedEventArgs : EventArgs {
		public SecurityDataRow DataRow ;
		public DataGridViewRow GridRow ;
		/// <summary>
		/// Cancel starts false and a handler may set it to true.
		/// </summary>
		public bool Cancel ;

		public DataRowChangedEventArgs(DataGridViewRow gridrow, SecurityDataRow datarow) {
			this.DataRow = datarow ;
			this.GridRow = gridrow ;
			Cancel = false ;
		}
	}

	public class DataSetRequestedEventArgs : EventArgs {
		public string QueryString ;
		/// <summary>
		/// ResultSet is left null by the constructor until something fills it for QueryString.
		/// </summary>
		public Valrotia.SQLiteResultSet ResultSet ;

		public DataSetRequestedEventArgs(string query) {
			this.QueryString = query ;
		}
	}
}
