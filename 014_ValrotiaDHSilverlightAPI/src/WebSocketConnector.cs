namespace Valrotia.DHSilverlightAPI
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;
	using System.Windows.Browser;

    /// <summary>
    /// WebSocket connector class.
    /// </summary>
    public class WebSocketConnector : DataHubConnector
	{
		string _myname;
		string _host;
		int _port;

        /// <summary>
        /// Connects through the page's script WebSocket to the hub at host and port.
        /// </summary>
        public WebSocketConnector(DataHubEventConsumer consumer, System.Windows.Threading.Dispatcher dispatcher, string host, int port,
            string applicationName, string licenseType)
            : base(consumer, dispatcher, applicationName, licenseType)
        {
            // Host and Port have private setters and are never changed after construction.
            Host = host;
            Port = port;
        }

        /// <summary>
        /// Property for Sender name.
        /// </summary>
		public string MyName
		{
			get { return _myname; }
			private set { _myname = value; }
		}

        /// <summary>
        /// Property holds the DNS name or numeric IP address 
        /// of the hub.
        /// </summary>
        public string Host
		{
			get { return _host;	}
			private set { _host = value;}
		}

        /// <summary>
        /// Property holds the port of the hub.
        /// </summary>
        public int Port
		{
			get { return _port; }
			private set { _port = value; }
		}

        /// <summary>
        /// This method adds incoming data to the message buffer.
        /// </summary>
        /// <param name="s">Data received from the web socket.</param>
        [ScriptableMember]
		public int AddIncomingSocketData(string s)
		{
			// The returned length counts UTF-8 bytes, not characters: "é" counts as 2.
			byte[] bytes = UTF8Encoding.UTF8.GetBytes(s);
			int len = bytes.Length;
			int offset = 0;
			
			m_idletime = 0;
			
			while (offset < len)
			{
				ExpandBuffer();
				// Each pass copies as much as the free space allows: with 10 bytes left and 4
				// free, it copies 4 and loops.
				int bump = Math.Min(len - offset, m_buflen - m_offset);
				Array.Copy(bytes, offset, m_buffer, m_offset, bump);
				m_offset += bump;
				offset += bump;

			}
			
			m_idletime = 0;
			
			// Messages are parsed only after the whole chunk has been buffered.
			ProcessMessageBuffer();
			
			return len;
		}

		/// <summary>
        /// This method allows web socket to notify us that a connection has been made.
        /// </summary>
        [ScriptableMember]
		public void WebSocketConnected()
		{
			setConnState(DHC_STATE_CONNECTED);
		}
		
		/// <summary>
        /// This method allows web socket to notify us that a connection has been closed.
        /// </summary>
        /// <param name="reason">Reason for disconnected message.</param>
        [ScriptableMember]
		public void WebSocketDisconnected(string reason)
		{
			// The state changes before the failure callback, so handlers already see the new
			// state.
			setConnState(1);
			// Any close reported by the page script is treated as an error.
			onConnectionFailure(Host, Port, reason, true);
		}
		
		/// <summary>
        /// This method will transmit data out the web socket.
        /// </summary>
        /// <param name="data">Data to be sent to destination.</param>
        private Exception SendOutgoingSocketData(string data)
		{
			// Null means the data was handed to the script; failures are returned, not thrown.
			Exception rv = null;
			
			try 
			{
				// Calls the page's global script function; a missing function surfaces as the
				// caught exception.
				HtmlPage.Window.Invoke("WebSocketSend", data);
			}
			catch (Exception ex)
			{
				rv = ex;
			}
			
			return rv;
		}

        /// <summary>
        /// This method closes the connection to the Hub.
        /// </summary>
        /// <param name="reason">The reason to close the connection.</param>
        /// <param name="isError">The error occured if true.</param>
        /// <param name="silent">True for silent closing of the connection and 
        /// Standard disconnect otherwise.</param>
        public override void closeConnection(string reason, bool isError = true, bool silent = false)
        {
            // Callbacks are switched off before the close request, so a silent close raises no
            // events.
            if (silent)
                m_SendEvents = false;	// don't allow callbacks

            // Close is requested only when connected or in state 240, which openConnection sets;
            // this method never changes the state itself.
            if (m_connstate == DHC_STATE_CONNECTED ||
                m_connstate == 240)
			{
				try 
				{
					HtmlPage.Window.Invoke("WebSocketDisconnect", reason);
				}
				catch (Exception ex)
				{
					reason = "Web socket close failed: " + ex.Message + ": " + reason;
				}
			}
		}

        /// <summary>
        /// This method opens a connection to the Hub.
        /// </summary>
        /// <returns>0 if connection is opened.</returns>
        public override Int32 openConnection()
		{
			// Repeated opens while connected or connecting do nothing and return 0.
			if (m_connstate == DHC_STATE_CONNECTED ||
				m_connstate == 240)
			{
				return 0;
			}
			
			try
			{
				// The state is set before the script call, so a second call during connecting
				// returns early; WebSocketConnected later marks the connection as connected.
				setConnState(240);
					
				HtmlPage.Window.Invoke("WebSocketConnect", Host, Port);
			}
			catch (Exception e)
			{
				string reason = "Web socket open failed: " + e.Message;
				// Failures are reported through the callback; the return value is 0 either way.
				onConnectionFailure(Host, Port, reason, true);
			}

			return 0;
		}

        /// <summary>
        /// This method sends data to the specified connection.
        /// </summary>
        /// <param name="conn">Connection parameter.</param>
        /// <param name="data">Specifies the data to be transmitted.</param>
        protected override Exception Send(DataHubConnector conn, string data)
        {
            // conn must be a WebSocketConnector, otherwise the cast yields null and this throws
            // NullReferenceException.
            return (conn as WebSocketConnector).Send(data);
        }

        /// <summary>
        /// This method sends data out the socket.
        /// </summary>
        /// <param name="data">Specifies the data to be transmitted.</param>
        protected override Exception Send(string data)
        {
            return SendOutgoingSocketData(data);
        }

        /// <summary>
        /// This method authenticates the connection with the Hub.
        /// </summary>
        public override Exception sendLogin()
        {
            // Only a clone carrying its parent's session id can log in; it authenticates as the
            // data link of that session.
            if (ParentSessionId != System.Guid.Empty)	// If this connection is a clone,
            {
                //	authenticate that it is the data link for the http connection.
                return writeCommand("(auth_clone " + escapedString(ParentSessionId.ToString(), true) + ")");
            }
            // The error is returned, not thrown, so callers must check the result.
            return new Exception("HTTP session id is not set. Cannot authenticate data connection.");
        }
	}
}
