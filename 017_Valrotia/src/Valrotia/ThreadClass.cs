#pragma warning disable 414

using System;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Collections.Generic;

namespace Valrotia
{
    public partial class ThreadClass : MarshalByRefObject, IDisposable, ISponsor
    {
        #region Represent the 'thread' class (which is in a separate AppDomain).  Uses C++/CLI with.net 4.0.

        #region Explicit ThreadID property

        public int ThreadID { get; private set; }

        /// <summary>
        /// The OS thread that runs this plugin thread (set by RecordThread when it starts).
        /// </summary>
        public System.Threading.Thread Thread { get; private set; }

        #endregion

        #region IsTerminating event

        public delegate void IsTerminatingDelegate(ThreadClass sender);

        public event IsTerminatingDelegate IsTerminating;

        /// <summary>
        /// Raised when the host asks the thread to stop, before OnTerminate cleans up.
        /// </summary>
        public event IsTerminatingDelegate TerminationRequested;

        /// <summary>
        /// True once the host has asked the thread to stop.
        /// </summary>
        public bool IsTerminated { get; private set; }

        /// <summary>
        /// Raised with the name of each domain the hub reports as new.
        /// </summary>
        public event EventHandler<string> DomainCreated;

        /// <summary>
        /// Raised with a point (its name and new metadata) whose metadata the hub reports changed;
        /// the thread asks for these through Callbacks.RegisterMetadataChange.
        /// </summary>
        public event EventHandler<DataPoint> MetadataChanged;

        #endregion

        #region Add the 'm_InstallDir' property

        /// <summary>
        /// Resolves to the parent of the folder holding this assembly; an assembly at X\bin\p.dll
        /// gives X.
        /// </summary>
        public string m_InstallDir
        {
            //"Your files should be installed here"
            get { return Directory.GetParent(Path.GetDirectoryName(this.GetType().Assembly.Location)).FullName; }
        }

        #endregion

        #region Add a thread registry for each thread, making it easy to look up a thread from its (managed) threadID.

        private static Dictionary<int, ThreadClass> tm_threadRegistry = new Dictionary<int, ThreadClass>();

        #endregion

        #region Add a 'callbacks' instance, to which all interface methods jump.

        private DHCallbackBase m_callbacks;

        #endregion

        #region Add a 'm_pluginHandle' pointer, to store an inter-domain plugin handle.

        public IntPtr m_PluginHandle;

        #endregion

        #region 'm_synthTime' determines whether a thread is time synthesizing data (simulation plugins only)

        private bool m_synthTime;

        #endregion

        #region Allow all Valrotia.ThreadClass objects to self-sponsor so that the Marshall() mechanism doesn't time out after 5 minutes.

        private ILease m_lease;
        private TimeSpan m_renewalTime;

        #endregion

        #region Queue of messages waiting to be run by the hosting thread

        private Form m_hostForm;
        /// <summary>
        /// Starts at zero and has no practical upper bound, so releases from many callers never
        /// overflow before the host drains them.
        /// </summary>
        private Semaphore messageSink = new Semaphore(0, int.MaxValue);
        private object queueLock = new object();
        /// <summary>
        /// Guarded by queueLock wherever it is read or changed.
        /// </summary>
        private List<lambdaExpression> queue = new List<lambdaExpression>();

        #endregion

        #region Add an explicit constructor, because the C++/CLI code doesn't generate one.

        public ThreadClass() { }

        #endregion

        #region Add a reference to the C# 'PluginClass' object.

        public PluginClass PluginClassInstance;

        #endregion

        #region Allow the hosting thread to ask us what our callbacks object is.

        public DHCallbackBase Callbacks
        {
            get { return m_callbacks; }
        }

        #endregion

        #region Allow the host to (implicilty) set the plugin handle

        public IntPtr PluginHandle
        {
            get { return m_PluginHandle; }
            set { m_PluginHandle = value; }
        }

        #endregion

        #region Allow the host to (implicilty) set the plugin's arguent, as an object.

        public dynamic Argument { get; set; }

        #endregion

        #region Registry keys of the plugin

        public string HKCURegistryKey
        {
            // Reads through to the callbacks object, so it is only valid after SetCallbacks.
            get { return m_callbacks.HKCURegistryKey; }
        }

        public string HKLMRegistryKey
        {
            get { return m_callbacks.HKLMRegistryKey; }
        }

        #endregion

        #region Allow the host to (implicitly) set the callbacks

        /// <summary>
        /// Must be called before any bridge method, since RunInThread refuses to run without
        /// callbacks.
        /// </summary>
        public void SetCallbacks(DHCallbackBase callbacks)
        {

            //Store the callbacks

            m_callbacks = callbacks;

        }

        #endregion

        #region Add an overridable 'Run' method.  It gets called by the(3) C++/CLI version of Run, when a plugin thread starts.

        //Override this to consume points, calling .Read..() or .Write..() at your pleasure.
        public virtual void Run()
        {
            //Forward any pending messages to this plugin into the corresponding events.

            RunWaitingAsyncMessages();
        }

        /// <summary>
        /// Runs on the hosting thread. Pending signals are consumed first without blocking, then
        /// the queue is snapshotted under the lock and run outside it, so messages queued while
        /// these run wait for the next call instead of being run now.
        /// </summary>
        public void RunWaitingAsyncMessages()
        {
            //Consume the pending signals, then run every queued message in order of arrival.
            while (messageSink.WaitOne(0))
            {
            }

            List<lambdaExpression> pending;
            lock (queueLock)
            {
                // Copying and clearing under the lock lets other threads keep enqueuing while the
                // snapshot executes.
                pending = new List<lambdaExpression>(queue);
                queue.Clear();
            }

            foreach (lambdaExpression message in pending)
            {
                // An exception here stops the rest of the snapshot, and those messages are already
                // removed from the queue.
                message();
            }
        }

        #endregion

        #region Add public methods to record and forget a thread's ID (zero for Client application threads)

