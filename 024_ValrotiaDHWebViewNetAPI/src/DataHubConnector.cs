/*
 * Connects to a DataHub server through one process-wide connector and turns its points, local
 * variables and alarm domains into observable view-model collections for a web view. The
 * constructor records the first instance as the static current one and throws on any later
 * construction. DataHubAPI registration events edit a name-keyed dictionary, which a queued call
 * then copies into an observable collection. Names containing a colon resolve to server points and
 * are matched against regex bindings, while other names become cached local variables. On each
 * successful connection, all queued work runs through BeginInvoke, which sends the client identity
 * and re-registers every point that still has attachments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;
using Valrotia.ValrotiaAPI;

namespace Valrotia.DHWebViewNetAPI
{
    // Inside the namespace, so these names win over the plugin framework's Valrotia.DataPoint and kin.
    using Valrotia.DataHubAPI;

    /// <summary>
    /// The constructor enforces a single live instance, which the static Instance property returns.
    /// </summary>
    public class DataHubConnector : Valrotia.DataHubAPI.DataHubConnector<DataHubPoint>, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by the first constructor call and never cleared in this class, so every later
        /// construction throws.
        /// </summary>
        private static DataHubConnector _CurrentInstance;

        private static object CurrentInstanceLock = new object();

        public event PropertyChangedEventHandler PropertyChanged;

        public static DataHubConnector Instance
        {
            get
            {
                lock (CurrentInstanceLock)
                {
                    return _CurrentInstance;
                }
            }
        }

        /// <summary>
        /// Reference comparison against the recorded instance, read under the same lock as
        /// Instance.
        /// </summary>
        public bool IsCurrentInstance
        {
            get
            {
                lock (CurrentInstanceLock)
                {
                    return this == _CurrentInstance;
                }
            }
        }


        /// <summary>
        /// Lets several registration changes share one queued rebuild: only the first change after
        /// a rebuild schedules UpdateRegisteredPoints.
        /// </summary>
        private bool NeedRegisteredPointUpdate = false;
        /// <summary>
        /// Keyed by the point's full name, so registering the same name twice leaves one entry.
        /// </summary>
        private Dictionary<string, DataPointViewModel> m_RegisteredPointDictionary { get; set; }
        /// <summary>
        /// Rebuilt wholesale from m_RegisteredPointDictionary rather than edited item by item.
        /// </summary>
        public ObservableCollectionWithHold<DataPointViewModel> m_RegisteredPointCollection { get; set; }
        public ObservableCollection<DataPointViewModel> m_ObservablePointCollection { get; set; }
        public ObservableCollection<DataPointViewModel> m_ObservableVarCollection { get; set; }
        public ObservableCollection<DataPointViewModel> m_ObservablePointAndVarCollection { get; set; }
        /// <summary>
        /// Internal variables (names without a colon), created on first lookup and returned as the
        /// same object afterwards.
        /// </summary>
        private Dictionary<string, DataHubPoint> m_varcache = new Dictionary<string, DataHubPoint>();
        /// <summary>
        /// Regex bindings stay here so that server points first seen after the binding was made can
        /// still be matched in lookupPoint.
        /// </summary>
        private List<RegexBinding> m_PatternRegistrations = new List<RegexBinding>();
        /// <summary>
        /// Bindings waiting for BindAllPoints, keyed by the m_DelegateCount value they were given.
        /// </summary>
        private Dictionary<int, PointBinding> m_PointBindings = new Dictionary<int, PointBinding>();
        /// <summary>
        /// Both constants are sent in the client command after each successful connection.
        /// </summary>
        private const string DHCONNECTION_ApplicationName = "WebView Client";
        private const string DHCONNECTION_LicenseType = "WV1.0";

        public static event EventHandler InstanceCreated;

        public DataHubConnector(IDataHubEventConsumer eventConsumer)
            : base(eventConsumer)
        {
            // The check runs before any collection is created, so a second construction throws and
            // leaves the first instance untouched.
            if (_CurrentInstance == null)
            {
                _CurrentInstance = this;
            }
            else
            {
                throw new Exception(string.Format(
                      "DataHubConnector has already been instantiated. Unexpected call from {0} instance.",
                       eventConsumer?.GetType().Name ?? "null"));
            }

            m_ObservablePointCollection = new ObservableCollection<DataPointViewModel>();
            m_ObservableVarCollection = new ObservableCollection<DataPointViewModel>();
            m_ObservablePointAndVarCollection = new ObservableCollection<DataPointViewModel>();

            m_RegisteredPointCollection = new ObservableCollectionWithHold<DataPointViewModel>();
            m_RegisteredPointDictionary = new Dictionary<string, DataPointViewModel>();

            // Server-side registration changes keep the registered point dictionary in step.
            DataHubAPI.PointRegistered += DataHubAPI_PointRegistered;
            DataHubAPI.PointUnregistered += DataHubAPI_PointUnregistered;

            AlarmModels = new Dictionary<string, DataHubAlarmModel>();
            
            // Starts enabled so point changes and echoes reach the base class immediately.
            IsEnabled = true;

            // Raised last, so handlers receive a fully built connector.
            DataHubConnector.InstanceCreated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only a name that is actually in the dictionary causes a rebuild to be scheduled.
        /// </summary>
        private void RemoveRegisteredPoint(string pointName)
        {
            DataPointViewModel pvm;
            if (m_RegisteredPointDictionary.TryGetValue(pointName, out pvm))
            {
                m_RegisteredPointDictionary.Remove(pointName);

                // With three removals in a row, only the first one queues UpdateRegisteredPoints
                // and the next two only edit the dictionary, so one rebuild covers all three.
                if (!NeedRegisteredPointUpdate)
                {
                    NeedRegisteredPointUpdate = true;

                    //Update (on thread) the points out of the dictionary into the observable, publishable point list
                    BeginInvoke(() =>
                    {
                        UpdateRegisteredPoints();
                    });
                }
            }
        }

        /// <summary>
        /// Duplicate full names are ignored, so the first view model created for a name is the one
        /// kept.
        /// </summary>
        private void AddRegisteredPoint(DataPoint point)
        {
            DataPointViewModel pvm;
            if (!m_RegisteredPointDictionary.TryGetValue(point.FullName, out pvm))
            {
                m_RegisteredPointDictionary.Add(point.FullName, new DataPointViewModel(point, null));

                if (!NeedRegisteredPointUpdate)
                {
                    NeedRegisteredPointUpdate = true;

                    //Update (on thread) the points out of the dictionary into the observable, publishable point list
                    BeginInvoke(() =>
                    {
                        UpdateRegisteredPoints();
                    });
                }
            }
        }

        /// <summary>
        /// Clears the collection and refills it with the dictionary's current values between Hold
        /// and Release, then resets the flag so the next change schedules a new rebuild.
        /// </summary>
        private void UpdateRegisteredPoints()
        {
            if (NeedRegisteredPointUpdate)
            {
                m_RegisteredPointCollection.Hold();
                m_RegisteredPointCollection.Clear();

                foreach (DataPointViewModel pvm in m_RegisteredPointDictionary.Values)
                {
                    m_RegisteredPointCollection.Add(pvm);
                }

                NeedRegisteredPointUpdate = false;
                m_RegisteredPointCollection.Release();
            }
        }

        void DataHubAPI_PointUnregistered(object sender, PointRegistrationChangedEventArgs e)
        {
            RemoveRegisteredPoint(e.Point.FullName);
        }

        void DataHubAPI_PointRegistered(object sender, PointRegistrationChangedEventArgs e)
        {
            AddRegisteredPoint(e.Point);
        }

        /// <summary>
        /// Incremented by each AddBinding call and used as that binding's id and queue key, then
        /// reset to zero by BindAllPoints.
        /// </summary>
        public int m_DelegateCount;

        /// <summary>
        /// A colon marks a server point. For example, "Plant:Temp" goes to the external path, while
        /// "counter" becomes an internal variable.
        /// </summary>
        public override DataPoint lookupPoint(string pointname)
        {
            bool isInternal = !pointname.Contains(':');
            return lookupPoint(pointname, isInternal);
        }

        /// <summary>
        /// Builds ViewModel over the freshly initialised model and announces it, and
        /// getObservablePointCollection depends on this having happened.
        /// </summary>
        public override bool initializePointCache(DataModel<DataHubPoint> m)
        {
            bool ret = base.initializePointCache(m);
            ViewModel = new DataModelViewModel<DataHubPoint>(m);
            ViewModelChanged?.Invoke(this, new ViewModelChangedArgs(ViewModel));
            return ret;
        }

        /// <summary>
        /// For an external name, the local model is tried first. When it has no point, the base
        /// lookup runs and every stored regex binding that matches the name adds a point binding,
        /// so pattern subscriptions reach points as they are first looked up.
        /// </summary>
        public DataHubPoint lookupPoint(string pointname, bool isInternal)
        {
            DataHubPoint point = null;
            if (!isInternal)
            {
                point = Model.LookupPoint(pointname);
                if (point == null)
                {
                    point = base.lookupPoint(pointname) as DataHubPoint;
                    foreach (RegexBinding rb in m_PatternRegistrations)
                    {
                        if (rb.IsMatch(pointname))
                        {
                            PointBinding pb = AddBinding(pointname, rb.Event, rb.Userdata);
                            rb.AddPointBinding(pb);
                        }
                    }
                }
            }
            else
            {
                if (m_varcache.ContainsKey(pointname))
                {
                    point = m_varcache[pointname];
                }
                else
                {
                    // A new variable starts as VOID with value "0" and BAD quality. It is added
                    // both to the cache and to the observable variable list.
                    point = new DataHubPoint(pointname, PointType.VOID, "0", 0, PointQuality.BAD, 0, 0, 0, 0, 0);
                    point.IsInternal = isInternal;
                    m_varcache.Add(pointname, point);
                    m_ObservableVarCollection.Add(new DataPointViewModel(point, null));
                }
            }
            return point;
        }

        /// <summary>
        /// Everything is queued through BeginInvoke, so the base handling, the client command, the
        /// alarm reset and the re-registration run in that order on the invoked context.
        /// </summary>
        protected override void onConnectionSuccess(object connector, string host, int port)
        {
            BeginInvoke(new Action(() =>
            {

                base.onConnectionSuccess(connector, host, port);

                // With the constants above, this sends (client "WebView Client" "WV1.0").
                Send(string.Format("(client \"{0}\" \"{1}\")", DHCONNECTION_ApplicationName, DHCONNECTION_LicenseType));

                // Alarm models are cleared on every reconnect, with false passed to Clear.
                foreach (DataHubAlarmModel v in AlarmModels.Values)
                {
                    v.Clear(false);
                }

                // Only points that still have attachments are registered again and re-announced
                // through PointRegistered.
                foreach (DataHubPoint point in this.getPointCache().Points)
                {
                    if ((point).AttachmentCount > 0)
                    {
                        registerPoint(point, true);
                        this.AddRegisteredPoint(point);
                        FireRegisteredEvent((DataHubPoint)point);
                    }
                }
            }), null);
        }

        protected override void onConnectionFailure(object connector, string host, int port, string reason)
        {
            base.onConnectionFailure(connector, host, port, reason);
        }

        /// <summary>
        /// While updates are disabled, point changes are dropped. EnableUpdates replays every
        /// cached point when updates are turned back on.
        /// </summary>
        protected override void onPointChange(object connector, DataPoint point)
        {
            if (IsEnabled)
            {
                base.onPointChange(connector, point);
            }
        }

        /// <summary>
        /// Echoes are dropped while disabled, as changes are, but they are not replayed.
        /// </summary>
        protected override void onPointEcho(object connector, DataPoint point)
        {
            if (IsEnabled)
            {
                base.onPointEcho(connector, point);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<string, DataHubPoint> getVarCache()
        {
            return m_varcache;
        }

        public ObservableCollection<DataPointViewModel> getRegisteredPointCollection()
        {
            return m_RegisteredPointCollection;
        }

        /// <summary>
        /// Returns ViewModel.BindablePoints rather than m_ObservablePointCollection, so
        /// initializePointCache must have run first.
        /// </summary>
        public ObservableCollection<DataPointViewModel> getObservablePointCollection()
        {
            return ViewModel.BindablePoints;
        }

        public ObservableCollection<DataPointViewModel> getObservableVarCollection()
        {
            return m_ObservableVarCollection;
        }

        /// <summary>
        /// The combined count from the last merge, where -1 forces a merge on the first call.
        /// </summary>
        private int lastVarAndPointCount = -1;
        /// <summary>
        /// Merges again only when the total count changes. With 10 points and 2 variables the total
        /// is 12, and any later state that also totals 12 returns the previous collection. Each
        /// merge creates a new collection object.
        /// </summary>
        public ObservableCollection<DataPointViewModel> getObservablePointAndVarCollection()
        {
            ObservableCollection<DataPointViewModel> reals = getObservablePointCollection();
            ObservableCollection<DataPointViewModel> vars = getObservableVarCollection();

            if (reals.Count + vars.Count != lastVarAndPointCount)
            {
                m_ObservablePointAndVarCollection = new ObservableCollection<DataPointViewModel>(reals);

                foreach (DataPointViewModel v in vars)
                {
                    m_ObservablePointAndVarCollection.Add(v);
                }

                lastVarAndPointCount = reals.Count + vars.Count;
            }
            return m_ObservablePointAndVarCollection;
        }

        public delegate void PointRegistrationChangedEventHandler(object sender, PointRegistrationChangedEventArgs e);

        public event PointRegistrationChangedEventHandler PointRegistered;
        public event PointRegistrationChangedEventHandler PointUnregistered;
        public event EventHandler<ViewModelChangedArgs> ViewModelChanged;

        public DataModelViewModel<DataHubPoint> ViewModel { get; set; }

        /// <summary>
        /// A null point raises no event.
        /// </summary>
        public void FireRegisteredEvent(DataHubPoint point)
        {
            if (point != null)
            {
                PointRegistered?.Invoke(this, new PointRegistrationChangedEventArgs(point, true));
            }
        }

        public void FireUnregisteredEvent(DataHubPoint point)
        {
            if(point != null)
            {
                PointUnregistered?.Invoke(this, new PointRegistrationChangedEventArgs(point, false));
            }
        }

        /// <summary>
        /// Attaches the binding's delegate to the named point. The point is registered with the
        /// server and announced only when the attachment count reaches exactly 1, so further
        /// bindings to the same point do not register it again. A binding with a null delegate does
        /// nothing.
        /// </summary>
        private void BindPoint(PointBinding b)
        {
            DataHubPoint point = lookupPoint(b.m_name) as DataHubPoint;
            if (b.m_data.m_delegate != null)
            {
                point.AddDelegate(b.m_data.m_delegate, b.m_data.m_userdata);
                if (point.AttachmentCount == 1)
                {
                    registerPoint(point.Name, true);
                    this.AddRegisteredPoint(point);
                    FireRegisteredEvent(point);
                }
            }
        }

        /// <summary>
        /// Binds every queued binding, then empties the queue and restarts the counter at zero.
        /// </summary>
        public void BindAllPoints()
        {
            PointBinding pb;
            foreach (KeyValuePair<int, PointBinding> kvp in m_PointBindings)
            {
                pb = kvp.Value;
                BindPoint(pb);
            }
            m_PointBindings.Clear();
            m_DelegateCount = 0;
        }

        /// <summary>
        /// Binds at once through the current instance when one exists, and otherwise queues the
        /// binding in m_PointBindings.
        /// </summary>
        public PointBinding AddBinding(string pointname, DataPoint.PointChangedDelegate ev, object userdata)
        {
            m_DelegateCount++;
            PointBinding binding = new PointBinding(pointname, ev, userdata, m_DelegateCount);

            if (Instance != null)
            {
                Instance.BindPoint(binding);
            }
            else
            {
                m_PointBindings.Add(m_DelegateCount, binding);
            }
            return binding;
        }

        /// <summary>
        /// Binds each point already in the current model whose QualifiedName matches, then stores
        /// the pattern so that names looked up later are matched in lookupPoint too.
        /// </summary>
        public RegexBinding AddRegexBinding(string regex, DataPoint.PointChangedDelegate ev, object userdata)
        {
            RegexBinding rb = new RegexBinding(regex, ev, userdata);
            if (Instance != null)
            {
                foreach (DataHubPoint pt in Instance.Model.Points)
                {
                    string name = pt.QualifiedName;
                    if (rb.IsMatch(name))
                    {
                        PointBinding pb = AddBinding(name, ev, userdata);
                        rb.AddPointBinding(pb);
                    }
                }
            }

            m_PatternRegistrations.Add(rb);
            return rb;
        }

        /// <summary>
        /// Removes the pattern's delegate from each bound point name through DataHubAPI. The count
        /// returned is the number of point bindings the pattern had collected.
        /// </summary>
        public int RemoveRegexBinding(RegexBinding rb)
        {
            foreach (PointBinding pb in rb.PointBindings)
            {
                DataHubAPI.removeBinding(pb.m_name, rb.Event);
            }
            m_PatternRegistrations.Remove(rb);
            return rb.PointBindings.Count;
        }

        #region ALARM SUPPORT

        /// <summary>
        /// For example, domain "OPCAE" gives the pattern "^OPCAE:.*", and every match is routed to
        /// OPCAEPointChangeHandler.
        /// </summary>
        public RegexBinding AddAlarmDomainBinding(string domain)
        {
            return AddRegexBinding("^" + domain + ":.*", OPCAEPointChangeHandler, this);
        }

        /// <summary>
        /// Returns false only when the binding is null.
        /// </summary>
        public bool RemoveAlarmDomainBinding(RegexBinding alarmRegexBinding)
        {
            bool retval = false;
            if (alarmRegexBinding != null)
            {
                RemoveRegexBinding(alarmRegexBinding);
                retval = true;
            }
            return retval;
        }

        public event DefaultAlarmDomainChangedHandler DefaultAlarmDomainChanged;

        public delegate void DefaultAlarmDomainChangedHandler(object sender, DomainsChangedEventArgs e);

        /// <summary>
        /// Starts as "OPCAE" and is replaced by SetDefaultAlarmDomain.
        /// </summary>
        private string DefaultAlarmDomainName = "OPCAE";
        /// <summary>
        /// The alarm models of this data source, keyed by domain name.
        /// </summary>
        public Dictionary<string, DataHubAlarmModel> AlarmModels { get; set; }



        /// <summary>
        /// Gets the model by passing in the root DomainName
        /// </summary>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public DataHubAlarmModel GetAlarmModel(string domainName)
        {
            // Creates the model on the first request for a domain. Removing the ack handler before
            // adding it keeps at most one subscription to model_AckRequested.
            DataHubAlarmModel alarmModel = null;

            // Null or empty names return null before any lookup happens.
            if (string.IsNullOrEmpty(domainName))
                return null;

            Model.LookupDomain(domainName);

            if (!AlarmModels.ContainsKey(domainName))
            {
                alarmModel = AddAlarmDomain(domainName);

                alarmModel.AckRequested -= model_AckRequested;
                alarmModel.AckRequested += model_AckRequested;
            }
            else
            {
                alarmModel = AlarmModels[domainName];
            }

            return alarmModel;
        }

        /// <summary>
        /// Creates a new DataHubAlarmModel for this datasource, and maintains it in the AlarmModels collection, 
        /// which you can access by domain name
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public DataHubAlarmModel AddAlarmDomain(string domain)
        {
            // Dictionary.Add throws for a domain that is already present, which is why
            // GetAlarmModel checks for it first. A null or empty domain returns null.
            DataHubAlarmModel model = null;
            if (!string.IsNullOrEmpty(domain))
            {
                model = new DataHubAlarmModel(domain);

                AlarmModels.Add(domain, model);
            }
            return model;
        }

        /// <summary>
        /// removes the alarm model from the field. 
        /// </summary>
        /// <param name="domain"></param>
        public void RemoveAlarmDomain(string domain)
        {
            // Unknown or empty domains are ignored.
            if (!string.IsNullOrEmpty(domain) && AlarmModels.ContainsKey(domain))
            {
                AlarmModels.Remove(domain);
            }
        }

        /// <summary>
        /// When the alarm model requests an acknowledgement, the acknowledgement value is written to the point.
        /// </summary>
        /// <param name="e"></param>
        void model_AckRequested(object sender, AckRequestEventArgs e)
        {
            // The acknowledgement value is written with GOOD quality.
            DataHubAPI.setPoint(e.PointName, e.PointValue, PointQuality.GOOD, null, false);
        }

        /// <summary>
        /// Gets the alarm view model of the given domain.
        /// </summary>
        /// <param name="domainName"></param>
        /// <returns></returns>
        public AlarmViewModel GetAlarmViewModel(string domainName)
        {
            // Null whenever GetAlarmModel returns null, for example for an empty domain name.
            AlarmViewModel model = null;
            DataHubAlarmModel alarmModel = GetAlarmModel(domainName);

            if (alarmModel != null)
            {
                model = alarmModel.ViewModel;
            }
            return model;
        }

        /// <summary>
        /// The change event is raised even when the new name equals the current one.
        /// </summary>
        public void SetDefaultAlarmDomain(string domainName)
        {
            DefaultAlarmDomainName = domainName;
            if (DefaultAlarmDomainChanged != null)
            {
                DefaultAlarmDomainChanged(this, new DomainsChangedEventArgs(domainName, DomainChangeAction.CHANGE));
            }
        }

        /// <summary>
        /// Points from a domain that has no alarm model are ignored, so an alarm domain binding
        /// delivers nothing until AddAlarmDomain or GetAlarmModel has created that domain's model.
        /// </summary>
        private void OPCAEPointChangeHandler(DataPoint point, object userdata)
        {
            if (AlarmModels.ContainsKey(point.DomainName))
            {
                AlarmModels[point.DomainName].ProcessAlarmModelPoint(point);
            }
        }

        #endregion ALARM SUPPORT

        /// <summary>
        /// Splits at the first ':', '/' or '\'. "plant:alice" gives organization "plant" and user
        /// "alice", which the overload below rejoins as "plant/alice".
        /// </summary>
        [Obsolete]
        public void setUsername(string username, string password)
        {
            string organization = "";
            int i = username.IndexOfAny(new char[] { ':', '/', '\\' });
            if (i != -1)
            {
                organization = username.Substring(0, i);
                username = username.Substring(i + 1);
            }
            setUsername(organization, username, password);
        }

        /// <summary>
        /// A non-empty organization is prefixed with "/" before the base credentials are set.
        /// </summary>
        [Obsolete]
        public void setUsername(string organization, string username, string password)
        {
            if (!string.IsNullOrEmpty(organization))
            {
                username = organization + "/" + username;
            }

            base.setUsername(username, password);
        }

        public string CreateDynamicURL(string url)
        {
            return CreateDynamicURL_worker(url);
        }

        private string CreateDynamicURL_worker(string url)
        {
            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (uri.IsAbsoluteUri)
            {
                return url;
            }

            string protocol = Options.IsHttps ? "https" : "http";

            // if the host was configurated to be any, change to local host. 
            string hostname = Options.Hostname;
            if (hostname == null || hostname == "*" || hostname.Trim() == "")
            {
                hostname = "localhost";
            }

            // A leading slash is added when the URL is empty or does not start with one, so the
            // host and path never run together.
            string slash = string.IsNullOrEmpty(url) || url[0] != '/' ? "/" : "";

            return string.Format("{0}://{1}{2}{3}{4}",
                            protocol, hostname, Options.WebPort == 80 ? string.Empty : ":" + Options.WebPort.ToString(), slash, url);
        }

        /// <summary>
        /// This property and the four after it read straight through to Options on each access.
        /// </summary>
        public Guid ParentSessionId
        {
            get
            {
                return Options.ParentSessionId;
            }
        }

        public string Username
        {
            get
            {
                return Options.Username;
            }
        }

        public string Password
        {
            get
            {
                return Options.Password;
            }
        }

        public string Organization
        {
            get
            {
                return Options.Organization;
            }
        }

        public string FullUsername
        {
            get
            {
                return Options.FullUsername;
            }
        }

        /// <summary>
        /// Encoded afresh on every read with DataHubAPI.EncodePassword.
        /// </summary>
        public string PasswordHash
        {
            get
            {

                return DataHubAPI.EncodePassword(Password);
            }
        }

        /// <summary>
        /// Changed only through EnableUpdates.
        /// </summary>
        public bool IsEnabled
        {
            get;
            private set;
        }

        public delegate void BooleanFlagEventHandler(object sender, BooleanFlagEventArgs e);

        public event BooleanFlagEventHandler EnableChanging;

        /// <summary>
        /// Returns the state from before the call. EnableChanging handlers can set Cancel to veto
        /// the change, and then nothing is altered.
        /// </summary>
        public bool EnableUpdates(bool enabled)
        {
            bool original = IsEnabled;
            if (enabled != IsEnabled)
            {
                //since here we can enable / disable updates to the points, we will send a 'poke' in case we need to update the controls that use the points
                if (EnableChanging != null)
                {
                    BooleanFlagEventArgs args = new BooleanFlagEventArgs(original, enabled);
                    EnableChanging(this, args);
                    if (args.Cancel)
                    {
                        return original;
                    }
                }
                IsEnabled = enabled;

                // On enable, every cached point is pushed back through onPointChange so that
                // updates skipped while disabled become visible. Disabling only sets the flag.
                if (IsEnabled)
                {
                    if (IsEnabled)
                    {
                        // Iterates over a copy, so changes to the point cache during the replay
                        // cannot break the enumeration.
                        foreach (DataHubPoint point in new List<DataHubPoint>(this.getPointCache().Points))
                        {
                            onPointChange(this, point);
                        }
                    }
                }
            }
            return original;
        }

        /// <summary>
        /// The first element is skipped. For example, args of ["x", "A", "B"] registers domains A
        /// and B, each with the argument 15.
        /// </summary>
        public void processDomainListResponse(string[] args)
        {
            for (int i = 1; i < args.Length; ++i)
            {                
                registerDomain(args[i], 15);
            }
        }
        
    }
}
