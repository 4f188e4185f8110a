/*
 * Finds network host names for the OPC UA plugin. HostSearcher creates a HostSearcherThread
 * through the host's PluginClass and passes itself as the thread's argument. The thread starts a
 * 5-second timer, and on each tick it asks the "Mainline" plugin for "GetComputers", removes
 * backslashes, drops duplicates and sorts the names, then gives the list back to HostSearcher,
 * which stores it and raises HostsDiscovered. An interlocked flag lets only one lookup run at a
 * time. ListViewItemComparer sorts ListView rows by one column as strings, integers or dates, and
 * it switches between ascending and descending when the same column is chosen again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Valrotia;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
	public class HostSearcher : IDisposable
	{
		#region Public Events
		public event EventHandler<HostEnumeratorEventArgs> HostsDiscovered;
		#endregion

		#region Public Member
        private PluginClass MainThread;
        private HostSearcherThread SearcherThread;
        /// <summary>
        /// Holds "localhost" and this machine's name until the first lookup replaces the whole
        /// list.
        /// </summary>
        public IList<string> HostNames;
        #endregion

		#region Constructor
		public HostSearcher(PluginClass mainthread)
		{
            MainThread = mainthread;
			HostNames = new List<string>();

            // The `as` cast leaves SearcherThread null if the created object is not a
            // HostSearcherThread; Dispose checks for that.
            SearcherThread = this.MainThread.InstantiateThread("Plugin_OPCUA.HostSearcherThread", this) as HostSearcherThread;

			HostNames.Add("localhost");
			HostNames.Add(System.Net.Dns.GetHostName());
		}
		#endregion

		#region Public Method
		public void TriggerHostsDiscovered(IList<string> hostnames)
		{
            // The list reference is replaced, not merged, so the starting defaults are lost unless
            // the lookup returns them.
            HostNames = hostnames;

            EventHandler<HostEnumeratorEventArgs> hostsDiscovered = this.HostsDiscovered;
			if (hostsDiscovered != null)
			{
				hostsDiscovered(this, new HostEnumeratorEventArgs(this.HostNames));
			}
		}

		/// <summary>
		/// Disposing only terminates the worker thread; handlers attached to HostsDiscovered stay
		/// attached.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (SearcherThread != null)
                {
                    MainThread.TerminateThread(this.SearcherThread);
                }
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}
		#endregion
	}

    public class HostSearcherThread : ThreadClass
	{
		#region Public Property
		public IList<string> HostNames { get; private set; }
		#endregion

		#region Private Member
		private System.Threading.Timer m_searchTimer;
		private int m_searchInterlock;
        private HostSearcher m_parent;
		#endregion

		#region Constructor
		public HostSearcherThread()
		{            
			HostNames = new List<string>();
			HostNames.Add("localhost");
			HostNames.Add(System.Net.Dns.GetHostName());
        }
		#endregion

		#region Override Method
		public override void Run()
		{
			base.Run();

			// The argument must be the owning HostSearcher; otherwise m_parent is null and every
			// later discovery throws inside OnEnumerate, where the catch only traces it.
			m_parent = base.Argument as HostSearcher;

			base.SetDescription("OPCUA network host searcher");
			base.SetTypeName("OPCUA Network Poll");

			Start();
        }

		/// <summary>
		/// The timer is disposed so no further ticks are scheduled before the base class finishes
		/// terminating.
		/// </summary>
		public override void OnTerminate()
		{
            if (m_searchTimer != null)
			{
				m_searchTimer.Dispose();
				m_searchTimer = null;
			}

            base.OnTerminate();
        }

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_searchTimer != null)
				{
					m_searchTimer.Dispose();
					m_searchTimer = null;
				}
			}
		}
		#endregion

		#region Public Method
		public void Dispose()
		{
			this.Dispose(true);
		}
		
        public void Start()
		{
			if (m_searchTimer == null)
			{
				// The first tick comes 5 seconds after start and then one every 5 seconds; calling
				// Start again while the timer exists does nothing.
				m_searchTimer = new System.Threading.Timer(OnEnumerate, null, new TimeSpan(0, 0, 5), new TimeSpan(0, 0, 5));
			}
		}
		#endregion
		
		#region Private Method
		private void OnHostsDiscovered(object sender, HostEnumeratorEventArgs e)
		{
            m_parent.TriggerHostsDiscovered(HostNames);
		}
		
		private void OnEnumerate(object state)
		{
			// Exchange sets the flag to 1 and returns the old value, so a tick continues only when
			// no lookup is in progress; ticks that come during a lookup are skipped, not queued.
			if (Interlocked.Exchange(ref m_searchInterlock, 1) == 0)
			{
                RunInThread(() => OnEnumerate());
			}
		}

	    private void OnEnumerate()
	    {
	        try
	        {
	            // Anything other than an object[] gives null, so HostNames and listeners are left
	            // unchanged.
	            var response = base.Callbacks.PluginCall("Mainline", "GetComputers", false, 0, new string[0]) as object[];

	            if (response != null)
	            {
	                // Backslashes are removed before duplicates are dropped, so a name with
	                // leading backslashes and the plain name collapse into one entry. A non-string
	                // element makes Cast throw, and the catch below handles it.
	                var list = response.Cast<string>().Select(x => x.Replace(@"\", "")).Distinct().ToList();

	                list.Sort();

	                HostNames = list;

	                OnHostsDiscovered(this, new HostEnumeratorEventArgs(list));
	            }
	        }
	        catch (Exception e)
	        {
	            // Failures are only traced; the previous HostNames list is kept.
	            Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.OperationDetail, "UA Client: Unexpected exception calling NetServerEnum. Message={0}", e.Message);
	        }

	        finally
	        {
	            // Clearing the flag in finally lets the next tick run even after an exception.
	            Interlocked.Exchange(ref m_searchInterlock, 0);
	        }
	    }
	    #endregion
	}

	#region ListViewItemComparer Class
	public class ListViewItemComparer : IComparer
	{
		#region Public Enum Definition
		public enum ComparerMode
		{
			String,
			Integer,
			DateTime
		}
		#endregion

		#region Private Member
		private int m_column;
		private SortOrder m_order;
		private ComparerMode m_mode;
		private ComparerMode[] m_columnModes;
		#endregion

		#region Constructor
		public ListViewItemComparer()
		{
			m_column = 0;
			m_order = SortOrder.None;
			m_mode = ComparerMode.String;
		}

		public ListViewItemComparer(int column, SortOrder order, ComparerMode mode)
		{
			m_column = column;
			m_order = order;
			m_mode = mode;
		}
		#endregion

		#region Public Property
		public int Column
		{
			get { return m_column; }
			set
			{
				// Choosing the current column again switches Ascending and Descending, while None
				// stays None; a new column keeps the current order.
				if (m_column == value)
				{
					switch (m_order)
					{
						case SortOrder.Ascending:
							m_order = SortOrder.Descending;
							break;
						case SortOrder.Descending:
							m_order = SortOrder.Ascending;
							break;
						default:
							break;
					}
				}

				m_column = value;
			}
		}

		public SortOrder Order
		{
			get { return m_order; }
			set { m_order = value; }
		}

		public ComparerMode Mode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}

		public ComparerMode[] ColumnModes
		{
			set { m_columnModes = value; }
		}
		#endregion

		#region Public Method
		public int Compare(object x, object y)
		{
			// With no order set, every pair compares as equal, so the sort leaves the order
			// unspecified.
			if (m_order == SortOrder.None)
			{
				return 0;
			}

			int compareResult = 0;
			ListViewItem listviewX, listviewY;

			listviewX = (ListViewItem)x;
			listviewY = (ListViewItem)y;

			try
			{
				// Rows with different sub-item counts compare as equal.
				if (listviewY.SubItems.Count != listviewX.SubItems.Count)
				{
					return 0;
				}

				// A per-column mode overwrites m_mode, so Mode afterwards reports the last
				// column's mode.
				if (m_columnModes != null && m_columnModes.Length > m_column)
				{
					m_mode = m_columnModes[m_column];
				}

				switch (m_mode)
				{
					case ComparerMode.String:
						compareResult = string.Compare(listviewX.SubItems[m_column].Text, listviewY.SubItems[m_column].Text);
						break;
					case ComparerMode.Integer:
						int intX = 0;
						// Text that does not parse counts as 0; for example, "abc" against "5"
						// compares as 0 < 5.
						int.TryParse(listviewX.SubItems[m_column].Text, out intX);

						int intY = 0;
						int.TryParse(listviewY.SubItems[m_column].Text, out intY);

						compareResult = intX.CompareTo(intY);
						break;
					case ComparerMode.DateTime:
						DateTime dtDate1;
						// Unparsable dates become DateTime.MinValue and sort before every valid
						// date.
						DateTime.TryParse(listviewX.SubItems[m_column].Text, out dtDate1);

						DateTime dtDate2;
						DateTime.TryParse(listviewY.SubItems[m_column].Text, out dtDate2);

						compareResult = DateTime.Compare(dtDate1, dtDate2);
						break;
					default:
						break;
				}

				if (m_order == SortOrder.Descending)
				{
					compareResult = -compareResult;
				}
			}
			catch
			{
				// Exceptions inside the try, such as a column index past the sub-items, make the
				// pair compare as equal; the casts above sit outside the try, so a
				// non-ListViewItem argument still throws.
				compareResult = 0;
			}
			return compareResult;
		}
		#endregion
	}
	#endregion
}