        /// <summary>
        /// The registry is static, so it is shared by every instance in this application domain;
        /// recording an existing ID replaces the earlier entry.
        /// </summary>
        public void RecordThread(int threadID, ThreadClass thread)
        {
            tm_threadRegistry[threadID] = thread;
            thread.ThreadID = threadID;
            // Recorded on the thread itself, as it starts.
            thread.Thread = System.Threading.Thread.CurrentThread;
        }

        /// <summary>
        /// Removing an ID that was never recorded is a no-op; the thread argument is not used.
        /// </summary>
        public void ForgetThread(int threadID, ThreadClass thread)
        {
            tm_threadRegistry.Remove(threadID);
        }

        #endregion

        #region Built-in support for converting form text from English to other languages or otherwise.

        /// <summary>
        /// Translates the parent, then each child. A child with children of its own is recursed
        /// into first, so its descendants are translated before its own text.
        /// </summary>
        public void TranslateFormText(Control parent)
        {

            //Call our own method to translate the English into other languages
            parent.Text = this.Translate(parent.Text);

            foreach (Control child in parent.Controls)
            {
                if (child.HasChildren)
                    //This control has child controls.  Recurse down the hierarchy, to translate everything.
                    TranslateFormText(child);

                //Call our own method to translate English
                child.Text = this.Translate(child.Text);
            }

        }
        #endregion

        #region Lambda interface to forward function calls across thread boundaries

        public bool AsyncReady
        {
          get { return true; }
        }

        public bool InvokeRequired
        {
            get { return true; }
        }

        /// <summary>
        /// The delegate runs right here on the calling thread, so its result is returned directly;
        /// the two queued messages only let the hosting thread take part in the hand-off. They are
        /// queued in order (set, then wait), so when the host drains the queue the event is already
        /// set and the wait message returns at once and disposes it.
        /// </summary>
        private object InvokeThreadInternal(lambdaExpression d)
        {
            ManualResetEvent m_mre = new ManualResetEvent(false);
            lock (queueLock)
            {
                // Queued before d runs, so it sits ahead of the wait message below in arrival
                // order.
                queue.Add(() => { m_mre.Set(); return null; });
            }
            // An exception from d propagates to the caller before the second message is queued and
            // before the semaphore is released, leaving the first message to run on the next
            // drain.
            object result = d();
            lock (queueLock)
            {
                queue.Add(() =>
                              {
                                  m_mre.WaitOne();
                                  m_mre.Dispose();
                                  return null;
                              });
            }
            // One release per call; the host drains every pending signal at once and then runs the
            // whole queue, so counts need not match queued messages.
            messageSink.Release();
            return result;
        }

        /// <summary>
        /// This function runs a delegate function in the 'hosting' thread.
        /// The 'hosting' thread may be the client-application thread(!)
        /// The return value will be correct *only if* the 'hosting' thread
        /// is running our 
        /// 
        /// Thread.Run() -> Thread.RunWaitingAsyncMessages() -> our event.
        ///                    
        /// </summary>
        public object RunInThread(lambdaExpression d)
        {
            // Every bridge method below funnels through here, so all of them throw while no
            // callbacks object has been set.
            object result = null;

            if (m_callbacks == null)
            {

                //There is no direct 'thread hand-off' mechansim available in the model-code environment.

                //It is an error to call this method from *within* the model-code environment, because
                //the model-code is already running in the correct thread.

                throw new InvalidOperationException("RunInThread[Async] can't be called from model-code");

            }
            else
            {

                // AsyncReady is always true, so the direct-call branch below is never taken.
                if (AsyncReady) //in general, we want to avoid deadlock, so we run asynchronously.
                {

                    //Ask the hosting thread to call our default event
                    result = InvokeThreadInternal(d);
                }
                else
                {
                    //This could cause deadlock if we are triggered iteratively via model code from under the host function
                    //It is okay to call the function directly, because the assumption is the host is blocking in DataHubPluginclass.RunWaitingAsyncMessages(),
                    //waiting for us to return.
                    result = d();
                }
                return result;
            }
        }

        public void RunInThread(Action d)
        {
            RunInThread(() => { d(); return null; });
        }

        /// <summary>
        /// The cast throws if the delegate returns a value of another type; a null result casts to
        /// null for reference types but throws for value types such as bool.
        /// </summary>
        public T RunInThread<T>(lambdaExpression d)
        {
            return (T)RunInThread(d);
        }

        /// <summary>
        /// Queues the delegate for the hosting thread and returns at once; its return value is
        /// discarded and any exception surfaces on the hosting thread during the drain.
        /// </summary>
        public bool RunInThreadAsync(Action d)
        {
            return RunInThreadAsync(() => { d(); return null; });
        }

        /// <summary>
        /// Runs one waiting event of this thread, for a thread whose Run loops itself: a queued
        /// message first, else one delivery from the host, waited for up to timeoutMs. Returns 1
        /// when one ran, 0 when none came, -1 when the thread is asked to stop.
        /// </summary>
        public int ProcessOneEvent(int timeoutMs)
        {
            lambdaExpression message = null;
            lock (queueLock)
            {
                if (queue.Count > 0)
                {
                    message = queue[0];
                    queue.RemoveAt(0);
                }
            }
            if (message != null)
            {
                message();
                return 1;
            }
            return m_callbacks.ProcessOneEvent(timeoutMs);
        }

        public bool RunInThreadAsync(lambdaExpression d)
        {
            if (m_callbacks == null)
            {

                //There is no direct 'thread hand-off' mechansim available in the model-code environment.

                //It is an error to call this method from *within* the model-code environment, because
                //the model-code is already running in the correct thread.

                throw new InvalidOperationException("RunInThread[Async] can't be called from model-code");

            }
            else
            {

                //Ask the hosting thread to call our default event
                lock (queueLock)
                {
                    queue.Add(d);
                }

                messageSink.Release();
                return true;
            }
        }

        #endregion

        #region Default (overridable) handlers for inter-thread point change and command events.

        public virtual void OnPointChange(Valrotia.DataPoint point, ChangeFlags flags)
        {
            //This event handler should be overridden 
        }

        public virtual PointChangeStatus OnPointChange(Valrotia.DataPoint point, PointVQT previous, ChangeFlags flags)
        {
            //This event handler should be overridden 
            return PointChangeStatus.OK;
        }

