/*
 * Fills and checks the connection control's login form, starts a login, and passes connection,
 * status and loading events on to subscribers. When the form loads, it either hands off to a
 * controller held in its DataContext, or restores the stored credentials and submits right away if
 * all three fields are filled. Without a controller, AttemptLogin captures the credentials,
 * creates a new session and polls its secure handshake on a timer thread. A flag and an interlock
 * keep one attempt and one check running at a time, and the outcome is sent to the dispatcher to
 * validate credentials or report a timeout. Connection handlers restyle the form for the primary
 * connection and forward to the Fire methods, which raise each event only when it has subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
	public partial class DataHubConnection : UserControl, IAsyncReadQueueConnection
	{
		#region " User-Managed Code "

		#region " Connection Input Login Form "



		#region " Login Form Events "

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataHubConnection_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes the setup and any automatic login run once, even if the
            // control is loaded again later.
            Loaded -= DataHubConnection_Loaded;

			// Attached to the designer's connection controller (its DataContext), the form shows
			// the controller's credentials and the controller logs in (Login below).
			if (DataContext is DataHubConnectionController controller)
			{
				// Null values from the controller become empty strings, so the field checks below
				// and in Credentials_TextChanged see "" rather than null.
				tbOrganization.Text = controller.Organization ?? string.Empty;
				tbUsername.Text = controller.Username ?? string.Empty;
				// Brings the Apply button's enabled state in line with the values just filled in.
				// The early return means the controller path never auto-submits and never moves
				// focus.
				Credentials_TextChanged(this, new RoutedEventArgs());
				return;
			}

			// The organization can be edited only when no default organization is set.
			// ClearLoginFormCredentials relies on this to keep a fixed organization.
			tbOrganization.IsEnabled = string.IsNullOrEmpty(DefaultOrganization);

            tbOrganization.Text = m_Organization;
            tbUsername.Text = m_Username;
            tbPassword.Password = m_Password;

			Trace.TraceVerbose(string.Format("Credentials: {0}/{1}", tbOrganization.Text, tbUsername.Text), true);

			// Sets the Apply button state for the restored values before the auto-submit below,
			// which checks that state through ApplyButton_Click.
			Credentials_TextChanged(this, new RoutedEventArgs());

            // Give the focus to Silverlight (where a browser page hosts the application)
            try
            {
                // Any InvalidOperationException from the HTML bridge is ignored so that loading
                // goes on when the plugin cannot be focused.
                HtmlPage.Plugin.Focus();
            }
            catch (InvalidOperationException)
            {
            }

            // Focus goes to the first empty field in form order. For example, with an organization
            // but no username, the username box is focused.
            if (tbOrganization.Text == string.Empty)
                tbOrganization.Focus();
            else if (tbUsername.Text == string.Empty)
                tbUsername.Focus();
            else
                tbPassword.Focus();

            // An automatic submit needs all three values, the password included, while the Apply
            // button itself needs only organization and username.
            if (string.IsNullOrEmpty(tbOrganization.Text) || string.IsNullOrEmpty(tbUsername.Text) || string.IsNullOrEmpty(tbPassword.Password))
                return;

            // Goes through ApplyButton_Click so that its enabled check is applied to the automatic
            // submit too.
            ApplyButton_Click(sender, e);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearLoginFormCredentials()
		{
			// A disabled organization box holds the default organization, which survives the
			// clear.
			if (tbOrganization.IsEnabled)
				tbOrganization.Text = string.Empty;

			tbUsername.Text = string.Empty;

			tbPassword.Password = string.Empty;
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LayoutRoot_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			// Enter submits only when the Apply button could be pressed. Marking the key handled
			// stops it from reaching other handlers as well.
			if (ApplyButton.IsEnabled && e.Key == Key.Enter)
			{
				e.Handled = true;
				Login();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			if (ApplyButton.IsEnabled)
				Login();
		}

		/// <summary>
		/// With a controller, the trimmed organization and username are stored on it and the
		/// password is passed as typed. Otherwise a new HTTP session is started directly.
		/// </summary>
		private void Login()
		{
			if (DataContext is DataHubConnectionController controller)
			{
				controller.Organization = tbOrganization.Text.Trim();
				controller.Username = tbUsername.Text.Trim();
				controller.StartLogin(tbPassword.Password);
			}
			else
				StartNewHttpSession(true);
		}


		// ------------------------------------------------ Private Methods ----------------------------------------------- //


		#region " Attempt Login "


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttemptLogin(bool initialLogin = true)
		{
			// Only one attempt may be in flight. A second call is logged and ignored until
			// EndLoginAttempt clears the flag.
			if (m_LoginAttemptInProgress)
			{
				Trace.TraceInformation("A login attempt is already in progress.", true);
				return;
			}
            
			Trace.TraceInformation(string.Format("Attempting{0}login...", (initialLogin ? " initial " : " ")), true);

			m_LoginAttemptInProgress = true;

			// Reconnect attempts (initialLogin false) keep the credentials captured earlier
			// instead of reading the form again.
			if (initialLogin)
				CaptureLoginParameters();

			// Each attempt replaces the session, so the handshake polled below is always the one
			// for this attempt.
			HttpSession = new Valrotia.DataHubWebView.DataHubConnection.WebViewSession(null);

			// The wait dialog is skipped when the handshake is already complete or initialization
			// elements are hidden. AttemptLogin_KeyExchangeFailed dismisses it on timeout.
			if (!HttpSession.IsSecureHandshakeComplete && !InitParamSettings.HideInitializationElements)
			{
				string session_init_str = initialLogin ? "CAPTION_InitializingSecureSession" : "CAPTION_ReestablishingSecureSession"; 
				string initializingattemptlogin = ResourceManagerHelper.GetResourceTextString(session_init_str); 
				string pleasewait = ResourceManagerHelper.GetResourceTextString("TITLE_PleaseWait"); 
	        
				AppHelper.GetApplication().RequestWaitDialog(this, initializingattemptlogin, pleasewait);
			}

			// The timer fires at once and then every 1000 StatusChanged. Its state is the start time, so the
			// 30-second key-exchange limit is measured from here. For example, a start at 10:00:00
			// fails on the first tick at or after 10:00:30.
			m_CheckKeyExchangeCompleteTimer = new Timer(AttemptLogin_CheckKeyExchangeComplete, DateTime.Now, 0, 1000);

			// Do Authentication Below in AttemptLogin_Worker
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SecureHandshake_Complete(object sender, EventArgs e)
		{
			Trace.TraceVerbose("Secure handshake is complete.", true);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttemptLogin_CheckKeyExchangeComplete(object startTime)
		{
			// The timer callback runs on a thread-pool thread. Exchanging 1 in and getting 0 back
			// lets only one tick do the check; a tick that overlaps a running one skips it rather
			// than waiting.
			if (Interlocked.Exchange(ref m_AttemptLoginInterlock, 1) == 0)
			{
				Trace.TraceVerbose("Checking key exchange status...", true);

				Action action = null;

				// A null timer means EndLoginAttempt has already run, so a late tick does nothing.
				if (m_CheckKeyExchangeCompleteTimer != null)
				{
					if (HttpSession != null)
					{
						// Both outcomes end the attempt before dispatching, which stops the timer
						// so that no later tick starts a second login or failure.
						if (HttpSession.SecureHandshake.IsHandshakeComplete)
						{
							Trace.TraceVerbose("Handshake is complete...attempting login.", true);
							action = AttemptLogin_Worker;
							EndLoginAttempt();
						}
						else if (startTime is DateTime && DateTime.Now - (DateTime)startTime >= new TimeSpan(0, 0, 30))
						{
							Trace.TraceVerbose("Key exchange failed to generate RSA keys within allotted time.", true);
							action = AttemptLogin_KeyExchangeFailed;
							EndLoginAttempt();
						}
					}
					else
					{
						// With no session there is nothing to poll, so the attempt ends without an
						// action being dispatched.
						EndLoginAttempt();
					}
				}

				// UI work and the login are posted to the dispatcher instead of running on the
				// timer thread.
				if (action != null)
					StaticDispatcher.BeginInvoke(action);

				// The interlock is released even when nothing was decided, so the next tick can
				// check again.
				Interlocked.Exchange(ref m_AttemptLoginInterlock, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttemptLogin_KeyExchangeFailed()
		{
			// Dismiss the wait dialog.
			AppHelper.GetApplication().DismissWaitDialog(this);

			// Reported through StatusChanged as an error.
			SayError("Unable to initialize secure handshake with server. Failed to generate RSA Keys within allotted time.");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EndLoginAttempt()
		{
			// Clearing the flag lets AttemptLogin start a new attempt.
			m_LoginAttemptInProgress = false;

			if (m_CheckKeyExchangeCompleteTimer != null)
			{
				// Stopping the timer before dropping the reference prevents further scheduled
				// callbacks. The null is what makes a tick already in progress skip its check.
				m_CheckKeyExchangeCompleteTimer.Change(Timeout.Infinite, Timeout.Infinite);

				m_CheckKeyExchangeCompleteTimer = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AttemptLogin_Worker()
		{
			// The handshake is checked again on the dispatcher thread before credentials are
			// validated.
			if (HttpSession.SecureHandshake.IsHandshakeComplete)
				ValidateCredentials();
			else
				SayError("Unable to initialize secure handshake with server. Key exchange did not complete.");
		}
		#endregion

		#region " Login Helpers "

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CaptureLoginParameters()
		{
			// Auto-connect is turned off before the new user is set on the connection.
			m_Conn.SetAutoConnect(false);

			m_Organization = tbOrganization.Text.Trim();
			m_Username = tbUsername.Text.Trim();
			// Unlike the controller path in Login, the password is trimmed here as well as the
			// organization and username.
			m_Password = tbPassword.Password.Trim();
			
			m_Conn.SetUser(m_Organization, m_Username, m_Password, true);
		}
		#endregion

		#region " Data Connection Wrappers "

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool EnableUpdates(bool enabled)
		{
			// Returns false when there is no connection; otherwise returns the connection's own
			// result.
			return m_Conn != null && m_Conn.EnableUpdates(enabled);
		}

		public bool IsConnected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return m_Conn != null && m_Conn.IsConnected; }
		}

		public bool IsCloudConfiguration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return HttpSession != null && HttpSession.IsCloudConfiguration; }
		}
		#endregion

		#region " DataHub Connection Handlers "

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionSucceeded(object sender, DataHubConnectionEventArgs e)
		{
			// Only the primary connection changes the login form's appearance. Success restores
			// the normal, non-error look.
			if (IsPrimaryConnection)
			{
				// New connected url...(hide the status adornment...
				ShowConnectionStatusAdornment(false);
			}

			// Raised whether or not the connection is primary.
			FireConnectionSucceeded(StatusSeverity.Information, e.Message);
		}

		/// <summary>
		/// Handles the connection failed event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">DataHub status args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionFailed(object sender, DataHubConnectionEventArgs e)
		{
			// The error look is applied only when the event args report that the connection did
			// not succeed.
			if (IsPrimaryConnection)
				ShowConnectionStatusAdornment(!e.Succeeded);

			FireConnectionFailed(StatusSeverity.Error, e.Message);
		}

		/// <summary>
		/// Handles the data error event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">DataHub status args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionDataError(object sender, DataHubDataErrorEventArgs e)
		{
			FireConnectionDataError(StatusSeverity.Warning, e.Message, e.PointName, e.DataHubStatusCode);
		}

		/// <summary>
		/// Handles the no license event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">DataHub status args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionNoLicense(object sender, DataHubConnectionEventArgs e)
		{
			FireConnectionNoLicense(StatusSeverity.Warning, e.Message);
		}

		/// <summary>
		/// Handles the message received event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">DataHub status args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionMessageReceived(object sender, DataHubMessageEventArgs e)
		{
			FireConnectionMessageReceived(sender, e);
		}

		/// <summary>
		/// Handles the alive signal event.
		/// </summary>
		/// <param name="sender">Source of the event.</param>
		/// <param name="e">Event args.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Conn_ConnectionAlive(object sender, DataHubConnectionEventArgs e)
		{
		}
		#endregion

		/// <summary>
		/// Performs appropriate actions to show the connection status adornment.
		/// </summary>
		/// <param name="isError">true if the status indicates an error.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowConnectionStatusAdornment(bool isError)
		{
			// In the error state the Apply button is disabled and shows the failure label, the
			// border takes the theme error color, and the border and button show a wait cursor. A
			// false argument reverses all four.
			ApplyButton.IsEnabled = !isError;
			// The resource keys must resolve to Color values in the application resources, because
			// the lookup result is cast to Color.
			LayoutBorder.BorderBrush = new SolidColorBrush((Color)(Application.Current.Resources[isError ? "ThemeErrorFillColor" : "ThemeDarkColor"]));
			ApplyButton.Content = ResourceManagerHelper.GetResourceTextString(isError ? "LABEL_LoginConnectionFailure" : "LABEL_LoginConnect");

			LayoutBorder.Cursor = isError ? Cursors.Wait : null;
			ApplyButton.Cursor = isError ? Cursors.Wait : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbOrganization_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).SelectAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbUsername_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as TextBox).SelectAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void tbPassword_GotFocus(object sender, RoutedEventArgs e)
		{
			(sender as PasswordBox).SelectAll();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Credentials_TextChanged(object sender, RoutedEventArgs e)
		{
			// The password does not count here, so Apply can be pressed with an empty password.
			// Setting text in code refreshes this state only if this handler runs afterwards, as
			// the Loaded handler does.
			ApplyButton.IsEnabled = !string.IsNullOrEmpty(tbOrganization.Text) && !String.IsNullOrEmpty(tbUsername.Text);
		}



		/// <summary>
		/// Fires the specified status changed event with the specified params.
		/// </summary>
		/// <param name="message">the message to say</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SayInfo(string message)
		{
			// Severity Information; SayWarning and SayError differ only in severity.
			FireStatusChanged(StatusSeverity.Information, message);
		}

		/// <summary>
		/// Fires the specified status changed event with the specified params.
		/// </summary>
		/// <param name="message">the message to say</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SayWarning(string message)
		{
			FireStatusChanged(StatusSeverity.Warning, message);
		}

		/// <summary>
		/// Fires the specified status changed event with the specified params.
		/// </summary>
		/// <param name="message">the message to say</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SayError(string message)
		{
			FireStatusChanged(StatusSeverity.Error, message);
		}
        #endregion

        #region " Event Firing "
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void FireStatusChanged(StatusSeverity severity, string message)
		{
			// Every Fire method checks for subscribers first, so raising an event with no handlers
			// does nothing.
			if (StatusChanged != null)
				StatusChanged(this, new StatusEventArgs(severity, message));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionSucceeded(StatusSeverity severity, string message)
		{
			if (ConnectionSucceeded != null)
				ConnectionSucceeded(this, new StatusEventArgs(severity, message));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionFailed(StatusSeverity severity, string message)
		{
			if (ConnectionFailed != null)
				ConnectionFailed(this, new StatusEventArgs(severity, message));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionIntegrityConfirmed(StatusSeverity severity, string message)
		{
			if (ConnectionIntegrityConfirmed != null)
				ConnectionIntegrityConfirmed(this, new StatusEventArgs(severity, message));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionDataError(StatusSeverity severity, string message, string pointName, int dhStatusCode)
		{
			if (ConnectionDataError != null)
				ConnectionDataError(this, new DataErrorEventArgs(severity, message, pointName, dhStatusCode));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionNoLicense(StatusSeverity severity, string message)
		{
			if (ConnectionNoLicense != null)
				ConnectionNoLicense(this, new StatusEventArgs(severity, message));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireLoginSucceeded(string organization, string userName)
		{
            // The authenticated flag is set before the event is raised, so handlers already see
            // the new state.
            IsHttpSessionAuthenticated = true;

			if (LoginSucceeded != null)
				LoginSucceeded(this, new LoginArgs(organization, userName, null));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireLoginFailed(string organization, string userName, string reason)
		{
            // Cleared before the event is raised, for the same reason as in FireLoginSucceeded.
            IsHttpSessionAuthenticated = false;

			if (m_LoginFailed != null)
				m_LoginFailed(this, new LoginArgs(organization, userName, reason));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUserProfileLoaded(UserProfile userProfile)
		{
			if (m_UserProfileLoaded != null)
				m_UserProfileLoaded(this, new UserProfileArgs(userProfile));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FirePermissionsFailed(Exception e)
		{
			// The arguments carry no permissions, only the exception that caused the failure.
			if (m_PermissionsFailed != null)
				m_PermissionsFailed(this, new PermissionsLoadedArgs(null, e));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireContentItemListLoaded(ContentItemType contentItemType, ContentItemList contentItemList, Exception e)
		{
			if (m_ContentItemListLoaded != null)
				m_ContentItemListLoaded(this, new ContentItemListLoadedArgs(contentItemType, contentItemList, e));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireContentItemLoaded(ContentItemType contentItemType, ContentItemFileInfo contentItemFileInfo, Exception e)
		{
			if (m_ContentItemLoaded != null)
				m_ContentItemLoaded(this, new ContentItemLoadedArgs(contentItemType, contentItemFileInfo, e));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FirePagesLoaded(PageList pages, Exception e)
		{
			if (m_PagesLoaded != null)
				m_PagesLoaded(this, new PagesLoadedArgs(pages, e));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireControlListLoaded(ControlList controls, Exception e)
		{
			if (m_ControlListLoaded != null)
				m_ControlListLoaded(this, new ControlsLoadedArgs(controls, e));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireConnectionMessageReceived(object sender, DataHubMessageEventArgs e)
		{
			// The original sender is forwarded instead of this control.
			if (m_ConnectionMessageReceived != null)
				m_ConnectionMessageReceived(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FireUserSettingsLoaded(IDictionary<string, string> userSettings, Exception e)
		{
			if (m_UserSettingsLoaded != null)
				m_UserSettingsLoaded(this, new UserSettingsLoadedArgs(userSettings, e));
		}

		#endregion

		#region " Async Read Queue "

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool AwaitingContentItemLists()
		{
			// True while at least one content item list read is still pending.
			return m_PendingContentItemLists.Count > 0;
		}

		/// <summary>
		/// Reads a DataHub content item list, and fires an event to indicate when the read operation is complete.
		/// </summary>
		/// <param name="contentItemType">Type of DataHub content item.</param>
		/// <param name="filter">Optional filter.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReReadContentItemList(ContentItemType contentItemType, string filter = null)
		{
			// An empty filter is treated as null, so "" and null both request the unfiltered list.
			if (string.IsNullOrEmpty(filter))
				filter = null;

			ReadContentItemList(contentItemType, filter);

			// Subscribers are told about the request after the read has been issued.
			if (m_ContentListRequested != null)
				m_ContentListRequested(this, new EventArgs());
		}

		/// <summary>
		/// Reads a DataHub content item list without a filter.
		/// </summary>
		/// <param name="contentItemType">Type of DataHub content item.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadContentItemList(ContentItemType contentItemType)
		{
			// Same as calling ReadContentItemList with a null filter; no ContentListRequested
			// event is raised.
			ReadContentItemList(contentItemType, null);
		}
		#endregion

		#endregion
	}
}
