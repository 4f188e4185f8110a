using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
	/// <summary>
	/// The service connector provides a main-thread container for connector
	/// threads that interface with external systems.  It tracks connection
	/// configurations, starting/stopping connections as configuration settings
	/// change.
	/// </summary>
	/// <typeparam name="ConfigType">Configuration data structure type</typeparam>
	/// <typeparam name="ConnectionConfigType">Connection configuration data type</typeparam>
	/// <typeparam name="ThreadType">Connection thread type</typeparam>
	/// <typeparam name="PointType">Point type</typeparam>
	public class ServiceConnectorMain<ConfigType, ConnectionConfigType, ThreadType, PointType> : PluginClass
		where ConfigType : IConnectorConfig<ConnectionConfigType, PointType>, new()
		where ConnectionConfigType : IEquatable<ConnectionConfigType>, new()
		where ThreadType : ThreadClass
		where PointType : DataPoint, new()
	{
		public ConfigType Config { get; set; }

		private Dictionary<Guid, bool> RestartRequests = new Dictionary<Guid, bool>();

		/// <summary>
		/// Once we are loaded, set up our configuration labels
		/// </summary>
		/// <param name="commandline">Command line used to start plugin</param>
		public override void OnLoadComplete(string commandline)
		{
			// The labels are set both here and on activation, so the base load step has to run
			// first.
			base.OnLoadComplete(commandline);
			SetConfigLabels();
		}

		/// <summary>
		/// Read the configuration file, default it if necessary, and set up the service
		/// </summary>
		public override void OnActivatePlugin()
		{
			base.OnActivatePlugin();
			// ReadConfigFile may return null, for example when the file is absent; a default
			// config object takes its place so later steps never see null.
			Config = this.ReadConfigFile<ConfigType>(m_ConfigFile);
			if (Config == null)
			{
				Config = new ConfigType();
			}
			SetConfigLabels();
			// The current Config is passed in as the new config, so only connections whose thread
			// is null and that are enabled get started.
			ApplyConfiguration(Config);
		}

		/// <summary>
		/// Update the mainline's configuration labels using the config's labels.
		/// </summary>
		public virtual void SetConfigLabels()
		{
			m_IconLabel = "Connector";
			m_ConfigLabel = "Service Connector Object";
		}

		/// <summary>
		/// Perform a deep compare of members of this configuration vs the target.  This
		/// will automatically stop/restart service connection threads as necessary to
		/// handle changes in connection configuration.
		/// </summary>
		/// <param name="newConfig">Replacement configuration object</param>
		public virtual void ApplyConfiguration(ConfigType newConfig)
		{
			// Threads are stopped only when the service is being switched off; switching it on
			// starts them through UpdateConnection below.
			if (Config.IsEnabled != newConfig.IsEnabled && !newConfig.IsEnabled)
			{
				foreach (var conn in Config.GetConnections())
				{
					StopConnection(Config, conn.Id, false);
				}
			}
			Config.IsEnabled = newConfig.IsEnabled;
			// The union covers IDs in either config, so removed, added and changed connections are
			// all visited, each ID once.
			var connections = Config.GetConnections().Select(x => x.Id);
			connections = connections.Union(newConfig.GetConnections().Select(x => x.Id));
			foreach (var id in connections)
			{
				UpdateConnection(Config, newConfig, id);
			}
			// Connection entries have already been brought in line by UpdateConnection; CopyFrom
			// then carries over the remaining fields.
			if (!Object.Equals(Config, newConfig))
			{
				Config.CopyFrom(newConfig);
			}
		}

		/// <summary>
		/// Denote that we should update our windows to reflect the new configuration.
		/// Derived classes override this to refresh their windows.
		/// </summary>
		/// <param name="newConfig">Replacement configuration</param>
		public virtual void UpdateWindowContents(ConfigType newConfig)
		{
			// nop
		}

		/// <summary>
		/// Given a new configuration, apply it and update the configuration file as well.
		/// </summary>
		/// <param name="newConfig">Replacement configuration</param>
		public void ApplyAndWriteConfiguration(ConfigType newConfig)
		{
			// Runs on the main line because the config and RestartRequests are only touched there;
			// the file is written only when something changed.
			RunInMainlineSync(() =>
			{
				if (!Config.Equals(newConfig))
				{
					ApplyConfiguration(newConfig);
					this.WriteConfigFile(newConfig, m_ConfigFile);
					UpdateWindowContents(newConfig);
				}
			});
		}

		/// <summary>
		/// Answers if the provided id is not found in the config object.
		/// </summary>
		/// <param name="oldConfig">Config object</param>
		/// <param name="id">Connection ID</param>
		/// <returns>True if the ID is not in the config.</returns>
		public static bool IsNewConnection(ConfigType oldConfig, Guid id)
		{
			return FindConnection(oldConfig, id) == null;
		}

		/// <summary>
		/// Looks through the connection list and returns the item that has a matching ID#.
		/// </summary>
		/// <param name="config">The config to search</param>
		/// <param name="id">The Connection ID # to match</param>
		/// <returns>The matching connection, or null if none match.</returns>
		public static IConnectionConfig<ConnectionConfigType, PointType> FindConnection(ConfigType config, Guid id)
		{
			foreach (var conn in config.GetConnections())
			{
				if (conn.Id.Equals(id))
				{
					return conn;
				}
			}
			return null;
		}

		/// <summary>
		/// Update the connection status for a connection in our configuration.  If this connection
		/// does not have a UI representation, this won't do anything.
		/// </summary>
		/// <param name="id">Connection ID</param>
		/// <param name="status">Status update</param>
		public virtual void SetStatus(Guid id, string status)
		{
			var conn = Config.GetConnections().FirstOrDefault(x => x.Id == id);
			if (conn != null)
			{
				conn.SetStatus(status);
			}
		}

		/// <summary>
		/// Update the oldConfig's connection status according to newconfig.  This may involve
		/// starting or stopping connection threads.
		/// </summary>
		/// <param name="oldConfig">Existing configuration</param>
		/// <param name="newConfig">Proposed new configuration</param>
		/// <param name="id">ID of the connection configuration in question</param>
		/// <returns>True if any changes were made</returns>
		private bool UpdateConnection(ConfigType oldConfig, ConfigType newConfig, Guid id)
		{
			var changed = false;
			var oldEntry = FindConnection(oldConfig, id);
			var newEntry = FindConnection(newConfig, id);
			if (oldEntry != null || newEntry != null)
			{
				if (newEntry == null)
				{
					StopConnection(oldConfig, oldEntry.Id, false);
					oldConfig.RemoveConnection(oldEntry);
					changed = true;
				}
				else if (oldEntry == null || oldEntry.GetType() != newEntry.GetType())
				{
					if (oldEntry != null)
					{
						StopConnection(oldConfig, oldEntry.Id, false);
						oldConfig.RemoveConnection(oldEntry);
					}
					oldEntry = Activator.CreateInstance(newEntry.GetType()) as IConnectionConfig<ConnectionConfigType, PointType>;
					oldEntry.CopyFrom(newEntry);
					// The copied Thread belongs to newEntry; clearing it lets MaybeStartConnection
					// see that no thread is running.
					oldEntry.Thread = null;	// force a start
					oldConfig.AddConnection(oldEntry);
					MaybeStartConnection(Config, oldEntry.Id);
					changed = true;
				}
				else if (!oldEntry.Equals((ConnectionConfigType)newEntry) || (oldEntry.Thread == null && oldEntry.IsEnabled))
				{
					// When both configs hold the same object, as on activation, copying onto
					// itself is skipped.
					if (oldEntry != newEntry)
					{
						oldEntry.CopyFrom(newEntry);
					}
					// If a thread is running, it is stopped and a restart is queued for when it
					// terminates; if none is running and the entry is enabled, it is started at
					// once.
					StopConnection(oldConfig, oldEntry.Id, newEntry.IsEnabled);
					changed = true;
				}
			}
			return changed;
		}

		/// <summary>
		/// Looking up the connection corresponding to the ID#, start it if the configuration
		/// calls for it to be started.
		/// </summary>
		/// <param name="config">Config object containing connection configurations</param>
		/// <param name="id">Connection ID number (GUID)</param>
		/// <returns>True if a connection was started</returns>
		private bool MaybeStartConnection(ConfigType config, Guid id)
		{
			var conn = FindConnection(config, id);
			bool started = false;
			if (conn != null)
			{
				started = MaybeStartConnection(config, conn);
			}
			return started;
		}

		/// <summary>
		/// If this connection is enabled, and we're not already running a thread,
		/// start the thread running.
		/// </summary>
		/// <param name="conn">Connection configuration</param>
		private bool MaybeStartConnection(ConfigType config, IConnectionConfig<ConnectionConfigType, PointType> conn)
		{
			bool started = false;
			// Both the service and the connection must be enabled, and a connection never gets a
			// second thread.
			if (config.IsEnabled && conn.IsEnabled && conn.Thread == null)
			{
				StartConnection(config, conn);
				started = true;
			}
			return started;
		}

		/// <summary>
		/// Unconditionally start a connection.
		/// </summary>
		/// <param name="conn">Connection configuration</param>
		/// <returns>Connection thread object</returns>
		private ThreadType StartConnection(ConfigType config, IConnectionConfig<ConnectionConfigType, PointType> conn)
		{
			conn.Thread = (ThreadType)InstantiateThread(conn.ThreadType, new ConnectorThreadArgs<ConnectionConfigType>() { ConnectionConfig = (ConnectionConfigType)conn, MainThread = this });
			conn.Thread.IsTerminating += Thread_IsTerminating;
			return (ThreadType)conn.Thread;
		}

		/// <summary>
		/// Trap a self-initiated thread shutdown to remove that thread from our list.
		/// </summary>
		/// <param name="sender">The service thread</param>
		private void Thread_IsTerminating(ThreadClass sender)
		{
			// The terminate event can arrive on the connector thread, so the shared state is
			// changed on the main line.
			RunInMainlineAsync(() =>
			{
				var conn = Config.GetConnections().FirstOrDefault(x => x.Thread == sender);
				if (conn != null)
				{
					conn.Thread = null;
					// A restart runs only after the old thread has cleared its slot, so two
					// threads never share one connection.
					if (RestartRequests.ContainsKey(conn.Id))
					{
						if (RestartRequests[conn.Id])
						{
							MaybeStartConnection(Config, conn);
						}
						RestartRequests.Remove(conn.Id);
					}
				}
			});
		}

		/// <summary>
		/// Look up a connection by ID # and stop it, optionally requesting restart
		/// later.
		/// </summary>
		/// <param name="config">Config object containing connection configurations</param>
		/// <param name="id">Connection ID# (GUID)</param>
		/// <param name="restart">Set to true to restart the connection after stopping</param>
		private bool StopConnection(ConfigType config, Guid id, bool restart)
		{
			var conn = FindConnection(config, id);
			bool stopped = false;

			if (conn != null && conn.Thread != null)
			{
				if (restart)
				{
					// The restart happens later in Thread_IsTerminating, once the thread really
					// exits.
					RestartRequests[id] = true;
				}
				else if (RestartRequests.ContainsKey(id))
				{
					// A stop with no restart cancels any restart that was queued earlier.
					RestartRequests.Remove(id);
				}
				stopped = StopConnection(config, conn);
			}
			else if (conn != null && restart)
			{
				MaybeStartConnection(config, conn);
			}
			return stopped;
		}

		/// <summary>
		/// Unconditionally stop the connection.  If we were not supposed to be running, or are already
		/// set to null because the thread logic determined that we're finished, don't do anything.
		/// </summary>
		/// <param name="conn">Connection configuration</param>
		/// <returns>True if we stopped the connection</returns>
		private bool StopConnection(ConfigType config, IConnectionConfig<ConnectionConfigType, PointType> conn)
		{
			bool stopped = false;
			if (conn.Thread != null)
			{
				TerminateThread(conn.Thread);
				stopped = true;
			}
			return stopped;
		}
	}

	/// <summary>
	/// Generic connector thread arguments
	/// </summary>
	/// <typeparam name="ConnectionConfigType">Connection configuration data type</typeparam>
	public class ConnectorThreadArgs<ConnectionConfigType>
	{
		public PluginClass MainThread;
		public ConnectionConfigType ConnectionConfig;
	}
}