        /// <summary>
        /// Called on the hosting thread for each point change the host delivers: the thread's own
        /// point object takes the new value, quality and time, then the handlers and the point's
        /// OnChanged listeners see it with the previous state.
        /// </summary>
        public PointChangeStatus DispatchPointChange(PointVQT vqt, ChangeFlags flags)
        {
            DataPoint point = LookupOrCreatePoint(vqt.Name);
            if (point == null)
                return PointChangeStatus.OK;
            PointVQT previous = new PointVQT(point.Name, point.Value, point.Quality, point.Timestamp);
            point.Value = vqt.Value;
            point.Quality = vqt.Quality;
            point.Timestamp = vqt.Timestamp;
            OnPointChange(point, flags);
            PointChangeStatus status = OnPointChange(point, previous, flags);
            point.RunOnChange(previous, flags);
            return status;
        }

        /// <summary>
        /// The thread's own object for a point, made on first use. The base class keeps none, so
        /// each call makes a new one; threads with a point cache override both lookups.
        /// </summary>
        public virtual DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return new DataPoint(name);
        }

        public virtual DataPoint[] LookupOrCreatePoint(string[] names, Dictionary<string, DataPoint> referencePoints = null)
        {
            DataPoint[] points = new DataPoint[names.Length];
            for (int i = 0; i < names.Length; i++)
                points[i] = LookupOrCreatePoint(names[i], referencePoints);
            return points;
        }

        public virtual DataPoint LookupExistingPoint(string name)
        {
            return null;
        }

        public virtual void OnCommand()
        {
            //This event handler should be overridden 
        }

        public virtual string OnCommand(string[] args)
        {
            //This event handler should be overridden 
            return null;
        }

        public virtual void OnHierarchyChange(string pointName)
        {
            OnHierarchyChange(new List<string> { pointName });
        }

        /// <summary>
        /// The points whose place in the hub's tree changed.
        /// </summary>
        public virtual void OnHierarchyChange(List<string> pointNames)
        {
            //This event handler should be overridden 
        }

        /// <summary>
        /// Only forwards to the overridable handler; subclasses change behaviour there.
        /// </summary>
        public void DispatchModelChange(string pointName)
        {
            OnHierarchyChange(pointName);
        }

        public virtual void OnMetadataChange(string pointName, PointMetaInfo metadata)
        {
            MetadataChanged?.Invoke(this, new DataPoint(pointName) { MetaInfo = metadata });
        }

        public virtual void OnPointCreated(string pointName)
        {
            //This event handler should be overridden 
        }

        public void DispatchPointCreated(string pointName)
        {
            OnPointCreated(pointName);
        }

        public virtual void OnDomainCreated(string domainName)
        {
            DomainCreated?.Invoke(this, domainName);
        }

        public void DispatchDomainCreated(string domainName)
        {
            OnDomainCreated(domainName);
        }

        public virtual void OnTerminate()
        {
            //This event handler should be overridden 
        }

        /// <summary>
        /// Called on the hosting thread when the host stops it: the thread cleans up, then its
        /// IsTerminating listeners hear of it.
        /// </summary>
        public void DispatchTerminate()
        {
            IsTerminated = true;
            TerminationRequested?.Invoke(this);
            OnTerminate();
            IsTerminating?.Invoke(this);
            lock (queueLock)
            {
                m_TerminateDispatched = true;
                if (m_DisposeWhenTerminated)
                    messageSink.Dispose();
            }
        }

        /// <summary>
        /// Asks the host to stop this thread.
        /// </summary>
        public void abortThread()
        {
            SelfTerminate();
        }

        #endregion

        #region Define the bridge functions back into DataHub-Plugin-Host AppDomain

        /// <summary>
        /// This function looks up a point object by its name.  If the point is non-existent, it will return null.
        /// This function is case-sensitive in its point name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual DataPoint LookupPoint(string name)
        {
            DataPoint result = RunInThread<DataPoint>(() => m_callbacks.LookupPoint(name));
            return result;
        }

        public DataPoint RegisterPoint(DataPointBase point)
        {
            // Routes through the name overload, which itself calls RunInThread, so the nested call
            // queues its own hand-off messages.
            DataPoint result = RunInThread<DataPoint>(() => RegisterPoint(point.Name));
            return result;
        }

        public virtual DataPoint RegisterPoint(string name)
        {
            DataPoint result = RunInThread<DataPoint>(() => m_callbacks.RegisterPoint(name));
            return OwnPoint(result);
        }

        /// <summary>
        /// The thread's own object for a point the host answered with, taking the host's access
        /// rights, and its value, quality and time while it has no value of its own yet; null
        /// stays null.
        /// </summary>
        DataPoint OwnPoint(DataPoint hostPoint)
        {
            if (hostPoint == null)
                return null;
            DataPoint point = LookupOrCreatePoint(hostPoint.Name);
            if (point != hostPoint)
                point.AccessRights = hostPoint.AccessRights;
            if (point != hostPoint && !point.HasValue)
            {
                point.Value = hostPoint.Value;
                point.Quality = hostPoint.Quality;
                point.Timestamp = hostPoint.Timestamp;
            }
            return point;
        }

        /// <summary>
        /// Registers each name in turn; the result has one point per name, null where the hub has
        /// none.
        /// </summary>
        public virtual DataPoint[] RegisterPoints(string[] names)
        {
            DataPoint[] result = RunInThread<DataPoint[]>(() => m_callbacks.RegisterPoints(names, (PointRegister)0));
            return result == null ? null : Array.ConvertAll(result, OwnPoint);
        }

        public DataPoint UnregisterPoint(DataPointBase point)
        {
            // Nests a second RunInThread call the same way as RegisterPoint.
            DataPoint result = RunInThread<DataPoint>(() => UnregisterPoint(point.Name));
            return result;
        }

        /// <summary>
        /// Stops following the points: they are unregistered from this thread.
        /// </summary>
        public void DropPoints(string[] names)
        {
            foreach (string name in names)
                UnregisterPoint(name);
        }

        public virtual DataPoint UnregisterPoint(string name)
        {
            DataPoint result = RunInThread<DataPoint>(() => m_callbacks.UnregisterPoint(name));
            return result;
        }

