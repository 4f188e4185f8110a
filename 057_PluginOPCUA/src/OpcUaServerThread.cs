/*
 * Runs the plugin's OPC UA server as a thread. Run reads two test delay settings and calls
 * UAServerThreadProc, which fills the SDK application configuration (session limits, request
 * threads, and base addresses built from the enabled endpoints), checks the instance certificate,
 * starts a domain-detect timer and calls ApplyConfiguration. ApplyConfiguration builds a
 * DataAccessServer or AlarmServer, copies settings into it, starts it and opens firewall ports.
 * Data-model events and host callbacks are forwarded to m_UAServer. Two timers hand their work to
 * another thread, each guarded by an Interlocked flag so a tick is skipped while the previous job
 * runs. OnTerminate undoes startup before the base class disposes the data model.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

using Valrotia;

using Opc.Ua;
using Opc.Ua.Server;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
	//==============================================================
	public class OpcUaServerThread : OpcUaThread
	{
		/// <summary>
		/// Assigned only in ApplyConfiguration, so it stays null before startup finishes or when
		/// startup throws earlier; members that use it without a null check rely on startup having
		/// succeeded.
		/// </summary>
		private DataAccessServer m_UAServer;
        /// <summary>
        /// Created in UAServerThreadProc to fire after 1 s and then every 2 s; stopped and disposed
        /// in OnTerminate.
        /// </summary>
        private System.Threading.Timer m_DomainDetectTimer;
		private HttpNamespaceManager.Lib.HttpApi m_HTTPNamespaceManager;

		/// <summary>
		/// UpdateServerStatus sets only CurrentTime and State here, and GetServerStatus returns
		/// this same instance to callers.
		/// </summary>
		ServerStatusDataType m_serverStatus = new ServerStatusDataType();
		Dictionary<string, CommandSpec> m_externalCommands = new Dictionary<string, CommandSpec>();


        /// <summary>
        /// 0 while idle and 1 while a description update job is queued or running; taken by
        /// CompareExchange and released at the end of that job.
        /// </summary>
        private int m_updateInterlock;
        private System.Threading.Timer m_updateTimer;

        /// <summary>
        /// Set by OnTerminate; m_stopping is set only through the IsStopping setter.
        /// </summary>
        private bool m_terminating;
		private bool m_stopping;
		private bool m_restartAfterStop;

		public bool IsStopping
		{
			// Because the getter ORs both flags, setting false cannot clear a stop that
			// OnTerminate has already begun.
			get { return m_terminating || m_stopping; }
			set { m_stopping = value; }
		}

		public bool RestartAfterStop
		{
			get { return m_restartAfterStop; }
			set { m_restartAfterStop = value; }
		}

        /// <summary>
        /// Holds the flags last stored by RegisterDomain for each domain; a domain that is not
        /// present reads as 0.
        /// </summary>
        public Dictionary<string, DomainRegister> RegisteredDomains { get; set; } = new Dictionary<string, DomainRegister>();

        /// <summary>
        /// Both values come from settings in Run; a missing or non-numeric setting gives 0.
        /// </summary>
        public int Testing_WriteReplyDelay;
        public int Testing_ReadReplyDelay;

        public PluginClass.lambdaExpression serverTerminateCallback;

        /// <summary>
        /// The base constructor runs first and creates DataModel, so these handlers are attached at
        /// construction, while m_UAServer is still null; their null-conditional calls drop events
        /// until the server exists.
        /// </summary>
        public OpcUaServerThread()
		{
            // listeners for third party changes in the domains
            if (DataModel != null)
            {
                DataModel.OnPointCreated       += DataModel_OnPointCreated;
                DataModel.OnPointHierarchyChanged += DataModel_OnPointHierarchyChanged;
                DataModel.OnDomainAdded        += DataModel_OnDomainAdded;
                DataModel.OnPointMetadataChanged += DataModel_OnPointMetadataChanged;
            }
        }

        /// <summary>
        /// Returns 0 when the setting is absent or Convert.ToInt32 rejects it; for example, "250"
        /// gives 250 and "abc" gives 0.
        /// </summary>
        private int GetSettingsInt(string key)
        {
            object o = GetSetting(key);
            if (o != null) { try { return Convert.ToInt32(o); } catch { } }
            return 0;
        }

        public DataAccessServer OpcUaServerInstance
		{
			get { return m_UAServer; }
		}

		public int SessionCount
		{
			get
			{
				// Reports 0 when the server, its instance or its session manager is not ready, or
				// when the query throws.
				int count = 0;
				try
				{
					if (m_UAServer != null && m_UAServer.ServerInstance != null && m_UAServer.ServerInstance.SessionManager != null)
					{
						count = m_UAServer.ServerInstance.SessionManager.GetSessions().Count;
					}
				}
				catch
				{
					count = 0;
				}
				return count;
			}
		}

		public int SubscriptionCount
		{
			get
			{
				int count = 0;
				try
				{
                    if (m_UAServer == null || m_UAServer.ServerInstance == null || m_UAServer.ServerInstance.SubscriptionManager == null)
                    {
                        return 0;
                    }
                    count = m_UAServer.ServerInstance.SubscriptionManager.GetSubscriptions().Count;
				}
                catch
				{
					count = 0;
				}
				return count;
			}
		}		

		/// <summary>
		/// Opens the rejected-certificate store named in the application configuration and counts
		/// its entries; the using block disposes the store, and any failure (no configuration or an
		/// unreadable path) gives 0.
		/// </summary>
		public int RejectedCount
		{
			get
			{
                if (m_UAServer == null) return 0;

				int count = 0;
				try
				{
					CertificateStoreIdentifier rejectedStore = new CertificateStoreIdentifier();
					rejectedStore.StoreType = OpcUaAppConfiguration.SecurityConfiguration.RejectedCertificateStore.StoreType;
					rejectedStore.StorePath = OpcUaAppConfiguration.SecurityConfiguration.RejectedCertificateStore.StorePath;

					using (ICertificateStore store = rejectedStore.OpenStore())
						count = store.Enumerate().Count;
				}
				catch
				{
					count = 0;
				}
				return count;
			}
		}

		public override ThreadType ThreadType
		{
			get { return ThreadType.Server; }
		}

		/// <summary>
		/// This wrapper and the ones below read and write m_UAServer without a null check;
		/// ApplyConfiguration sets them right after it creates the server.
		/// </summary>
		public bool AutoAcceptUntrustedCertificate
		{
			get { return this.m_UAServer.AutoAcceptUntrustedCertificate; }
			set { this.m_UAServer.AutoAcceptUntrustedCertificate = value; }
		}

		public bool DiagnosticsEnabled
		{
			get { return this.m_UAServer.DiagnosticsEnabled; }
			set { this.m_UAServer.DiagnosticsEnabled = value; }
		}

		public bool MaxSessionCountEnabled
		{
			get { return this.m_UAServer.MaxSessionCountEnabled; }
			set { this.m_UAServer.MaxSessionCountEnabled = value; }
		}

		public int MaxSessionCount
		{
			get { return this.m_UAServer.MaxSessionCount; }
			set { this.m_UAServer.MaxSessionCount = value; }
		}

		public bool MaxSubscriptionCountEnabled
		{
			get { return this.m_UAServer.MaxSubscriptionCountEnabled; }
			set { this.m_UAServer.MaxSubscriptionCountEnabled = value; }
		}

		public int MaxSubscriptionCount
		{
			get { return this.m_UAServer.MaxSubscriptionCount; }
			set { this.m_UAServer.MaxSubscriptionCount = value; }
		}

		public bool NotValidateTimeBetweenSystem
		{
			get { return m_UAServer.NotValidateTimeBetweenSystem; }
			set { m_UAServer.NotValidateTimeBetweenSystem = value; }
		}

		public bool AllowCreateNodes
		{
			get { return this.m_UAServer.AllowCreateNodes; }
			set { this.m_UAServer.AllowCreateNodes = value; }
		}

		/// <summary>
		/// Setting this only writes the plugin configuration, which ApplyConfiguration reads when
		/// it chooses between AlarmServer and DataAccessServer.
		/// </summary>
		public bool IsAlarmServerEnabled
		{
			get { return this.m_pluginConfig.OpcUaServer.IsAlarmServerEnabled; }
			set { this.m_pluginConfig.OpcUaServer.IsAlarmServerEnabled = value; }
		}

		public List<string> AlarmDomains
		{
			get { return this.m_pluginConfig.OpcUaServer.AlarmDomains; }
			set
			{
				// Refills the existing list in place, so code that holds the list reference sees
				// the new contents; a null value makes AddRange throw after the list has been
				// cleared.
				this.m_pluginConfig.OpcUaServer.AlarmDomains.Clear();
				this.m_pluginConfig.OpcUaServer.AlarmDomains.AddRange(value);
			}
		}

		public bool RegisterToLds
		{
			// Reports true and ignores writes while no server exists.
			get { return (m_UAServer == null) ? true : m_UAServer.RegisterToLds; }
			set
			{
				if (m_UAServer == null)
					return;
				m_UAServer.RegisterToLds = value;
			}
		}

        public override DataPoint[] ReadPoints(DataPoint[] datapoints)
        {
            return base.ReadPoints(datapoints);
        }

        public override DataPoint[] ReadPoints(string[] names, bool toCache)
        {
            return base.ReadPoints(names, toCache);
        }

        /// <summary>
        /// Update the server certificate.
        /// </summary>
        public void UpdateServerCertificate(CertificateIdentifier appCertificate)
        {
            m_UAServer?.UpdateServerCertificate(appCertificate);
        }

        private void DataModel_OnDomainAdded(DataDomain domain)
        {
            m_UAServer?.RegisterDomain(domain);
        }

        private void SetRegisteredDomain(string domain, DomainRegister flags)
        {
            RegisteredDomains[domain] = flags;
        }

        private DomainRegister GetDomainRegistrationFlags(string domain)
        {
            // TryGetValue leaves rc at its default of 0 when the domain is unknown, and the caller
            // treats 0 as "never registered".
            DomainRegister rc = 0;
            RegisteredDomains.TryGetValue(domain, out rc);
            return rc;
        }


        /// <summary>
        /// After a domain has been stored without Finalize, later calls have Finalize stripped.
        /// Because the stripped flags are stored, the rule persists. For example, a first call
        /// without Finalize is stored as-is, and a second call with Finalize is stored and passed
        /// on without it. A first registration that includes Finalize lets later calls keep it
        /// until one arrives without it.
        /// </summary>
        public override bool RegisterDomain(string domain, DomainRegister flags, bool sync)
        {
            DomainRegister dr = GetDomainRegistrationFlags(domain);
            if (dr != 0)
            {
                if (!dr.HasFlag(DomainRegister.Finalize))
                    flags &= ~DomainRegister.Finalize;
            }

            SetRegisteredDomain(domain, flags);          

            return base.RegisterDomain(domain, flags, sync);
        }

        private void DataModel_OnPointHierarchyChanged(DataPointBase point, DataPointBase oldparent)
        {
            // The 'as' casts give null for points that are not DataPointNode, and the server
            // receives that null.
            m_UAServer?.OnPointHierarchyChange(point as DataPointNode, oldparent as DataPointNode);
        }

        private void DataModel_OnPointMetadataChanged(DataPoint point, bool emitEvents)
        {
            m_UAServer?.OnPointMetadataChange(point as DataPointNode, emitEvents);
        }

        private void DataModel_OnPointCreated(DataPoint point)
		{
            m_UAServer?.OnPointCreate(point);
        }

        private void UAServerThreadProc()
        {
            // Any exception aborts startup and goes to SelfTerminate; the finally block clears
            // Initializing even then, so the validator does not stay in its initializing state.
            try
            {
                IList<CertificateCommand> commands = new List<CertificateCommand>();

                // We create an instance of another HttpApi, it's necessary to creates the httpsCertificateDB
                // So we can make OPC.HTTPS works properly
                m_HTTPNamespaceManager = new HttpNamespaceManager.Lib.HttpApi();

                // reset timeout so that UAServer does not accept clients until it has initialized
                OpcUaApplication.ApplicationConfiguration.CertificateValidator.Initializing = true;

                // Cannot be changed after server is running.
                OpcUaApplication.ApplicationConfiguration.ServerConfiguration.DiagnosticsEnabled = PluginConfiguration.OpcUaServer.DiagnosticsEnabled;
                // The configuration comment above marks these as values the SDK reads at start,
                // which is why they are set before ApplyConfiguration starts the server.
                OpcUaApplication.ApplicationConfiguration.ServerConfiguration.MaxSessionCount = PluginConfiguration.OpcUaServer.ServerCapabilities.MaxSessionCount;
                OpcUaApplication.ApplicationConfiguration.ServerConfiguration.MaxSubscriptionCount = PluginConfiguration.OpcUaServer.ServerCapabilities.MaxSubscriptionCount;
                OpcUaApplication.ApplicationConfiguration.ServerConfiguration.MinRequestThreadCount = 1;
                OpcUaApplication.ApplicationConfiguration.ServerConfiguration.MaxRequestThreadCount = 3;

                // Cannot be changed after server is running.
                ApplicationConfiguration configuration = OpcUaApplication.ApplicationConfiguration;
                configuration.ServerConfiguration.BaseAddresses.Clear();

                foreach (OpcUaServerEndpoint endpoint in PluginConfiguration.OpcUaServer.Endpoints)
                {
                    if (endpoint.IsEnabled)
                    {
                        string hostName = OpcUaUtils.GetHostName(PluginConfiguration.OpcUaServer.DomainName);
                        string hostPrefix;
                        switch (endpoint.ProtocolType)
                        {
                            case ProtocolType.TCP:
                                hostPrefix = "opc.tcp";
                                break;
                            case ProtocolType.HTTP:
                                hostPrefix = "http";
                                break;
                            case ProtocolType.HTTPS:
                                hostPrefix = "https";
                                break;
                            default:
                                // Inside the switch, continue moves to the next endpoint of the
                                // foreach, so an unknown protocol adds no address.
                                continue;
                        }
                        string hostUrl = string.Format("{0}://{1}:{2}/{3}", hostPrefix, hostName, endpoint.Port, PluginConfiguration.OpcUaServer.ServerName);
                        configuration.ServerConfiguration.BaseAddresses.Add(hostUrl);
                    }
                }

                // Initialize application certificate. This may wait for network to come up.
                OpcUaApplication.CheckApplicationInstanceCertificate(true, 0, ConfigDir, ref commands);
                // Runs the certificate commands collected by the check only when there are any.
                if (commands.Count > 0)
                    ConfigurationExecutor.ExecuteExternal(commands);

                                
                // start detection timer
                m_DomainDetectTimer = new System.Threading.Timer(DetectDomainTimerHandler, this, 1000, 2000);

                // The domain timer is already running at this point, so its first tick, after 1 s,
                // can overlap server construction.
                ApplyConfiguration();
            }
            catch (Exception ex)
            {
                Utils.Trace(Utils.TraceMasks.Error, @_("UA Server: UA Server terminated during startup: {0}"), ex.Message);
                // m_UAServer can still be null here, which the null-conditional handlers tolerate.
                SelfTerminate();
            }
			finally
			{
                // start connecting from clients now as server has been initialized.
                OpcUaApplication.ApplicationConfiguration.CertificateValidator.Initializing = false;
            }
        }

        /// <summary>
        /// Makes the server (the alarm server when alarms are enabled) with the plugin's settings,
        /// starts it at the endpoints, opens their firewall ports and reports it running.
        /// </summary>
        private void ApplyConfiguration()
        {
            // Settings are copied after construction and before Start because every setter
            // forwards into m_UAServer; Running is reported only when Start and the firewall step
            // return without throwing.
            OpcUaServer serverConfig = PluginConfiguration.OpcUaServer;
            m_UAServer = serverConfig.IsAlarmServerEnabled
                ? new AlarmServer(this, Thread.CurrentThread, HostSearcher)
                : new DataAccessServer(this, Thread.CurrentThread, HostSearcher);

            AutoAcceptUntrustedCertificate = serverConfig.AutoAcceptUntrustedCertificate;
            DiagnosticsEnabled = serverConfig.DiagnosticsEnabled;
            MaxSessionCountEnabled = serverConfig.ServerCapabilities.MaxSessionCountEnabled;
            MaxSessionCount = serverConfig.ServerCapabilities.MaxSessionCount;
            MaxSubscriptionCountEnabled = serverConfig.ServerCapabilities.MaxSubscriptionCountEnabled;
            MaxSubscriptionCount = serverConfig.ServerCapabilities.MaxSubscriptionCount;
            NotValidateTimeBetweenSystem = serverConfig.ServerCapabilities.NotValidateTimeBetweenSystem;
            AllowCreateNodes = serverConfig.ServerCapabilities.AllowCreateNodes;
            RegisterToLds = serverConfig.RegisterToLds;

            OpcUaApplication.Start(m_UAServer);
            AdjustFirewalls(true);

            UpdateServerStatus(Opc.Ua.ServerState.Running);
            OnUpdateStatus("Running");
        }

        public override void Run()
		{
			// The base Run copies the application, configuration and product values out of
			// Argument, so Argument can be cleared afterward.
			base.Run();

			Argument = null;
			PluginConfiguration.OpcUaServer.MyThread = this;

			Utils.Trace(Utils.TraceMasks.OperationDetail, @_("UA Server: OPC UA Server thread starting") );
			SetTypeName("OPC UA Server");
			OnUpdateStatus("Starting");
			SetLabel(PluginConfiguration.OpcUaServer.ServerName);

			// update status.
			UpdateServerStatus(Opc.Ua.ServerState.Shutdown);


            Testing_WriteReplyDelay = GetSettingsInt("Test.Ua.WriteReplyDelayMs");
            Testing_ReadReplyDelay = GetSettingsInt("Test.Ua.ReadReplyDelayMs");

            // UAServerThreadProc catches its own exceptions, so the steps below still run after a
            // failed startup.
            UAServerThreadProc();

            // Metadata change callbacks are registered synchronously on the mainline, after
            // startup; OnTerminate unregisters them first.
            PluginClassInstance.RunInMainlineSync(delegate
            {
                Callbacks.RegisterMetadataChange(true);
            });

            // regularly change the description to show session and subscriptions
            m_updateTimer = new System.Threading.Timer(OnUpdateStatusToDescription, null, new TimeSpan(0, 0, 2), new TimeSpan(0, 0, 2));
        }

        private void OnUpdateStatusToDescription(object state)
        {
            // Skips the tick while stopping or while the previous job holds the flag; the job
            // releases the flag even if SetDescription throws.
            if (!IsStopping && Interlocked.CompareExchange(ref m_updateInterlock, 1, 0) == 0)
            {
                // done in a thread so that mainline doesn't block
                RunInThread(delegate ()
                {
                    try
                    {
                        SetDescription(string.Format(@_("Session Count : {0}, Subscription Count : {1}"), SessionCount, SubscriptionCount));
                    }
                    catch { }

                    Interlocked.Exchange(ref m_updateInterlock, 0);
                });
            }
        }
        #region Operation
        /// <summary>
        /// Runs an external command.
        /// </summary>
        /// <param name="programName">Name of the program.</param>
        /// <param name="arguments">The arguments.</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        /// <returns></returns>
        public static int ExecuteExternal(string programName, string arguments, bool isAdmin)
        {
            // Returns the process exit code, a COMException's ErrorCode, or -1 for any other
            // launch failure.
            int exitCode = 0;
            bool redirect = false;

            // determine working directory.
            string workingDirectory = Path.GetDirectoryName(Application.ExecutablePath);
            // The program is looked up beside the running executable, and that directory is also
            // the working directory.
            string fullName = Path.Combine(workingDirectory, programName);

            ProcessStartInfo startInfo = new ProcessStartInfo()
            {
                CreateNoWindow       = true,
                UseShellExecute      = !redirect,
                WorkingDirectory     = workingDirectory,
                FileName             = fullName,
                Arguments            = arguments,
                RedirectStandardError = redirect,
                RedirectStandardInput = redirect,
                RedirectStandardOutput = redirect
            };

            // The "runas" verb requests elevation, and it only works with shell execute, which is
            // on because redirect is false.
            if (isAdmin && Environment.OSVersion.Version.Major >= 6)
            {
                startInfo.Verb = "runas";
            }


            try
            {
                Process process = new Process { StartInfo = startInfo };
                
                // start process.
                process.Start();
                // Blocks the caller until the program exits; there is no timeout.
                process.WaitForExit();
                exitCode = process.ExitCode;
                
                if (exitCode != 0)
                {
                    string stdOut = string.Empty;
                    string stdErr = string.Empty;

                    // With redirect false, as set above, nothing is read and the trace carries
                    // only the exit code and arguments.
                    if (redirect)
                    {
                        stdOut = process.StandardOutput.ReadToEnd();
                        stdErr = process.StandardError.ReadToEnd();
                        if (!string.IsNullOrEmpty(stdOut)) stdOut = "\n" + stdOut;
                        if (!string.IsNullOrEmpty(stdErr)) stdErr = "\n" + stdErr;
                    }
                    Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Error, string.Format("Command execution failed: exitcode={0}, arguments={1}:{2}{3}", process.ExitCode, arguments, stdErr, stdOut));
                }

                process.Close();
            }
            catch (Exception e)
            {
                // A Win32Exception from Process.Start is not a COMException, so it yields -1.
                COMException ce = e as COMException;
                if (ce != null) exitCode = ce.ErrorCode;
                else exitCode = -1;
                Opc.Ua.Utils.Trace(Opc.Ua.Utils.TraceMasks.Information, string.Format("Could not launch command: {0}: {1}",  startInfo.FileName, e.Message));
            }

            return exitCode;
        }


        /// <summary>
        /// Opens or closes the port of each enabled endpoint; a failure is logged and the loop
        /// carries on with the remaining endpoints.
        /// </summary>
        private void AdjustFirewalls(bool enabled)
        {
            OpcUaServer server = PluginConfiguration.OpcUaServer;

            bool rc = false;
            string msg = null;

            foreach (OpcUaServerEndpoint endpoint in server.Endpoints)
            {
                // only handle enabled endpoints.
                if (endpoint.IsEnabled)
                {
                    if (enabled)
                    {
                        rc = PluginClassInstance.OpenFirewallPort(endpoint.Port, "OPC UA server starting", out msg);
                    }
                    else
                    {
                        rc = PluginClassInstance.CloseFirewallPort(endpoint.Port, "OPC UA server stopping", out msg);
                    }

                    if (!rc)
                    {
                        DataHubLog(LogFacility.Plugin, LogLevel.Error, String.Format("[OPCUA] Could not {0} firewall on port {1}: {2}", enabled ? "enable" : "disable", endpoint.Port, msg));
                    }
                }
            }
        }

        private string MakeEndpointName(string format, int port)
        {
            return System.Text.RegularExpressions.Regex.Replace(String.Format(format, port), "/$", "");
        }


        public void DetectDomainTimerHandler(object caller)
        {
            // Exchange returns the previous flag value, so a refresh starts only when none is
            // pending.
            if (Interlocked.Exchange(ref domainTimerInterlock, 1) == 0)
            {
                try
                {
                    RunInThread(delegate ()
                    {
                        try
                        {
                            // Exceptions are swallowed so the flag below is always reset and later
                            // ticks can run again.
                            DataDomain[] domains = RefreshDomainInfo("*", DataModel);
                        }
                        catch { }

                        Interlocked.Exchange(ref domainTimerInterlock, 0);
                    });
                }
                catch { }
            }
        }

        /// <summary>
        /// 1 while a domain refresh is queued or running, otherwise 0.
        /// </summary>
        private int domainTimerInterlock;


        /// <summary>
        /// Called when a client thread exits.
        /// </summary>
        /// <param name="sender"></param>
        public void ClientTerminated(ThreadClass sender)
		{
			// Clears the back-reference on every connection whose thread is the exiting one.
			foreach (OpcUaClientConnection config in m_pluginConfig.OpcUaClient.Connections)
			{
				if (config.MyThread == sender)
				{
					config.MyThread = null;
				}
			}
		}

		public override void OnTerminate()
		{
			// Set first so that IsStopping is true and update-timer ticks skip their work during
			// shutdown.
			m_terminating = true;

			Callbacks.RegisterMetadataChange(false);
			OnUpdateStatus("Stopping");

			// Close firewall ports.
			AdjustFirewalls(false);

			// cancel the domain detect timer.
			if (m_DomainDetectTimer != null)
			{
				// Change to Infinite halts further ticks before Dispose releases the timer.
				m_DomainDetectTimer.Change(Timeout.Infinite, Timeout.Infinite);
				m_DomainDetectTimer.Dispose();
				m_DomainDetectTimer = null;
			}

			if (m_updateTimer != null)
			{
				m_updateTimer.Change(Timeout.Infinite, Timeout.Infinite);
				m_updateTimer.Dispose();
				m_updateTimer = null;
			}

            // applies stop in server thread.
            m_UAServer?.Stop(OnUpdateStatus);

            // Called last so the base class disposes the data model only after the server has been
            // asked to stop.
            base.OnTerminate();
		}

		public ServerStatusDataType GetServerStatus()
		{
			// Returns the shared instance, so callers see later changes made by
			// UpdateServerStatus.
			return m_serverStatus;
		}

		private void UpdateServerStatus(Opc.Ua.ServerState state)
		{

			if (m_serverStatus != null)
			{
				// Stamps the new state with the current UTC time.
				DateTime now = DateTime.UtcNow;

				m_serverStatus.CurrentTime = now;
				m_serverStatus.State = state;
			}

			return;
		}
		#endregion //Operation

		#region Abstract Implementations
        public override void OnHierarchyChange(string pointName)
        {
            // Wraps the single name in a list for the data model's batch call.
            DataModel?.ProcessHierarchyChange(new List<string> { pointName });
        }

        public override void OnMetadataChange(string pointName, PointMetaInfo metadata)
        {
            // The data model is updated before the base handler runs.
            DataModel?.SetMetadata(pointName, metadata, true);
            base.OnMetadataChange(pointName, metadata);
        }

        public override void OnPointCreated(string pointName)
        {
            DataModel?.ProcessCorePointCreation(pointName);
        }

        public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
		{
            base.OnPointChange(point, previous, flags);

            // Uses the server without a null check, so it relies on ApplyConfiguration having
            // built it before changes arrive.
            OpcUaServerInstance.OnRawPointChange(point, previous, flags);

            // Only changes without the Processed flag signal the server to process points; the
            // method returns OK in every case.
            if (!flags.HasFlag(ChangeFlags.Processed))
                m_UAServer.SignalPointsForProcessing();

            return PointChangeStatus.OK;
		}

		#endregion //Interface Implementations

		#region Config Change Related Functions

		public void UpdateNodeAccesses()
		{
            // Skipped when no server exists or a stop has been requested.
            if (m_UAServer != null && !m_UAServer.StopRequested)
            {
                m_UAServer.UpdateNodeAccesses();
            }
		}

		public void ChangeDiscoveryServerEndpoint(string discoveryServerURL, bool registerToLds)
		{
            if (m_UAServer != null && !m_UAServer.StopRequested)
            {
                // The checks run on the caller, and the change itself is queued to run later on
                // the thread.
                RunInThreadAsync(delegate ()
                {
                    m_UAServer.ChangeDiscoveryServerEndpoint(discoveryServerURL, registerToLds);
                });
            }
        }

        #endregion //Config Change Related Functions

        #region Raw Function Call
        public void CreateDataDomain(string domainName)
		{
			// The name is inserted without quotes, unlike the other commands; for example, Plant
			// gives "(domain Plant)".
			DataHubCommand("(domain " + domainName + ")");
		}

		public void AddBranch(string domainName, string parentName, string childName)
		{
			// Without a parent the child becomes a top-level assembly plus an instance of the same
			// name; for example, domain D and child C give (assembly "D" "C") and then (instance
			// "D" "C" "C").
			if (string.IsNullOrEmpty(parentName))
			{
				DataHubCommand(string.Format("(assembly \"{0}\" \"{1}\")", domainName, childName));
				DataHubCommand(string.Format("(instance \"{0}\" \"{1}\" \"{2}\")", domainName, childName,childName));
			}
			else
			{
				// The instance command that follows this one names the parent, not the child.
				DataHubCommand(string.Format("(subassembly \"{0}\" \"{1}\" \"{2}\" \"{3}\")", domainName, parentName, childName,childName));
				DataHubCommand(string.Format("(instance \"{0}\" \"{1}\" \"{2}\")", domainName, parentName, parentName));
			}
		}

		public void AddAttribute(string domainName, string parentName, string pointName)
		{
			// Without a parent the point is created as "domain:point"; with a parent, a private
			// attribute of type "R8" with "rw" access is added.
			if (string.IsNullOrEmpty(parentName))
				DataHubCommand(string.Format("(create \"{0}\" 1)", domainName + ":" + pointName));
			else
				DataHubCommand(string.Format("(private_attribute \"{0}\" \"{1}\" \"{2}\" \"R8\" \"rw\" 0 0)", domainName, parentName, pointName));
		}

        public void UpdatePluginConfig(OpcUaConfiguration pluginConfig)
        {
            // A null configuration is ignored. Otherwise the swap and the forward run later on the
            // thread, and exceptions are swallowed, so m_pluginConfig can be replaced even when
            // the server update throws.
            if (pluginConfig == null)
                return;

            RunInThreadAsync(delegate ()
            {
                try
                {
                    m_pluginConfig = pluginConfig;
                    m_UAServer.UpdatePluginConfig(this.m_pluginConfig);
                }
                catch { }
            });
        }
        #endregion
    }
}
