/*
 * Base class for the plugin's OPC UA threads. The constructor creates a data model owned by the
 * thread; Run copies the application instance, plugin configuration, validators and product
 * details from a ThreadClassArgument; OnTerminate disposes the data model. Point lookups go to the
 * data model, and points are created only for names that contain a colon. OnUpdateStatus records
 * the state at once and reports it and raises UpdateStatus on the thread later.
 * ThreadClassArgument carries the startup values, and UpdateStatusEventArgs carries a status text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using Valrotia;

using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Server;
using Opc.Ua.Configuration;

namespace Plugin_OPCUA
{
    #region OpcUaThread Class
    public class OpcUaThread : ThreadClass
    {
        /// <summary>
        /// Created in the constructor and disposed in OnTerminate, so lookups after termination
        /// work on a disposed model.
        /// </summary>
        private DataModel<DataPointNode> m_dataModel;

        #region Private Fields
        private Opc.Ua.Configuration.ApplicationInstance m_opcUaApplication;
        protected OpcUaConfiguration m_pluginConfig;

		public event EventHandler<UpdateStatusEventArgs> UpdateStatus;

		protected object m_lockObj = new object();

		#endregion //Private Fields

		#region Construction

		public OpcUaThread()
		{
            m_dataModel = new DataModel<DataPointNode>(this);
        }
		#endregion //Construction

		#region Protected Properties
		public DataModel<DataPointNode> DataModel => m_dataModel;


		public ApplicationInstance OpcUaApplication
		{
			get { return m_opcUaApplication; }
			set { m_opcUaApplication = value; }
		}

		/// <summary>
		/// Null until Run has copied an application instance from the argument.
		/// </summary>
		protected ApplicationConfiguration OpcUaAppConfiguration
		{
			get
			{
				if (m_opcUaApplication != null)
					return m_opcUaApplication.ApplicationConfiguration;

				return null;
			}
		}

		public OpcUaConfiguration PluginConfiguration
		{
			get { return m_pluginConfig; }
		}

		public virtual ThreadType ThreadType
		{
			get { return ThreadType.Unknown; }
		}

		public UserIdentityManager UserIdentifyValidator
		{
			get;
			set;
        }

        public HostSearcher HostSearcher
        {
            get;
            set;
        }

        public string State { get; protected set; }
        public string ManufacturerName { get; protected set; }
        public string ProductName { get; protected set; }
        public string Publisher { get; protected set; }
        public string ProductUri { get; protected set; }   
        public string ConfigDir { get; set; } 

        #endregion //Protected Properties

		#region Overrides

		public override void Run()
		{
			base.Run();

			// When Argument is not a ThreadClassArgument, nothing is copied, and the configuration
			// and application stay null.
			ThreadClassArgument arg = Argument as ThreadClassArgument;
			if (arg != null)
			{
				m_opcUaApplication = arg.OpcUaApplication;
				m_pluginConfig = arg.PluginConfig;
				this.UserIdentifyValidator = arg.UserIdentifyValidator;
                this.HostSearcher = arg.HostSearcher;
                ManufacturerName = arg.ParentThread.m_Manufacturer;
                ProductName = arg.ParentThread.m_ProductName;
                Publisher = arg.ParentThread.m_Publisher;
                ProductUri = arg.ParentThread.ProductUri;
                ConfigDir = arg.ParentThread.m_ConfigDir;
            }
        }

        public override void OnTerminate()
        {
            m_dataModel?.Dispose();
            base.OnTerminate();
        }


        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
		{
			// An existing point is returned as found; otherwise a point is created only for names
			// with a colon, so "Plant:Temp" is created while "Temp" gives null.
			DataPoint rc = m_dataModel.LookupPoint(name);
			if (rc==null && (name.IndexOf(':') >= 0))
			{
                rc = m_dataModel.LookupOrCreatePoint(name, referencePoints);
			}
			return rc;
		}
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name">Full point name of the point.</param>
        /// <returns>The data point or <c>null</c> if the point does not exists.</returns>
        public override DataPoint LookupExistingPoint(string name)
        {
            return m_dataModel.LookupPoint(name);
        }

        /// <summary>
        /// Finds an existing data point.
        /// </summary>
        /// <param name="name">The name of the point to find.</param>
        /// <returns></returns>
        public DataPoint FindPoint(string name)
		{
			return m_dataModel.LookupPoint(name);
		}



        /// <summary>
        /// UpdateStatus를 호출하는 이벤트 발생 함수
        /// </summary>
        /// <param name="value"></param>
		public void OnUpdateStatus(string value)
		{
            // State changes synchronously, so readers see it at once; SetStatus reads State when
            // the job runs and may show a newer value than this call's, while the event carries
            // this call's value.
            State = value;
            RunInThreadAsync(delegate
            {
                // UpdateStatus Event가 핸들러 주어졌는지 체크
                try
                {
                    SetStatus(State);

                    // With no subscribers only the status is set; exceptions from handlers are
                    // swallowed.
                    if (UpdateStatus == null)
                        return;

                    UpdateStatus(this, new UpdateStatusEventArgs(value));
                }
                catch (Exception)
                {
                }
            });
        }
		#endregion //Private Functions

	}
	#endregion //OpcUaThread Class

	#region ThreadClassArgument class
	public class ThreadClassArgument
	{
		/// <summary>
		/// Holds the values a thread needs at Run; ConnectionManager is the only property that can
		/// be changed after construction.
		/// </summary>
		public ThreadClassArgument(MainThread parentThread,
								ApplicationInstance opcUaApplication, 
								OpcUaConfiguration pluginConfig,
								UserIdentityManager userIdentifyValidator, 
                                HostSearcher hostSearcher,
                                OpcUaClientConnection connection,
                                OpcUaConnectionManager connectionManager,
                                HttpsClientValidator httpsCertValidator)
		{
			ParentThread = parentThread;
			OpcUaApplication = opcUaApplication;
			PluginConfig = pluginConfig;
			UserIdentifyValidator = userIdentifyValidator;
            HostSearcher = hostSearcher;
            ConnectionConfig = connection;
            ConnectionManager = connectionManager;
            HttpsCertValidator = httpsCertValidator;
        }

		public MainThread ParentThread { get; private set; }
		public ApplicationInstance OpcUaApplication { get; private set; }
		public OpcUaConfiguration PluginConfig { get; private set; }
		public UserIdentityManager UserIdentifyValidator { get; private set; }
        public HostSearcher HostSearcher { get; private set; }
        public OpcUaClientConnection ConnectionConfig { get; private set; }
        public OpcUaConnectionManager ConnectionManager { get; set; }
        public HttpsClientValidator HttpsCertValidator { get; private set; }
	}
    #endregion //ThreadClassArgument class

    #region EventArgs
    /// <summary>
    /// Carries the status text that OnUpdateStatus passes to UpdateStatus subscribers.
    /// </summary>
    public class UpdateStatusEventArgs : EventArgs
    {
        public UpdateStatusEventArgs(string sate)
        {
            this.State = sate;
        }

        public string State { get; set; }
    }
    #endregion
}