        /// <summary>
        /// This function allows the plugin to send an arbitrary text command to the Data Hub.  
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public string DataHubCommand(string command)
        {
            string result = RunInThread<string>(() => m_callbacks.DataHubCommand(command));
            return result;
        }

        public virtual DataPoint[] ReadPoints(string[] names, bool toCache = false)
        {
            
            DataPoint[] result = RunInThread<DataPoint[]>(()=>m_callbacks.ReadPoints(names,toCache));
            // Points read to the cache are the thread's own objects, so handlers on them see the
            // changes the thread receives.
            return toCache && result != null ? Array.ConvertAll(result, OwnPoint) : result;
        }

        public virtual DataPoint[] ReadPoints(DataPoint[] datapoints)
        {

            DataPoint[] result = RunInThread<DataPoint[]>(() => m_callbacks.ReadPoints(datapoints));
            return result;
        }

        public bool WritePoint(string fullname, object value, PointQuality quality, double timestamp, PointVQTFlags vqtflags, PointWrite writeflags, bool sync)
        {
            bool result = RunInThread<bool>(() => m_callbacks.WritePoint(fullname, value, quality, timestamp, vqtflags, writeflags, sync));
            return result;
        }

        public bool WritePoint(string fullname, object value, PointQuality quality, double timestamp)
        {
            bool result = RunInThread<bool>(() => m_callbacks.WritePoint(fullname, value, quality, timestamp));
            return result;
        }

        public bool WritePoint(string fullname, object value)
        {
            bool result = RunInThread<bool>(() => m_callbacks.WritePoint(fullname, value));
            return result;
        }

        public bool WritePoints(PointVQT[] vqt, PointWrite writeflags, bool sync)
        {
            bool result = RunInThread<bool>(() => m_callbacks.WritePoints(vqt, writeflags, sync));
            return result;
        }

        public bool WritePoints(PointVQT[] vqt, PointWrite writeflags)
        {

            bool result = RunInThread<bool>(() => m_callbacks.WritePoints(vqt, writeflags));
            return result;
        }


        /// <summary>
        /// Sets the fields of the point's metadata that the flags name.
        /// </summary>
        public bool WritePointMetadata(DataPoint point, PointMetaInfo metadata, MetadataFlags flags)
        {
            point.SetMetadata(flags, metadata.Eu, metadata.Description, metadata.EuHigh, metadata.EuLow,
                metadata.InstrumentHigh, metadata.InstrumentLow, metadata.ContactOpenLabel, metadata.ContactCloseLabel);
            return true;
        }

        public bool WritePoints(PointVQT[] vqt)
        {
            bool result = RunInThread<bool>(() => m_callbacks.WritePoints(vqt));
            return result;
        }

        /// <summary>
        /// This function provides an *alternative* way for the plugin to self terminate.
        /// Its an alternative because another way is to have the plugin alet the Valrotia.DataHub engine know
        /// that it wishes to terminate, via the 'IsTerminating' or equiavlent the semaphore.
        /// 
        /// </summary>
        /// <returns></returns>
        public bool SelfTerminate()
        {
            bool result = RunInThread<bool>(() => m_callbacks.SelfTerminate());
            return result;
        }

        /// <summary>
        /// Only the semaphore is released; the registry entry and queued messages are left as they
        /// are. A thread still running, or still in its OnTerminate (which may post to it), goes on
        /// using it, so then it is released once DispatchTerminate is done.
        /// </summary>
        public virtual void Dispose()
        {
            lock (queueLock)
            {
                if (m_TerminateDispatched)
                    messageSink.Dispose();
                else
                    m_DisposeWhenTerminated = true;
            }
        }

        private bool m_DisposeWhenTerminated;
        private bool m_TerminateDispatched;

        #endregion

        #region Additional methods, deprecated or otherwise

        /// <summary>
        /// This function overrrides the default implementation, yielding infinite lifetime for 
        /// any call that might cause this object to go idle.  The .Marshall() mechanism would otherwise
        /// inappropriately timeout (after 300 seconds) due to the 'cross-appdomain' nature of
        /// the DataHub plugin subsystem..
        /// </summary>
        /// <param name="lease"></param>
        /// <returns></returns>
        public TimeSpan Renewal(ILease lease)
        {
            // Answers every lease renewal request with the lease's initial lease time, so the remote
            // object is sponsored by itself instead of expiring on the default lease time.
            return lease.InitialLeaseTime;
        }

        #endregion

        #region Plugin Functions

        public DataPoint CreateDataPoint(string name)
        {
            DataPoint result = RunInThread<DataPoint>(() => m_callbacks.CreateDataPoint(name));
            return result;
        }

        public DataDomain CreateDataDomain()
        {
            DataDomain result = RunInThread<DataDomain>(() => m_callbacks.CreateDataDomain());
            return result;
        }

        public DataPoint[] CreateDataPointArray(int count)
        {
            DataPoint[] result = RunInThread<DataPoint[]>(() => m_callbacks.CreateDataPointArray(count));
            return result;
        }

        public DataDomain[] CreateDataDomainArray(int count)
        {
            DataDomain[] result = RunInThread<DataDomain[]>(() => m_callbacks.CreateDataDomainArray(count));
            return result;
        }

        public PointVQT CreateVQT(string name, object value, PointQuality quality, double timestamp)
        {
            // Built locally without crossing to the hosting thread.
            PointVQT result = new PointVQT();
            result.PointName = name;
            result.PointValue = value;
            result.PointQuality = quality;
            result.Timestamp = timestamp;
            return result;
        }

        public bool DataHubLog(LogFacility facility, LogLevel severity, string message)
        {
            bool result = RunInThread<bool>(() => m_callbacks.DataHubLog(facility, severity, message));
            return result;
        }

        public bool DataHubLog(string message)
        {
            bool result = RunInThread<bool>(() => m_callbacks.DataHubLog(message));
            return result;
        }

        public virtual bool RegisterDomain(string domain, DomainRegister flags, bool sync)
        {
            bool result = RunInThread<bool>(() => m_callbacks.RegisterDomain(domain, flags, sync));
            return result;
        }

