namespace RemoteConfig.Extras
{
	using System;
	using System.IO;
	using System.Text;
	using System.Windows.Controls;
	using System.Windows.Threading;

	using Valrotia.DataHubAPI;
	using Valrotia.NancyApi.Model;

	// Connection class to simplify remote data view
	public class DataHubDataClient : global::Valrotia.DataHubAPI.IDataHubEventConsumer
	{
		// Owning object
		private DispatcherObject Parent;

		// Connector
		public DataHubConnector<DataPoint> Connector;
		private UiConfig Config;

		// Repopulate timer
		private DispatcherTimer DomainUpdateTimer;
		
		// Repopulate timer tick
		private void DomainUpdateTick(object sender, EventArgs e)
		{
			// Polling only writes while connected. A failed write is swallowed so it never escapes
			// the timer tick, and the next tick tries again.
			if (Connector.isConnected())
			{
				try
				{
					// get updated list of domains
					Connector.writeCommand("(domains)");
				}
				catch { }
			}
		}

		// Data model access
		public DataModel<DataPoint> Model { get { return Connector.getPointCache(); } }

		// Client registrar
		public PointRegistrar<DataPoint> Registrar { get; set; }

		// Domain populate handler
		public event EventHandler<DataDomain> DomainAdded;

		// Connection fail event to host
		public event EventHandler<string> ConnectionFailed;

		// Connection success event to host
		public event EventHandler<string> ConnectionSucceeded;

		// DataModel change event
		public event EventHandler<DataPointBase[]> DataModelChanged;

		// Connection Info Received event
		public event EventHandler<DataHubConnectionList> ConnectionInfoReceived;

		// Script Log Event
		public event EventHandler<ScriptLogMessage> ScriptLogMessageReceived;

		// Event Log Event
		public event EventHandler<EventLogMessage> EventLogMessageReceived;

		// Connection Log Event
		public event EventHandler<EventLogMessage> ConnectionLogEvent;

		// Constructor
		public DataHubDataClient(DispatcherObject parent)
		{
			Parent = parent;
			Connector = new DataHubConnector<DataPoint>(this);
			Connector.SetSynchronizationObject(Parent);

			// Assign Model
			Connector.initializePointCache(new DataModel<DataPoint>());

			// Assign handlers
			Model.OnDomainAdded += Model_OnDomainAdded;
			Model.OnPointHierarchyChanged += Model_OnPointHierarchyChanged;

			// wrap us in a registrar
			Registrar = new PointRegistrar<DataPoint>(Connector);
		}

		private void Log(TraceSeverity severity, string message)
		{
			ConnectionLogEvent?.Invoke(this,
				new EventLogMessage(DateTime.Now.ToLocalTime().ToString(),
				(int)LogType.APIEvent, (int)severity, message));
		}

		private void Model_OnPointHierarchyChanged(DataPointBase point, DataPointBase oldparent)
		{
			// Listeners get a two-element array: index 0 is the moved point and index 1 is its old
			// parent.
			DataModelChanged?.Invoke(this, new DataPointBase[] { point, oldparent });
		}
		private void Model_OnDomainAdded(DataDomain domain)
		{
			DomainAdded?.Invoke(this, domain);
		}

		// Connect to system
		public void Connect(UiConfig config)
		{
			// copy me
			var connInfo = config.ConnectionConfig;

			// Kept so onConnectionSuccess can read IsAuthRequired. It must be set before
			// openConnection.
			Config = config;

			// assign connector
			Connector.setConnectionParms(connInfo.HostName, connInfo.DataPort, connInfo.Username, connInfo.Password);

			// set proxy config
			if (config.UseProxy)
				Connector.setProxyParms(connInfo.ProxyHostname, connInfo.ProxyPort, connInfo.ProxyUsername, connInfo.ProxyPassword);
			else
				Connector.setProxyParms(null, 0, null, null);

			// WebSocket works only if both is true.  TCP only if config is false and WebSocket otherwise
			var connectionType = config.HaveWebSocket && connInfo.IsWebSocket ?
				DataHubConnectionType.WebSocket : DataHubConnectionType.TCP;

			Connector.SetConnectionType(connectionType);
			Connector.setSsl(connInfo.TcpIsSsl, connInfo.AcceptInvalidCertificates, null);
			// Heartbeat times and the reconnection delay are in milliseconds. All timers are set
			// up and started before openConnection, which comes last.
			Connector.setHeartbeatTimes(5000, 30000);
			Connector.setReconnectionDelay(5000);
			Connector.startHeartbeatTimers();
			Connector.startReconnectionTimer();

			Connector.openConnection();
		}

		public void Disconnect()
		{
			if (Connector != null)
			{
				// Both timers are cancelled before shutdown, so the link is only closed once the
				// user asks.
				Connector.cancelReconnectionTimer();
				Connector.cancelHeartbeatTimers();
				Connector.shutdown("User requested disconnection");
			}
		}

