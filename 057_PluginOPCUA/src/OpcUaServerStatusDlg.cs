using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using Opc.Ua;
using Opc.Ua.Server;
using System.Drawing;

namespace Plugin_OPCUA {
	/// <summary>
	/// ウィンドウを表します
	/// </summary>
	public class OpcUaServerStatusDlg : OpcUaForm {
		#region Constructors

		/// <summary>
		/// クラスのインスタンスを生成します
		/// </summary>
		public OpcUaServerStatusDlg() {
			InitializeComponent();

			// A value of -1 means no column has been clicked yet. The re-sort helpers do nothing
			// until a click sets a column.
			this.m_sessionColumnIndex = -1;
			m_subscriptionColumnIndex = -1;

			// creat the item sorters.
			m_sessionsLVItemSorter = new ListViewItemComparer();
			m_sessionsLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[ 4 ];
			SessionLV.ListViewItemSorter = m_sessionsLVItemSorter;

			m_subscriptionsLVItemSorter = new ListViewItemComparer();
			// There is one mode per subscription column, all Integer, so the values sort
			// numerically. For example, 1000 sorts after 250 rather than before it as text.
			m_subscriptionsLVItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[] {
				ListViewItemComparer.ComparerMode.Integer, // key
				ListViewItemComparer.ComparerMode.Integer, // publishing interval
				ListViewItemComparer.ComparerMode.Integer, // monitored item count
			};
			SubscriptionLV.ListViewItemSorter = m_subscriptionsLVItemSorter;

			// hook them up to their column click handlers.
			SessionLV.ColumnClick += SessionLV_ColumnClick;
			SubscriptionLV.ColumnClick += SubscriptionLV_ColumnClick;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// ウィンドウを表示します
		/// </summary>
		public void ShowDialog( OpcUaConfigWindow owner, OpcUaServerThread serverThread ) {
			if( serverThread != null ) {
				m_server = serverThread.OpcUaServerInstance;
			}

			// The lists are filled before the server events are hooked. A session activated in
			// between is still listed, because AddSession skips ids that are already present.
			AddSessions();
			AddSubscriptions();

			// hook session events.
			if( m_server != null ) {
				m_server.ServerStopping += Server_ServerStopping;
				m_server.ServerInstance.SessionManager.SessionActivated += SessionManager_SessionActivated;
				m_server.ServerInstance.SessionManager.SessionClosing += SessionManager_SessionClosing;

				m_server.ServerInstance.SubscriptionManager.SubscriptionCreated += SubscriptionManager_SubscriptionCreated;
				m_server.ServerInstance.SubscriptionManager.SubscriptionDeleted += SubscriptionManager_SubscriptionDeleted;

				// The timer runs OnRefreshServerInfo on a thread-pool thread, first after one
				// second and then every second. The update methods therefore re-post themselves to
				// the UI thread with BeginInvoke. StopRefreshTimer ends it when the window closes.
				m_refreshTimer = new System.Threading.Timer( OnRefreshServerInfo, null, new TimeSpan( 0, 0, 1 ), new TimeSpan( 0, 0, 1 ) );
			}

			try {
				if( owner != null) {
					// The owner may belong to another thread, so it is disabled through Invoke.
					// The finally block re-enables it even when ShowDialog throws.
					owner.Invoke( ( Action )( () => { owner.Enable( false ); } ) );
				}

				// This call blocks until the window closes. Every handler hooked above stays live
				// for that whole time.
				base.ShowDialog();
			}
			finally {
				if( owner != null ) {
					owner.Invoke( ( Action )( () => { owner.Enable( true ); } ) );
				}
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates the controls of the window.
		/// </summary>
		private void InitializeComponent() {
			this.CloseBT = new System.Windows.Forms.Button();
			this.SessionsSC = new System.Windows.Forms.SplitContainer();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.SessionsTP = new System.Windows.Forms.TabPage();
			this.SessionLV = new System.Windows.Forms.ListView();
			this.SessionNameCH = new System.Windows.Forms.ColumnHeader();
			this.IpAddressCH = new System.Windows.Forms.ColumnHeader();
			this.UserTypeCH = new System.Windows.Forms.ColumnHeader();
			this.UserNameCH = new System.Windows.Forms.ColumnHeader();
			this.LastContactCH = new System.Windows.Forms.ColumnHeader();
			this.SessionIdCH = new System.Windows.Forms.ColumnHeader();
			this.SubscriptionTC = new System.Windows.Forms.TabControl();
			this.SubscriptionsTP = new System.Windows.Forms.TabPage();
			this.SubscriptionLV = new System.Windows.Forms.ListView();
			this.SubscriptionIdCH = new System.Windows.Forms.ColumnHeader();
			this.PublishingIntervalCH = new System.Windows.Forms.ColumnHeader();
			this.MonitoredItemCountCH = new System.Windows.Forms.ColumnHeader();
			this.SessionCloseBT = new System.Windows.Forms.Button();
			( ( System.ComponentModel.ISupportInitialize )( this.SessionsSC ) ).BeginInit();
			this.SessionsSC.Panel1.SuspendLayout();
			this.SessionsSC.Panel2.SuspendLayout();
			this.SessionsSC.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.SessionsTP.SuspendLayout();
			this.SubscriptionTC.SuspendLayout();
			this.SubscriptionsTP.SuspendLayout();
			this.SuspendLayout();
			//
			// CloseBT
			//
			this.CloseBT.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.CloseBT.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseBT.Location = new System.Drawing.Point( 695, 426 );
			this.CloseBT.Name = "CloseBT";
			this.CloseBT.Size = new System.Drawing.Size( 75, 23 );
			this.CloseBT.TabIndex = 1;
			this.CloseBT.Text = "Close";
			this.CloseBT.UseVisualStyleBackColor = true;
			//
			// SessionsSC
			//
			this.SessionsSC.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
			this.SessionsSC.Location = new System.Drawing.Point( -1, 1 );
			this.SessionsSC.Name = "SessionsSC";
			this.SessionsSC.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.SessionsSC.Panel1.Controls.Add( this.tabControl1 );
			this.SessionsSC.Panel2.Controls.Add( this.SubscriptionTC );
			this.SessionsSC.Size = new System.Drawing.Size( 778, 420 );
			this.SessionsSC.SplitterDistance = 200;
			this.SessionsSC.TabIndex = 2;
			//
			// tabControl1
			//
			this.tabControl1.Controls.Add( this.SessionsTP );
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point( 0, 0 );
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size( 778, 200 );
			this.tabControl1.TabIndex = 0;
			//
			// SessionsTP
			//
			this.SessionsTP.Controls.Add( this.SessionLV );
			this.SessionsTP.Location = new System.Drawing.Point( 4, 22 );
			this.SessionsTP.Name = "SessionsTP";
			this.SessionsTP.Padding = new System.Windows.Forms.Padding( 3 );
			this.SessionsTP.Size = new System.Drawing.Size( 770, 174 );
			this.SessionsTP.TabIndex = 0;
			this.SessionsTP.Text = "Sessions:";
			this.SessionsTP.UseVisualStyleBackColor = true;
			//
			// SessionLV
			//
			this.SessionLV.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
				this.SessionNameCH,
				this.IpAddressCH,
				this.UserTypeCH,
				this.UserNameCH,
				this.LastContactCH,
				this.SessionIdCH } );
			this.SessionLV.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SessionLV.FullRowSelect = true;
			this.SessionLV.Location = new System.Drawing.Point( 3, 3 );
			this.SessionLV.Name = "SessionLV";
			this.SessionLV.Size = new System.Drawing.Size( 764, 168 );
			this.SessionLV.TabIndex = 0;
			this.SessionLV.UseCompatibleStateImageBehavior = false;
			this.SessionLV.View = System.Windows.Forms.View.Details;
			this.SessionLV.SelectedIndexChanged += new System.EventHandler( this.SessionLV_SelectedIndexChanged );
			this.SessionLV.KeyDown += new System.Windows.Forms.KeyEventHandler( this.SessionLV_KeyDown );
			//
			// SessionNameCH
			//
			this.SessionNameCH.Text = "Session Name";
			this.SessionNameCH.Width = 126;
			//
			// IpAddressCH
			//
			this.IpAddressCH.Text = "IP Address";
			this.IpAddressCH.Width = 170;
			//
			// UserTypeCH
			//
			this.UserTypeCH.Text = "User Type";
			this.UserTypeCH.Width = 100;
			//
			// UserNameCH
			//
			this.UserNameCH.Text = "User Name";
			this.UserNameCH.Width = 137;
			//
			// LastContactCH
			//
			this.LastContactCH.Text = "Last Contact";
			this.LastContactCH.Width = 125;
			//
			// SessionIdCH
			//
			this.SessionIdCH.Text = "Session ID";
			this.SessionIdCH.Width = 131;
			//
			// SubscriptionTC
			//
			this.SubscriptionTC.Controls.Add( this.SubscriptionsTP );
			this.SubscriptionTC.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SubscriptionTC.Location = new System.Drawing.Point( 0, 0 );
			this.SubscriptionTC.Name = "SubscriptionTC";
			this.SubscriptionTC.SelectedIndex = 0;
			this.SubscriptionTC.Size = new System.Drawing.Size( 778, 216 );
			this.SubscriptionTC.TabIndex = 0;
			//
			// SubscriptionsTP
			//
			this.SubscriptionsTP.Controls.Add( this.SubscriptionLV );
			this.SubscriptionsTP.Location = new System.Drawing.Point( 4, 22 );
			this.SubscriptionsTP.Name = "SubscriptionsTP";
			this.SubscriptionsTP.Padding = new System.Windows.Forms.Padding( 3 );
			this.SubscriptionsTP.Size = new System.Drawing.Size( 770, 190 );
			this.SubscriptionsTP.TabIndex = 0;
			this.SubscriptionsTP.Text = "Subscriptions:";
			this.SubscriptionsTP.UseVisualStyleBackColor = true;
			//
			// SubscriptionLV
			//
			this.SubscriptionLV.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
				this.SubscriptionIdCH,
				this.PublishingIntervalCH,
				this.MonitoredItemCountCH } );
			this.SubscriptionLV.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SubscriptionLV.FullRowSelect = true;
			this.SubscriptionLV.Location = new System.Drawing.Point( 3, 3 );
			this.SubscriptionLV.Name = "SubscriptionLV";
			this.SubscriptionLV.Size = new System.Drawing.Size( 764, 184 );
			this.SubscriptionLV.TabIndex = 0;
			this.SubscriptionLV.UseCompatibleStateImageBehavior = false;
			this.SubscriptionLV.View = System.Windows.Forms.View.Details;
			//
			// SubscriptionIdCH
			//
			this.SubscriptionIdCH.Text = "Subscription ID";
			this.SubscriptionIdCH.Width = 125;
			//
			// PublishingIntervalCH
			//
			this.PublishingIntervalCH.Text = "Publishing Interval (ms)";
			this.PublishingIntervalCH.Width = 165;
			//
			// MonitoredItemCountCH
			//
			this.MonitoredItemCountCH.Text = "Monitored Item Count";
			this.MonitoredItemCountCH.Width = 120;
			//
			// SessionCloseBT
			//
			this.SessionCloseBT.Anchor = ( ( System.Windows.Forms.AnchorStyles )( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left ) ) );
			this.SessionCloseBT.Enabled = false;
			this.SessionCloseBT.Location = new System.Drawing.Point( 6, 426 );
			this.SessionCloseBT.Name = "SessionCloseBT";
			this.SessionCloseBT.Size = new System.Drawing.Size( 161, 23 );
			this.SessionCloseBT.TabIndex = 0;
			this.SessionCloseBT.Text = "Kill Selected Session";
			this.SessionCloseBT.UseVisualStyleBackColor = true;
			this.SessionCloseBT.Click += new System.EventHandler( this.SessionCloseBT_Click );
			//
			// OpcUaServerStatusDlg
			//
			this.AcceptButton = this.CloseBT;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 776, 457 );
			this.Controls.Add( this.CloseBT );
			this.Controls.Add( this.SessionsSC );
			this.Controls.Add( this.SessionCloseBT );
			this.Location = new System.Drawing.Point( 0, 0 );
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size( 330, 290 );
			this.Name = "OpcUaServerStatusDlg";
			this.ShowIcon = false;
			this.Text = "OPC UA Server Status";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.OpcUaServerInformationDlg_FormClosing );
			this.Load += new System.EventHandler( this.OpcUaServerInformationDlg_Load );
			this.Shown += new System.EventHandler( this.OpcUaServerStatusDlg_Shown );
			this.SessionsSC.Panel1.ResumeLayout( false );
			this.SessionsSC.Panel2.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.SessionsSC ) ).EndInit();
			this.SessionsSC.ResumeLayout( false );
			this.tabControl1.ResumeLayout( false );
			this.SessionsTP.ResumeLayout( false );
			this.SubscriptionTC.ResumeLayout( false );
			this.SubscriptionsTP.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Handles a server stopping event.
		/// </summary>
		void Server_ServerStopping( object sender, EventArgs e ) {
			if( this.InvokeRequired ) {
				// The server raises this event on its own thread. BeginInvoke posts the handler to
				// the UI thread without blocking the server's shutdown.
				this.BeginInvoke( ( Action<object, EventArgs> )Server_ServerStopping, sender, e );
				return;
			}

			SessionLV.Items.Clear();
			SubscriptionLV.Items.Clear();
		}

		/// <summary>
		/// Handles an session closing event.
		/// </summary>
		void SessionManager_SessionClosing( Session session, SessionEventReason reason ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Session, SessionEventReason > )SessionManager_SessionClosing, session, reason );
				return;
			}

			// delete session item.
			if( reason == SessionEventReason.Closing ) {
				// Session rows are keyed by the session id string, so a lookup by key finds the
				// row without scanning.
				int index = SessionLV.Items.IndexOfKey( session.Id.ToString() );

				if( index >= 0 ) {
					DeleteSession( SessionLV.Items[ index ], false );
				}

				// The session's subscription rows are removed by matching SessionId, so this also
				// works after the row itself is gone.
				DeleteSubscriptions( session );
			}
		}

		/// <summary>
		/// Handles an session activated event.
		/// </summary>
		void SessionManager_SessionActivated( Session session, SessionEventReason reason ) {
			// This handler does not marshal to the UI thread itself, because AddSession does that.
			if( reason == SessionEventReason.Activated ) {
				AddSession( session );
			}
		}

		/// <summary>
		/// Adds the sessions to the view.
		/// </summary>
		void AddSessions() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )AddSessions );
				return;
			}

			if( m_server != null && m_server.ServerInstance != null && m_server.ServerInstance.SessionManager != null ) {
				IList< Session > sessions = m_server.ServerInstance.SessionManager.GetSessions();

				SessionLV.Items.Clear();

				for( int ii = 0; ii < sessions.Count; ii++) {
					Session current = sessions[ ii ];

					// add session.
					AddSession( current );
				}
			}
		}

		/// <summary>
		/// Adds the session to the view.
		/// </summary>
		void AddSession( Session session ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Session > )AddSession, session );
				return;
			}

			try {
				// check if already exists.
				if( SessionLV.Items.ContainsKey( session.Id.ToString() ) ) {
					return;
				}

				// Sub-items must be added in column order. UpdateSessions overwrites index 4 as
				// the Last Contact text, and the sorter compares by column index.
				ListViewItem item = SessionLV.Items.Add( session.Id.ToString(), session.SessionDiagnostics.SessionName, 0 );

				if( session.RemoteEndPoint != null ) {
					item.SubItems.Add( session.RemoteEndPoint.ToString() );
				}

				if( session.Identity != null ) {
					item.SubItems.Add( session.Identity.TokenType.ToString() );
					item.SubItems.Add( session.Identity.DisplayName );
				}
				else {
					item.SubItems.Add( string.Empty );
					item.SubItems.Add( string.Empty );
				}

				// The client contact time is converted to local time and shown with seconds only,
				// for example 14:03:27.
				item.SubItems.Add( string.Format( "{0:HH:mm:ss}", session.SessionDiagnostics.ClientLastContactTime.ToLocalTime() ) );
				item.SubItems.Add( session.Id.ToString() );

				item.Tag = session;

				// This re-applies the last clicked column's sort so the new row takes its place.
				// It does nothing until a column has been clicked.
				SessionLV_ColumnClick();
			}
			catch {
				// ignore errors.
			}
		}

		/// <summary>
		/// Removes the selected sessions.
		/// </summary>
		void DeleteSessions() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )DeleteSessions );
				return;
			}

			DialogResult result = MessageBox.Show(
				_( "Are you sure you want to kill the sessions?" ),
				_( "Kill Selected Session" ),
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning
			);

			if( result != DialogResult.Yes ) {
				return;
			}

			// The selection is copied first, because removing rows while enumerating SelectedItems
			// would change the collection under the loop.
			List< ListViewItem > itemsToProcess = new List< ListViewItem >();

			foreach( ListViewItem current in SessionLV.SelectedItems ) {
				itemsToProcess.Add( current );
			}

			// destroy selected sessions.
			for( int ii = 0; ii < itemsToProcess.Count; ii++ ) {
				DeleteSession( itemsToProcess[ ii ], true );
			}
		}

		/// <summary>
		/// Removes the session from the view.
		/// </summary>
		void DeleteSession( ListViewItem sessionItem, bool isManual ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< ListViewItem, bool > )DeleteSession, sessionItem, isManual );
				return;
			}

			if( sessionItem == null ) {
				return;
			}

			// The row is removed before the session is closed. An exception from CloseSession is
			// swallowed, so the row stays gone either way.
			SessionLV.Items.Remove( sessionItem );

			Session currentSession = sessionItem.Tag as Session;

			if( currentSession != null ) {

				// close the session / delete subscriptions.
				try {
					m_server.CloseSession( currentSession );
				}
				catch {
					// ignore errors.
				}

				// Removing a row can change the selection, so the subscription list is rebuilt for
				// whatever is now selected.
				AddSubscriptions();

				// log event.
				string sessionId = currentSession.Id.ToString();
				// SessionDiagnostics may be null here, so the log line falls back to an empty
				// name.
				string sessionName = currentSession.SessionDiagnostics == null ? "" : currentSession.SessionDiagnostics.SessionName;
				Utils.Trace( Utils.TraceMasks.Information, _( "UA Server: Session Closed. SessionId='{0}', SessionName='{1}'" ), sessionId, sessionName );
			}
		}

		/// <summary>
		/// Handles an subscription deleted event.
		/// </summary>
		void SubscriptionManager_SubscriptionDeleted( Subscription subscription, bool deleted ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Subscription, bool > )SubscriptionManager_SubscriptionDeleted, subscription, deleted );
				return;
			}

			// Subscription rows are keyed by the subscription id string, the same key that
			// AddSubscription uses.
			int index = SubscriptionLV.Items.IndexOfKey( subscription.Id.ToString() );
			if( index >= 0 ) {
				DeleteSubscription( SubscriptionLV.Items[ index ] );
			}
		}

		/// <summary>
		/// Handles an subscription created event.
		/// </summary>
		void SubscriptionManager_SubscriptionCreated( Subscription subscription, bool deleted ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Subscription, bool > )SubscriptionManager_SubscriptionCreated, subscription, deleted );
				return;
			}
			// Only the first selected session's subscriptions are shown. A new subscription of any
			// other session is ignored.
			if( SessionLV.SelectedItems.Count == 0 ) {
				return;
			}

			Session session = SessionLV.SelectedItems[ 0 ].Tag as Session;

			if( session == null ) {
				return;
			}

			// Sessions are compared by reference to the Session object stored in the row's Tag.
			if( subscription != null && subscription.Session == session ) {
				AddSubscription( subscription );
			}
		}

		/// <summary>
		/// Adds the subscriptions for the selected session.
		/// </summary>
		void AddSubscriptions() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )AddSubscriptions );
				return;
			}

			// The list is cleared first, so it ends up empty when no session is selected or the
			// selected row carries no session.
			SubscriptionLV.Items.Clear();

			if( SessionLV.SelectedItems.Count == 0 ) {
				return;
			}

			Session session = SessionLV.SelectedItems[ 0 ].Tag as Session;

			if( session == null ) {
				return;
			}

			IList< Subscription > subscriptions = m_server.ServerInstance.SubscriptionManager.GetSubscriptions();

			// Matching subscriptions are collected before any rows are added. The list returned by
			// GetSubscriptions is not touched while rows are inserted.
			List<Subscription> subscriptionsToProcess = new List<Subscription>();
			for( int ii = 0; ii < subscriptions.Count; ii++ ) {
				Subscription subscription = subscriptions[ ii ];

				if( subscription != null && subscription.Session == session ) {
					subscriptionsToProcess.Add( subscription );
				}
			}

			for( int ii = 0; ii < subscriptionsToProcess.Count; ii++ ) {
				AddSubscription( subscriptionsToProcess[ ii ] );
			}
		}

		/// <summary>
		/// Adds the subscription to the view.
		/// </summary>
		void AddSubscription( Subscription subscription ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Subscription > )AddSubscription, subscription );
				return;
			}

			try {
				// check if already exists.
				if( SubscriptionLV.Items.ContainsKey( subscription.Id.ToString() ) ) {
					return;
				}

				// The id is both the key and the first column's text. The other two columns hold
				// the publishing interval and the monitored item count, in that order.
				ListViewItem item = SubscriptionLV.Items.Add( subscription.Id.ToString(), subscription.Id.ToString(), 0 );
				item.SubItems.Add( subscription.PublishingInterval.ToString() );
				item.SubItems.Add( subscription.MonitoredItemCount.ToString() );

				item.Tag = subscription;

				// This re-sorts by the last clicked subscription column. It does nothing until one
				// has been clicked.
				SubscriptionLV_ColumnClick();
			}
			catch {
				// ignore errors.
			}
		}

		/// <summary>
		/// Removes the selected subscriptions.
		/// </summary>
		void DeleteSubscriptions() {
			if (InvokeRequired) {
				BeginInvoke( ( Action )DeleteSubscriptions );
				return;
			}

			// The selection is copied before deleting, for the same reason as in DeleteSessions.
			List< ListViewItem > itemsToProcess = new List< ListViewItem >();

			foreach( ListViewItem current in SubscriptionLV.SelectedItems ) {
				itemsToProcess.Add( current );
			}

			// destroy selected subscriptions.
			for( int ii = 0; ii < itemsToProcess.Count; ii++ ) {
				DeleteSubscription( itemsToProcess[ ii ] );
			}
		}

		/// <summary>
		/// Deletes all of the subscriptions for a sessions.
		/// </summary>
		void DeleteSubscriptions( Session session ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< Session > )DeleteSubscriptions, session );
				return;
			}

			List< ListViewItem > itemsToProcess = new List< ListViewItem >();

			foreach( ListViewItem item in SubscriptionLV.Items ) {
				Subscription subscription = item.Tag as Subscription;

				// Rows are matched by SessionId rather than by the Session reference, so the match
				// still works while the session is closing.
				if( subscription != null && subscription.SessionId == session.Id ) {
					itemsToProcess.Add( item );
				}
			}

			// destroy the session's subscriptions.
			for( int ii = 0; ii < itemsToProcess.Count; ii++ ) {
				DeleteSubscription( itemsToProcess[ ii ] );
			}
		}

		/// <summary>
		/// Removes the subscription from the view.
		/// </summary>
		void DeleteSubscription( ListViewItem subscriptionItem ) {
			if( this.InvokeRequired ) {
				BeginInvoke( ( Action< ListViewItem > )DeleteSubscription, subscriptionItem );
				return;
			}
			SubscriptionLV.Items.Remove( subscriptionItem );
		}

		/// <summary>
		/// Called when the server information needs to be refreshed.
		/// </summary>
		private void OnRefreshServerInfo( object state ) {
			UpdateSessions();
			UpdateSubscriptions();
		}

		/// <summary>
		/// Refreshes the information about the sessions.
		/// </summary>
		void UpdateSessions() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )UpdateSessions );
				return;
			}

			foreach( ListViewItem item in SessionLV.Items ) {
				Session session = item.Tag as Session;

				if( session != null ) {
					// Index 4 is the Last Contact column. Only this text is refreshed each second;
					// the other columns keep the values from when the row was added.
					item.SubItems[ 4 ].Text = string.Format( "{0:HH:mm:ss}", session.SessionDiagnostics.ClientLastContactTime.ToLocalTime() );
				}
			}
		}

		/// <summary>
		/// Refreshes the information about the subscriptions.
		/// </summary>
		void UpdateSubscriptions() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )UpdateSubscriptions );
				return;
			}

			// Rows whose Tag is not a Subscription are skipped. Columns 1 and 2 are the publishing
			// interval and the monitored item count.
			foreach( ListViewItem item in SubscriptionLV.Items ) {
				Subscription subscription = item.Tag as Subscription;

				if( subscription != null ) {
					item.SubItems[ 1 ].Text = subscription.PublishingInterval.ToString();
					item.SubItems[ 2 ].Text = subscription.MonitoredItemCount.ToString();
				}
			}
		}

		/// <summary>
		/// Handles the window loaded event.
		/// </summary>
		private void OpcUaServerInformationDlg_Load( object sender, EventArgs e ) {
			// load window position
			Rectangle rect = RegistryAccesser.LoadPositionSize( windowRegistryName );
			// adjust size
			if( MinimumSize.Height <= rect.Height ) {
				Size = new Size( Size.Width, rect.Height );
			}
			if ( MinimumSize.Width <= rect.Width ) {
				Size = new Size( rect.Width, Size.Height );
			}

			// The saved location is applied without any check against the screen bounds.
			Location = new Point( rect.X, rect.Y );

			// load column widths
			IList< int > columnWidths = RegistryAccesser.LoadWidths( widthsRegistryName );
			// Exactly ten values are expected: the splitter distance, then the six session column
			// widths, then the three subscription column widths. Any other count keeps the
			// designer widths. The order must match the save in FormClosing.
			if( columnWidths != null && columnWidths.Count == 10 ) {
				SessionsSC.SplitterDistance = columnWidths[ 0 ];
				SessionNameCH.Width = columnWidths[ 1 ];
				IpAddressCH.Width = columnWidths[ 2 ];
				UserTypeCH.Width = columnWidths[ 3 ];
				UserNameCH.Width = columnWidths[ 4 ];
				LastContactCH.Width = columnWidths[ 5 ];
				SessionIdCH.Width = columnWidths[ 6 ];
				SubscriptionIdCH.Width = columnWidths[ 7 ];
				PublishingIntervalCH.Width = columnWidths[ 8 ];
				MonitoredItemCountCH.Width = columnWidths[ 9 ];
			}
		}

		/// <summary>
		/// Handles the window closing event.
		/// </summary>
		private void OpcUaServerInformationDlg_FormClosing( object sender, FormClosingEventArgs e ) {
			try {
				// save window position
				RegistryAccesser.SavePositionSize(
					windowRegistryName,
					Bounds.X,
					Bounds.Y,
					Bounds.Height,
					Bounds.Width );

				// save widths of the all columns
				List< int > columnWidths = new List< int >();
				// The splitter distance goes first. The order here must stay in step with the
				// indexes read in OpcUaServerInformationDlg_Load.
				columnWidths.Add( SessionsSC.SplitterDistance );
				columnWidths.Add( SessionNameCH.Width );
				columnWidths.Add( IpAddressCH.Width );
				columnWidths.Add( UserTypeCH.Width );
				columnWidths.Add( UserNameCH.Width );
				columnWidths.Add( LastContactCH.Width );
				columnWidths.Add( SessionIdCH.Width );
				columnWidths.Add( SubscriptionIdCH.Width );
				columnWidths.Add( PublishingIntervalCH.Width );
				columnWidths.Add( MonitoredItemCountCH.Width );
				RegistryAccesser.SaveWidths( widthsRegistryName, columnWidths );

				// カウントアップタイマー停止
				StopRefreshTimer();

				// Every handler hooked in ShowDialog is removed here. Without this, the server
				// would keep references to the window and call it after it closes.
				if( m_server != null && m_server.ServerInstance != null ) {
					m_server.ServerStopping -= Server_ServerStopping;
					m_server.ServerInstance.SessionManager.SessionActivated -= SessionManager_SessionActivated;
					m_server.ServerInstance.SessionManager.SessionClosing -= SessionManager_SessionClosing;
					m_server.ServerInstance.SubscriptionManager.SubscriptionCreated -= SubscriptionManager_SubscriptionCreated;
					m_server.ServerInstance.SubscriptionManager.SubscriptionDeleted -= SubscriptionManager_SubscriptionDeleted;
				}
			}
			catch {
				// ignore errors.
			}
		}

		/// <summary>
		/// Handles the OK button clicked event.
		/// </summary>
		private void OkBT_Click( object sender, EventArgs e ) {
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// カウントアップタイマーを停止します
		/// </summary>
		public void StopRefreshTimer() {
			if( m_refreshTimer != null ) {
				// Change stops further callbacks before Dispose. A callback that already started
				// may still post one update.
				m_refreshTimer.Change( Timeout.Infinite, Timeout.Infinite );
				m_refreshTimer.Dispose();
				m_refreshTimer = null;
			}
		}

		/// <summary>
		/// Handles the selected index changed event.
		/// </summary>
		private void SessionLV_SelectedIndexChanged( object sender, EventArgs e ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< object, EventArgs > )SessionLV_SelectedIndexChanged, sender, e );
				return;
			}

			// The kill button is enabled only while at least one session is selected.
			SessionCloseBT.Enabled = SessionLV.SelectedItems.Count > 0;

			AddSubscriptions();
		}

		/// <summary>
		/// Handles the delete button clicked event.
		/// </summary>
		private void SessionCloseBT_Click( object sender, EventArgs e ) {
			DeleteSessions();
		}

		/// <summary>
		/// Handles a key pressed event.
		/// </summary>
		private void SessionLV_KeyDown( object sender, KeyEventArgs e ) {
			// Pressing Delete in the session list asks for confirmation the same way the kill
			// button does.
			if( e.KeyCode == Keys.Delete ) {
				DeleteSessions();
			}
		}

		private int m_sessionColumnIndex { get; set; }

		/// <summary>
		/// Sorts the sessions again by the last clicked column.
		/// </summary>
		private void SessionLV_ColumnClick() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )SessionLV_ColumnClick );
				return;
			}

			if( m_sessionColumnIndex < 0 ) {
				return;
			}

			// The current order is kept. Only the column is re-applied before sorting.
			SortOrder order = m_sessionsLVItemSorter.Order;

			// set the current sorting column and order.
			m_sessionsLVItemSorter.Column = m_sessionColumnIndex;
			m_sessionsLVItemSorter.Order = order;

			// perform the sort with these new sort options.
			SessionLV.Sort();
		}

		/// <summary>
		/// Handles a click on a column.
		/// </summary>
		private void SessionLV_ColumnClick( object sender, ColumnClickEventArgs e ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< object, ColumnClickEventArgs > )SessionLV_ColumnClick, sender, e );
				return;
			}

			try {
				// use descending order when no order is set yet.
				if( m_sessionsLVItemSorter.Order == SortOrder.None ) {
					m_sessionsLVItemSorter.Order = SortOrder.Descending;
				}

				// set the current sorting column.
				m_sessionsLVItemSorter.Column = e.Column;
				// The clicked column is remembered so that rows added later are sorted by it too.
				m_sessionColumnIndex = e.Column;

				// perform the sort with these new sort options.
				SessionLV.Sort();

				// show the image indicating the sort order.
				SessionLV.SetSortIcon( e.Column, m_sessionsLVItemSorter.Order );
			}
			catch {
				// ignore any errors.
			}
		}

		private int m_subscriptionColumnIndex { get; set; }

		/// <summary>
		/// Sorts the subscriptions again by the last clicked column.
		/// </summary>
		private void SubscriptionLV_ColumnClick() {
			if( InvokeRequired ) {
				BeginInvoke( ( Action )SubscriptionLV_ColumnClick );
				return;
			}

			if( m_subscriptionColumnIndex < 0 ) {
				return;
			}

			SortOrder order = m_subscriptionsLVItemSorter.Order;

			// set the current sorting column and order.
			m_subscriptionsLVItemSorter.Column = m_subscriptionColumnIndex;
			m_subscriptionsLVItemSorter.Order = order;

			// perform the sort with these new sort options.
			SubscriptionLV.Sort();
		}

		/// <summary>
		/// Handles a click on a column.
		/// </summary>
		private void SubscriptionLV_ColumnClick( object sender, ColumnClickEventArgs e ) {
			if( InvokeRequired ) {
				BeginInvoke( ( Action< object, ColumnClickEventArgs > )SubscriptionLV_ColumnClick, sender, e );
				return;
			}

			try {
				// use descending order when no order is set yet.
				if( m_subscriptionsLVItemSorter.Order == SortOrder.None ) {
					m_subscriptionsLVItemSorter.Order = SortOrder.Descending;
				}

				// set the current sorting column.
				m_subscriptionsLVItemSorter.Column = e.Column;
				m_subscriptionColumnIndex = e.Column;

				// perform the sort with these new sort options.
				SubscriptionLV.Sort();

				// show the image indicating the sort order.
				SubscriptionLV.SetSortIcon( e.Column, m_subscriptionsLVItemSorter.Order );
			}
			catch {
				//ignore errors
			}
		}

		/// <summary>
		/// Handles the dialog shown event.
		/// </summary>
		private void OpcUaServerStatusDlg_Shown( object sender, EventArgs e ) {
			// Selecting the first session raises SelectedIndexChanged, which loads that session's
			// subscriptions and enables the kill button.
			if( SessionLV.Items.Count > 0 ) {
				SessionLV.Items[ 0 ].Selected = true;
				SessionLV.Items[ 0 ].Focused = true;
				// fix the bug that list item highlight is disappeared when another control gets focus afterwards.
				SessionLV.Select();
			}
		}
		#endregion

		#region Private Fields
		/// <summary>
		/// The server whose status is shown.
		/// </summary>
		private DataAccessServer m_server;
		/// <summary>
		/// Refreshes the displayed information periodically.
		/// </summary>
		private System.Threading.Timer m_refreshTimer;
		/// <summary>
		/// Sorts the session list.
		/// </summary>
		private ListViewItemComparer m_sessionsLVItemSorter;
		/// <summary>
		/// Sorts the subscription list.
		/// </summary>
		private ListViewItemComparer m_subscriptionsLVItemSorter;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Closes the window.
		/// </summary>
		private System.Windows.Forms.Button CloseBT;
		/// <summary>
		/// Displays the list of sessions.
		/// </summary>
		private System.Windows.Forms.ListView SessionLV;
		/// <summary>
		/// The session id column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader SessionIdCH;
		/// <summary>
		/// The session name column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader SessionNameCH;
		/// <summary>
		/// The user name column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader UserNameCH;
		/// <summary>
		/// The last message received from the client.
		/// </summary>
		private System.Windows.Forms.ColumnHeader LastContactCH;
		/// <summary>
		/// Kills the sessions.
		/// </summary>
		private System.Windows.Forms.Button SessionCloseBT;
		/// <summary>
		/// Displays the list of currently values subscribed to the server.
		/// </summary>
		private System.Windows.Forms.ListView SubscriptionLV;
		/// <summary>
		/// The publishing interval column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader PublishingIntervalCH;
		/// <summary>
		/// The monitored item count column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader MonitoredItemCountCH;
		/// <summary>
		/// The subscription id column.
		/// </summary>
		private System.Windows.Forms.ColumnHeader SubscriptionIdCH;
		/// <summary>
		/// The splitter that separates the session and subscription lists.
		/// </summary>
		private System.Windows.Forms.SplitContainer SessionsSC;
		/// <summary>
		/// Shows information abut sessions.
		/// </summary>
		private System.Windows.Forms.TabControl tabControl1;
		/// <summary>
		/// The sessions tab.
		/// </summary>
		private System.Windows.Forms.TabPage SessionsTP;
		/// <summary>
		/// The subscriptions tab control.
		/// </summary>
		private System.Windows.Forms.TabControl SubscriptionTC;
		/// <summary>
		/// The page showing current subscriptions.
		/// </summary>
		private System.Windows.Forms.TabPage SubscriptionsTP;
		/// <summary>
		/// The column showing the user type.
		/// </summary>
		private System.Windows.Forms.ColumnHeader UserTypeCH;
		/// <summary>
		/// The column showing the IP address of the connection.
		/// </summary>
		private System.Windows.Forms.ColumnHeader IpAddressCH;

		/// <summary>
		/// 複数のアウトライン幅を永続化する時のデータ入れ物
		/// </summary>
		private const string widthsRegistryName = "opcua_server_status_widths";

		/// <summary>
		/// ウィンドウ位置とサイズを永続化する時のデータ入れ物
		/// </summary>
		private const string windowRegistryName = "opcua_server_status_window";
		#endregion
	}
}