        public virtual bool RegisterDomain(string domain, DomainRegister flags)
        {
            bool result = RunInThread<bool>(() => m_callbacks.RegisterDomain(domain, flags));
            return result;
        }

        public bool RegisterDomain(string domain)
        {
            bool result = RunInThread<bool>(() => m_callbacks.RegisterDomain(domain));
            return result;
        }

        /// <summary>
        /// The hub's licence table, read through the plugin's main object.
        /// </summary>
        public LicenseInfo GetLicenseInfo()
        {
            return PluginClassInstance.GetLicenseInfo();
        }

        /// <summary>
        /// One of the hub's application settings, read through the plugin's main object.
        /// </summary>
        public object GetSetting(string name)
        {
            return PluginClassInstance.GetSetting(name);
        }

        /// <summary>
        /// True when the hub runs as a cloud configuration, read through the plugin's main object.
        /// </summary>
        public bool IsCloudConfiguration
        {
            get { return PluginClassInstance.IsCloudConfiguration; }
        }

        /// <summary>
        /// The version of the plugin this thread belongs to.
        /// </summary>
        public string Version
        {
            get { return PluginClassInstance.Version; }
        }

        /// <summary>
        /// A version in its four parts, major.minor.revision.build ("9.1" gives "9.1.0.0"); the
        /// text as it is when it is no version.
        /// </summary>
        public static string GetVersionMajorMinorRevisionBuild(string version)
        {
            System.Version parsed;
            if (!System.Version.TryParse(version, out parsed))
                return version;
            return string.Format("{0}.{1}.{2}.{3}", parsed.Major, parsed.Minor, Math.Max(parsed.Build, 0), Math.Max(parsed.Revision, 0));
        }

        /// <summary>
        /// Asks the hub's licence server for a licence of the given type; false when none is
        /// granted.
        /// </summary>
        public bool AcquireLicense(string licenseType)
        {
            bool result = RunInThread<bool>(() => m_callbacks.AcquireLicense(licenseType));
            return result;
        }

        /// <summary>
        /// Asks for count link licences of the type (one per connected link); false unless all
        /// are granted.
        /// </summary>
        public bool AcquireLinkLicenses(string licenseType, int count)
        {
            return RunInThread<bool>(() => m_callbacks.AcquireLinkLicenses(licenseType, count));
        }

        public void ReleaseLinkLicenses(string licenseType, int count)
        {
            RunInThread(() => m_callbacks.ReleaseLinkLicenses(licenseType, count));
        }

        /// <summary>
        /// Runs a command on the thread labelled threadLabel of the named plugin, as its OnCommand
        /// takes it (the command first, then its arguments), and returns the reply's elements;
        /// null when no such thread answers.
        /// </summary>
        public string[] CallPluginThread(string pluginName, string threadLabel, string command, string[] args)
        {
            string[] argv = new string[args.Length + 1];
            argv[0] = command;
            args.CopyTo(argv, 1);
            string reply = RunInThread<string>(() => m_callbacks.CallPluginThread(pluginName, threadLabel, argv));
            return reply == null ? null : new LispString(reply).GetNextExpression();
        }

        /// <summary>
        /// As CallPluginThread, with the command as the first of args, answering the reply as it
        /// came (a string), unparsed; null when no such thread answers.
        /// </summary>
        public object CallPluginThreadRaw(string pluginName, string threadLabel, params string[] args)
        {
            return RunInThread<string>(() => m_callbacks.CallPluginThread(pluginName, threadLabel, args));
        }

        /// <summary>
        /// Reads a GetForwardingChunk reply (see HistorianThread.OnCommand): the checkpoint, then
        /// the point names with their column numbers, then one record of value, quality, time and
        /// index per value. An error reply or none gives null.
        /// </summary>
        public Valrotia.DequeNET.ConcurrentDeque<T> ParseForwardedData<T>(string[] data, out object checkpoint)
            where T : Valrotia.Historian.HistorianVQT, new()
        {
            checkpoint = null;
            if (data == null || data.Length < 8 || data[0] == "error")
                return null;
            checkpoint = data[1];
            Dictionary<string, string> names = new Dictionary<string, string>();
            foreach (string[] entry in ParseList(data[6]))
                names[entry[1]] = entry[0];
            Valrotia.DequeNET.ConcurrentDeque<T> points = new Valrotia.DequeNET.ConcurrentDeque<T>();
            foreach (string[] record in ParseList(data[7]))
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                for (int i = 1; i < record.Length; i++)
                {
                    string[] field = new LispString(record[i]).GetNextExpression();
                    fields[field[0]] = field.Length > 1 ? field[1] : "";
                }
                double number;
                T point = new T();
                point.Name = names[record[0]];
                point.Value = Double.TryParse(fields["0"], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : fields["0"];
                point.Quality = (PointQuality)Int32.Parse(fields["1"], CultureInfo.InvariantCulture);
                point.Timestamp = Double.Parse(fields["2"], CultureInfo.InvariantCulture);
                point.Index = Valrotia.Historian.HistorianThread.StringToIndex(Valrotia.Historian.IndexType.Unknown, fields["3"]);
                points.PushRight(point);
            }
            return points;
        }

        /// <summary>
        /// The elements of a list written as text, each one parsed as a list of its own.
        /// </summary>
        static IEnumerable<string[]> ParseList(string list)
        {
            string[] items = new LispString(list).GetNextExpression() ?? new string[0];
            foreach (string item in items)
                yield return new LispString(item).GetNextExpression();
        }

        public IEnumerable<DataHubClientInfo> GetAllClientInfo()
        {
            DataHubClientInfo[] result = RunInThread<DataHubClientInfo[]>(() => m_callbacks.GetAllClientInfo());
            return result;
        }

        public IEnumerable<string[]> GetTunnelInfo()
        {
            string[][] result = RunInThread<string[][]>(() => m_callbacks.GetTunnelInfo());
            return result;
        }

        /// <summary>
        /// Sends a command line to the plugin thread with the handle (the one that serves a client
        /// connection), as CallPluginThreadFunction does.
        /// </summary>
        public object CallPluginThread(UIntPtr pluginHandle, string command)
        {
            return CallPluginThreadFunction(new DataHubClientInfo { PluginAddress = pluginHandle }, "DataHubCommand", false, new string[] { command });
        }