		#region DataHubEventConsumer implementation
		public void onAlive(object connector)
		{
		}

		/// <summary>
		/// Messages the model does not consume are handled by their first argument, and unknown
		/// ones are dropped. "clog" and "slog" need index 2 and "trace" needs index 5.
		/// </summary>
		public void onAsyncMessage(object connector, string[] arguments)
		{
			// try to digest it
			if (!Model.ProcessCommand(arguments))
			{
				// Things that should be here: domain lookups
				if (arguments[0] == "domains")
				{
					// Each point should have an associated domain...
					// we need to lookup any we don't have
					for (int argpos = 1; argpos < arguments.Length; argpos++)
					{
						// Only missing domains are looked up, so the five-second "(domains)" poll
						// does not repeat lookups for domains already known.
						if (!Model.HasDomain(arguments[argpos]))
							((global::Valrotia.DataHubAPI.DataModelBase)Model).LookupDomain(arguments[argpos]);
					}
				}
				else if (arguments[0] == "clog")
				{
					const string prefix = "<DataHubConnectionList>";
					const string suffix = "</DataHubConnectionList>";

					// The payload has no root element. Wrapping it gives XmlSerializer the single
					// DataHubConnectionList root it expects.
					string xml = prefix + arguments[2] + suffix;

					StreamReader streamReader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), Encoding.UTF8);
					System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DataHubConnectionList));
					var connections = (DataHubConnectionList)serializer.Deserialize(streamReader);
					ConnectionInfoReceived?.Invoke(this, connections);
				}
				else if (arguments[0] == "slog")
				{
					// double.Parse uses the invariant culture and throws FormatException on text
					// that is not a number.
					ScriptLogMessage msg = new ScriptLogMessage(double.Parse(arguments[1], System.Globalization.CultureInfo.InvariantCulture), arguments[2]);
					ScriptLogMessageReceived?.Invoke(this, msg);
				}
				else if (arguments[0] == "trace")
				{
					// The fields map as follows: 1 is type, 2 is severity, 4 is time, 5 is text.
					// Index 3 is not used.
					EventLogMessage msg = new EventLogMessage(arguments[4], int.Parse(arguments[1]), int.Parse(arguments[2]), arguments[5]);
					EventLogMessageReceived?.Invoke(this, msg);
				}
			}
		}

		public void onConnecting(object connector, string host, int port)
		{
		}

		public void onConnectionFailure(object connector, string host, int port, string reason)
		{
			// if we were polling for domains, stop now.
			if (DomainUpdateTimer != null)
			{
				// Nulling the timer lets the next success create a fresh one, and a second failure
				// skips the stop.
				DomainUpdateTimer.Stop();
				DomainUpdateTimer = null;
			}

			// Remove all point watches of any type
			Registrar.Clear();

			Log(TraceSeverity.ERROR, string.Format("Data connection to {0}:{1} failed: {2}", host, port, reason));

			// notify anyone who cares
			ConnectionFailed?.Invoke(this, string.Format("{0}:{1}", host, port));
		}

		public void onConnectionSuccess(object connector, string host, int port)
		{
			Log(TraceSeverity.INFO, string.Format("Data connection to {0}:{1} succeeded", host, port));

			// request that we get adminlevel access, if we have to
			if (Config.IsAuthRequired)
			{
				// This sends, for example, (client "Remote Config Administrator (user)" "ADM").
				Connector.writeCommand(string.Format("(client \"{0} ({1})\" \"{2}\")",
					"Remote Config Administrator",
					Connector.Options.FullUsername,
					"ADM"));
			}

			// clear domain list to be safe
			Model.ClearHierarchy();

			// notify anyone who cares
			ConnectionSucceeded?.Invoke(this, string.Format("{0}:{1}", host, port));

			// start polling for domains since they don't show up any other way
			DomainUpdateTimer = new DispatcherTimer(new TimeSpan(0, 0, 5),
				DispatcherPriority.Normal, DomainUpdateTick, Parent.Dispatcher);
		}

		public void onError(object connector, int status, string message, string cmd, string parms)
		{
			Log(TraceSeverity.ERROR, string.Format("Command error on {0}:{1}: {2} {3}: {4}", Connector.getHostname(), Connector.getPort(), cmd, string.Join(" ", parms), message));
		}

		// signal that a point value changed but we don't care here
		public void onPointChange(object connector, DataPoint point)
		{
		}

		// signal that a point value update occured but we don't care about here
		public void onPointEcho(object connector, DataPoint point)
		{
		}

		public void onStatusChange(object connector, int oldstate, int newstate)
		{
		}

		public void onSuccess(object connector, string cmd, string parms)
		{
		}

		#endregion
	}
}