        public object CallPluginThreadFunction(DataHubClientInfo target, string function, bool force, string[] args)
        {
            object result = RunInThread<object>(() => m_callbacks.CallPluginThreadFunction(target, function, force, args));
            return result;
        }

        /// <summary>
        /// Hands a history buffer to the hub as a handle it can resolve back to the buffer.
        /// </summary>
        public IntPtr HistoryBufferToNativeBuffer(HistoryBuffer buffer)
        {
            return System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(buffer));
        }

        public bool BlockPointChanges(bool block)
        {
            bool result = RunInThread<bool>(() => m_callbacks.BlockPointChanges(block));
            return result;
        }

        public bool CreatePoint(string pointname, bool sync)
        {
            bool result = RunInThread<bool>(() => m_callbacks.CreatePoint(pointname, sync));
            return result;
        }

        public bool CreatePoint(string pointname)
        {
            bool result = RunInThread<bool>(() => m_callbacks.CreatePoint(pointname));
            return result;
        }

        public DataDomain[] GetDomains(string pattern)
        {
            DataDomain[] result = RunInThread<DataDomain[]>(() => m_callbacks.GetDomains(pattern));
            return result;
        }

        public DataDomain[] RefreshDomainInfo(string pattern, DataModelBase model)
        {
            DataDomain[] result = RunInThread<DataDomain[]>(() => m_callbacks.RefreshDomainInfo(pattern, model));
            return result;
        }

        public DataPoint[] GetChildren(string parent, string pattern, bool recursive)
        {
            DataPoint[] result = RunInThread<DataPoint[]>(() => m_callbacks.GetChildren(parent, pattern, recursive));
            return result;
        }

        public string GammaEval(string command, GammaVerbosity verbosity)
        {
            string result = RunInThread<string>(() => m_callbacks.GammaEval(command, verbosity));
            return result;
        }

        public string GammaEval(string command)
        {
            string result = RunInThread<string>(() => m_callbacks.GammaEval(command));
            return result;
        }

        #endregion

        #region Historian functions

        /// <summary>
        /// Invariant culture keeps the colon and dot separators fixed whatever the thread's
        /// culture; the pattern is year:month:day:hour:minute:second.milliseconds.
        /// </summary>
        string TimeSpecString(DateTime d)
        {
            //YYYY:MM:DD:HH:MM:SS.SS
            return d.ToString("yyyy:MM:dd:HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        public HistoryBuffer HistorianQueryRaw(string pointname, DateTime starttime, double duration_secs, bool outerbounds)
        {
            HistoryBuffer result = RunInThread<HistoryBuffer>(() => m_callbacks.HistorianQueryRaw(pointname, starttime, duration_secs, outerbounds));
            return result;
        }

        public HistoryBuffer HistorianQueryRaw(string pointname, double starttime, double duration_secs, bool outerbounds)
        {

            HistoryBuffer result = RunInThread<HistoryBuffer>(() => m_callbacks.HistorianQueryRaw(pointname, starttime, duration_secs, outerbounds));
            return result;
        }

        public HistoryBuffer HistorianQueryStatistic(string statname, string pointname, double starttime, double duration_secs, double calculationPeriod)
        {
            HistoryBuffer result = RunInThread<HistoryBuffer>(() => m_callbacks.HistorianQueryStatistic(statname, pointname, starttime, duration_secs, calculationPeriod));
            return result;
        }

        public HistoryBuffer HistorianQueryInterpolated(string pointname, double starttime, double duration_secs, double calculationPeriod)
        {
            HistoryBuffer result = RunInThread<HistoryBuffer>(() => m_callbacks.HistorianQueryInterpolated(pointname, starttime, duration_secs, calculationPeriod));
            return result;
        }

        /// <summary>
        /// Sends the arguments space-separated after "CallHistorian" and loads every
        /// space-separated token of the reply into the buffer.
        /// </summary>
        HistoryBuffer HistoryBufferReturningCall(params string[] args)
        {
            string result = GammaEval("CallHistorian" + " " + String.Join(" ", args));
            string[] resultarray = result.Split(' ');
            HistoryBuffer buffer = new HistoryBuffer();
            buffer.Add(resultarray);
            return buffer;
        }

        /// <summary>
        /// The arguments go to the historian as one quoted Gamma string, joined with a
        /// quote-space-quote separator. The reply is split on that same separator and the outer
        /// quote is trimmed from the first and last pieces.
        /// </summary>
        public string[] CallHistorian(string command, params string[] args)
        {
            object callresult = RunInThread<object>(() =>
            {
                string[] fullargs = new string[args.Length + 1];
                fullargs[0] = command;
                args.CopyTo(fullargs, 1);
                string sscommand = String.Join(" \" \" " , fullargs);
                string result = GammaEval("DataHub.Call(\"CallHistorian\",\" " + sscommand + " \")");
                // For example a reply of "a" "b" (with the outer quotes) splits into ["a and b"],
                // then trims to ["a", "b"].
                string[] resultarray = result.Split(new string[] { "\" \"" }, StringSplitOptions.None);
                // An empty reply splits into a single empty piece; it is turned into an empty
                // array so the trimming below never sees a zero-length string.
                if(resultarray.Length == 1 && resultarray[0] == "")
                {
                    return new string[0];
                }
                // Assumes the reply starts and ends with a quote; a one-piece reply loses its
                // first and last character here.
                resultarray[0] = resultarray[0].Substring(1);
                resultarray[resultarray.Length-1] = resultarray[resultarray.Length - 1].Substring(0, resultarray[resultarray.Length-1].Length-1);
                return resultarray;
            });
            return (string[])callresult;
        }

        /// <summary>
        /// The reply is split on spaces and the second token is taken as the count, so a reply like
        /// "x 42" gives 42. Any token that does not parse as an integer gives -1.
        /// </summary>
        public int HistorianQueryLength(string pointname, double starttime, double spansecs)
        {
            string sscommand = "Valrotia.Historian.Query.Length" + " \"" + pointname + "\" " + starttime + " " + spansecs;
            //Expected return value => ({string int} success)

            string result = GammaEval("DataHub.Call(\"CallHistorian\",\"" + sscommand + "\")");
            string[] resultarray = result.Split(' ');
            int val = 0;
            if (Int32.TryParse(resultarray[1], out val))
                return val;
            else
                return -1;
        }

        public int HistorianQueryLength(string pointname, DateTime start_utc, DateTime end_utc)
        {
            // Both times are formatted by TimeSpecString; the point name is quoted so spaces in it
            // stay inside one argument.
            string sscommand = "Valrotia.Historian.Query.Length" + " \"" + pointname + "\" " + TimeSpecString(start_utc) + " " + TimeSpecString(end_utc);
            //format (string) (string)
            string result = GammaEval("DataHub.Call(\"CallHistorian\",\"" + sscommand + "\")");
            string[] resultarray = result.Split(' ');
            int val = 0;
            if (Int32.TryParse(resultarray[1], out val))
                return val;
            else
                return -1;
        }

        /// <summary>
        /// The reply is split on double quotes: the piece before the first quote is the value, the
        /// next the quality as an integer, the next the timestamp. Parse failures throw rather than
        /// returning a default.
        /// </summary>
        private HistoryValue HistorianQueryExtreme(string pointname, string extreme)
        {
            string sscommand = "Valrotia.Historian.Query." + extreme + " \"" + pointname + "\"";
            string result = GammaEval("DataHub.Call(\"CallHistorian\",\"" + sscommand + "\")");
            string[] resultarray = result.Split('"');
            HistoryValue val = new HistoryValue();
            val.PointValue = resultarray[0];
            val.PointQuality = (PointQuality)Int32.Parse(resultarray[1].Trim(' '));
            val.Timestamp = Double.Parse(resultarray[2].Trim(' '));
            return val;
        }

        /// <summary>
        /// Fetches the latest available data from the historian
        /// </summary>
        /// <param name="pointname"></param>
        /// <returns></returns>
        public HistoryValue HistorianQueryLatest(string pointname)
        {
            return HistorianQueryExtreme(pointname, "Latest");
        }

        /// <summary>
        /// Fetches the earliest available data from the historian
        /// </summary>
        /// <param name="pointname"></param>
        /// <returns></returns>
        public HistoryValue HistorianQueryEarliest(string pointname)
        {
            return HistorianQueryExtreme(pointname, "Earliest");
        }

        /// <summary>
        /// Fetches the entire span of time that the historian has for the pointname
        /// </summary>
        /// <param name="pointname"></param>
        /// <returns></returns>
        public HistoryBuffer HistorianQuerySpan(string pointname)
        {
            string sscommand = "Valrotia.Historian.Query.Span" + " \"" + pointname + "\" ";
            //format (string) (string)
            string result = GammaEval("DataHub.Call(\"CallHistorian\",\"" + sscommand + "\")");

            // Fields are read at fixed token positions: start value, quality and timestamp at 2-4,
            // end at 7-9, so the reply layout must not shift.
            string[] resultarray = result.Split(' ');
            HistoryBuffer buffer = new HistoryBuffer();

            //This is the response if the query fails
            if (resultarray[0] == "(string)")
                return buffer;

            HistoryValue start = new HistoryValue();
            start.PointValue = resultarray[2];
            start.PointQuality = (PointQuality)Int32.Parse(resultarray[3]);
            start.Timestamp = Double.Parse(resultarray[4]);

            HistoryValue end = new HistoryValue();
            end.PointValue = resultarray[7];
            end.PointQuality = (PointQuality)Int32.Parse(resultarray[8]);
            end.Timestamp = Double.Parse(resultarray[9]);

            buffer.Add(start);
            buffer.Add(end);

            return buffer;
        }

        /// <summary>
        /// Returns a count of the number of histories logged in the historian that fit a certain pattern
        /// </summary>
        /// <param name="pattern">Optional argument; similar to GetChildren. Returns either a total count if left empty, or a count of histories that fit the pattern if specified. Wildcards supported</param>
        /// <returns>The number of stored histories in the form of an integer. If an empty string is entered, returns the total number of logged histories</returns>
        public int HistorianCountHistories(string pattern)
        {
            //format: (string) (int)(int)(int)(string) - most/none/some/any (pattern stuff)
            string sscommand = "Valrotia.Historian.Info.Histories" + ' ' + pattern;
            // Returns the second space-separated token as the count, or -1 when it is not an
            // integer; an empty pattern asks for the total.
            string result = GammaEval("DataHub.Call(\"CallHistorian\",\"" + sscommand + "\")");
            string[] resultarray = result.Split(' ');
            int val = 0;
            if (Int32.TryParse(resultarray[1], out val))
                return val;
            else
                return -1;
        }

        /// <summary>
        /// Histories are numbered from 1, so the count is raised by one to serve as the exclusive
        /// loop bound; with 3 histories the loop fetches 1, 2 and 3. A failed count of -1 becomes 0
        /// and the list stays empty.
        /// </summary>
        public List<string> HistorianQueryHistories()
        {
            //Gamma can't be told up front that a large string is expected back,
            //so the histories are fetched one at a time.
            int count = HistorianCountHistories("") + 1;
            List<string> result = new List<string>(count);
            for (int i = 1; i < count; i++)
            {
                result.Add(GammaEval("(Valrotia.Historian.Query.Histories " + i + ")"));
            }
            return result;
        }

        /// <summary>
        /// Command that makes the historian log the specified datapoint. Note that this has a default minimum logging rate of 5 seconds.
        /// </summary>
        /// <param name="pointname"></param>
        /// <returns></returns>
        public bool HistorianStartLogging(string pointname)
        {
            // The reply is not examined, so true is always returned.
            string result = GammaEval("DataHub.Call(\"CallHistorian\", \" Valrotia.Historian.History.StartLogging " + '"' + pointname + '"' + " \")");
            return true;
        }

        /// <summary>
        /// Forces the historian to save it's current configuration (including any new points added) at the time this is called. Note that it is not robust - it won't catch things like power failures that occur between calls to this method. 
        /// </summary>
        /// <returns></returns>
        public bool HistorianSaveConfig()
        {
            // The reply is not examined, so true is always returned.
            string result = GammaEval("DataHub.Call(\"CallHistorian\",\" " + "Valrotia.Historian.SaveConfig" + "\")");
            return true;
        }

        #endregion

        #region Items left over

        public void ResetAllQualities(string domain, PointQuality quality, bool isSlave, bool force)
        {
            // Wrapped to return null because the hand-off only carries delegates that return a
            // value.
            RunInThread(() =>
            {
                m_callbacks.ResetAllQualities(domain, quality, isSlave, force);
                return null;
            });
        }

        #endregion

        #region Add Status methods

        /// <summary>
        /// Method to read an int or enum type status field.
        /// </summary>
        /// <param name="basename">Basename of plugin</param>
        /// <param name="pointname">Point to read</param>
        /// <param name="value">Reference to an storage variable</param>
        public bool ReadStatusInt(string basename, string pointname, out long value, out PointQuality quality)
        {
            string name = basename + "." + pointname;
            // Reads one named point without caching and takes the first result; the method always
            // returns true.
            DataPoint point = ReadPoints(new string[] { name }, false)[0];
            value = point.getIntValue();
            quality = point.Quality;
            return true;
        }

        /// <summary>
        /// Method to read a real or double type status field.
        /// </summary>
        /// <param name="basename">Basename of plugin</param>
        /// <param name="pointname">Point to read</param>
        /// <param name="value">Reference to an storage variable</param>
        public bool ReadStatusReal(string basename, string pointname, out double value, out PointQuality quality)
        {
            string name = basename + "." + pointname;
            DataPoint point = ReadPoints(new string[] { name }, false)[0];
            value = point.getDoubleValue();
            quality = point.Quality;
            return true;
        }

        /// <summary>
        /// Method to read a string or character status field.
        /// </summary>
        /// <param name="basename">Basename of plugin</param>
        /// <param name="pointname">Point to read</param>
        /// <param name="value">Reference to an storage variable</param>
        public bool ReadStatusString(string basename, string pointname, out string value, out PointQuality quality)
        {
            string name = basename + "." + pointname;
            DataPoint point = ReadPoints(new string[] { name }, false)[0];
            value = point.getStringValue();
            quality = point.Quality;
            return true;
        }

        public bool WriteStatus(string basename, string pointname, object value, PointQuality quality)
        {
            string name = basename + "." + pointname;
            // WritePoint already hops through RunInThread, so this wraps one hand-off inside
            // another; the write's own result is dropped and true is returned.
            bool result = RunInThread<bool>(() =>
            {
                // A timestamp of 0 is passed through unchanged.
                WritePoint(name, value, quality, 0);
                return true;
            });
            return result;
        }

        public bool WriteStatusInt(string basename, string pointname, long value, PointQuality quality)
        {
            string name = basename + "." + pointname;
            bool result = RunInThread<bool>(() =>
            {
                WritePoint(name, value, quality, 0);
                return true;
            });
            return result;
        }

        public bool WriteStatusReal(string basename, string pointname, double value, PointQuality quality)
        {
            string name = basename + "." + pointname;
            bool result = RunInThread<bool>(() =>
            {
                WritePoint(name, value, quality, 0);
                return true;
            });
            return result;
        }

        public bool WriteStatusString(string basename, string pointname, string value, PointQuality quality)
        {
            string name = basename + "." + pointname;
            bool result = RunInThread<bool>(() =>
            {
                WritePoint(name, value, quality, 0);
                return true;
            });
            return result;
        }



        public void SetStatus(string value)
        {
            // The setter returns nothing, so the delegate returns null for the hand-off.
            RunInThread<object>(() =>
            {
                m_callbacks.SetStatus(value);
                return null;
            });
        }

        public void SetLabel(string value)
        {
            RunInThread<object>(() =>
            {
                m_callbacks.SetLabel(value);
                return null;
            });
        }

        public void SetDescription(string value)
        {
            RunInThread<object>(() =>
            {
                m_callbacks.SetDescription(value);
                return null;
            });
        }

        public void SetTypeName(string value)
        {
            RunInThread<object>(() =>
            {
                m_callbacks.SetTypeName(value);
                return null;
            });
        }

        public string GetStatus()
        {
            // The hand-off result is cast back to string.
            string s = RunInThread<string>(() =>
            {
                return m_callbacks.GetStatus();
            });
            return s;
        }

        public string GetLabel()
        {
            String s = RunInThread<string>(() =>
            {
                return m_callbacks.GetLabel();
            });
            return s;
        }

        public string GetDescription()
        {
            String s = RunInThread<string>(() =>
            {
                return m_callbacks.GetDescription();
            });
            return s;
        }

        public string GetTypeName()
        {
            String s = RunInThread<string>(() =>
            {
                return m_callbacks.GetTypeName();
            });
            return s;
        }

        #endregion

        #region Support language translation natively

        /// <summary>
        /// Some natural-language executable text, to be translated to non-English.
        /// Dont call GetDoubles on the thread, it may be busy!
        /// </summary>
        /// <param name="english"></param>
        /// <returns></returns>
        public string Translate(string english)
        {
            // Each call crosses to the hosting thread, so translating a whole form makes one
            // hand-off per control.
            string result = RunInThread<string>(() => m_callbacks.Translate(english));
            return result;
        }

        public string _(string english)
        {
            return Translate(english);
        }

        /// <summary>
        /// The message of the exception and of each inner exception, joined by ": "; empty for
        /// none.
        /// </summary>
        public static string GetExceptionMessage(Exception ex)
        {
            List<string> messages = new List<string>();
            for (; ex != null; ex = ex.InnerException)
                messages.Add(ex.Message);
            return string.Join(": ", messages);
        }

        /// <summary>
        /// Translates the texts of a WPF tree (see PluginClass.TranslateXamlTree).
        /// </summary>
        public void TranslateXamlText(System.Windows.DependencyObject root)
        {
            PluginClass.TranslateXamlTree(root, _);
        }
        #endregion

        #endregion
    }
}
#pragma warning restore 414
