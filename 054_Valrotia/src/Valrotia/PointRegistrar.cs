/*
 * Keeps one client's set of data points registered with its owning thread, with a reference count
 * per exact point name and per regex pattern. Exact names are registered straight away. A pattern
 * is stored and, on its first registration, every existing domain whose name matches the pattern's
 * domain part is initialised; domains created later are checked through the owner's DomainCreated
 * event. Initialising a domain registers it with the owner and registers the children the client
 * wants, by exact name or by pattern. While disabled, points are only read, not registered, and
 * enabling replays the stored domains and names.
 */
namespace Valrotia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class PointRegistrar
    {
        private string ClientName;
        private ThreadClass Owner;
        /// <summary>
        /// Reference count per exact point name; a name is present only while its count is at least
        /// one.
        /// </summary>
        private Dictionary<string, int> RegisteredPoints = new Dictionary<string, int>();
        /// <summary>
        /// Domains whose registration and child scan succeeded; this set is what Enable replays and
        /// UnregisterDomains walks.
        /// </summary>
        private HashSet<string> InitializedDomains = new HashSet<string>();
        private HashSet<string> DomainPatterns = new HashSet<string>();
        /// <summary>
        /// Reference count per pattern name; the first registration of a pattern triggers the
        /// domain scan.
        /// </summary>
        private Dictionary<string, int> PointPatterns = new Dictionary<string, int>();
        private bool SendInitialEvents = true;
        /// <summary>
        /// Handlers attached through this class, keyed by point full name, so Clear and
        /// UnregisterPoint can detach them later.
        /// </summary>
        private Dictionary<string, System.Collections.Generic.List<PointChangedHandler>> PointChangeHandlers = new Dictionary<string, System.Collections.Generic.List<PointChangedHandler>>();

        public PointRegistrar(ThreadClass thread, string clientName)
        {
            this.Owner = thread;
            // Subscribes at construction so domains created later are matched against the stored
            // patterns.
            this.Owner.DomainCreated += new EventHandler<string>(this.Owner_DomainCreated);
            this.IsEnabled = true;
            this.ClientName = clientName;
        }

        public PointRegistrar(ThreadClass thread, string clientName, bool isEnabled, bool sendInitialEvents) : this(thread, clientName)
        {
            this.IsEnabled = isEnabled;
            this.SendInitialEvents = sendInitialEvents;
        }

        /// <summary>
        /// Returns true only when the name is new and starts at count one; two calls for the same
        /// name leave its count at 2 and return true, then false.
        /// </summary>
        public bool AddRegisteredPoint(string pointName)
        {
            bool flag = false;
            if (!this.HasPoint(pointName))
            {
                this.RegisteredPoints.Add(pointName, 1);
                flag = true;
            }
            else
            {
                this.RegisteredPoints[pointName]++;
            }
            return flag;
        }

        public void AddPointChangeHandler(DataPoint point, PointChangedHandler handler)
        {
            // A new delegate wrapping handler.Invoke is attached; removal builds another one,
            // which still matches because delegate equality compares target and method.
            point.OnChanged += new DataPointBase.OnChangeDelegate(handler.Invoke);
            if (!this.PointChangeHandlers.TryGetValue(point.FullName, out System.Collections.Generic.List<PointChangedHandler> list))
            {
                list = this.PointChangeHandlers[point.FullName] = new System.Collections.Generic.List<PointChangedHandler>();
            }
            list.Add(handler);
        }

        public void AddPointChangeHandler(string pointName, PointChangedHandler handler)
        {
            // Reads the point through the owner and uses the first element of the returned array.
            DataPoint point = this.Owner.ReadPoints(new string[] { pointName }, true)[0];
            this.AddPointChangeHandler(point, handler);
        }

        public void Clear()
        {
            // Domains are unregistered with the owner before the local sets are emptied; handlers
            // are detached only for names still in RegisteredPoints, each point being read again
            // through the name overload.
            this.UnregisterDomains();
            this.DomainPatterns.Clear();
            this.InitializedDomains.Clear();
            this.PointPatterns.Clear();
            foreach (string str in this.RegisteredPoints.Keys)
            {
                if (this.PointChangeHandlers.ContainsKey(str))
                {
                    // ToArray takes a snapshot because RemovePointChangeHandler removes from the
                    // list being walked.
                    foreach (PointChangedHandler handler in this.PointChangeHandlers[str].ToArray())
                    {
                        this.RemovePointChangeHandler(str, handler);
                    }
                }
            }
            this.RegisteredPoints.Clear();
            this.PointChangeHandlers.Clear();
        }

        /// <summary>
        /// Returns the state before the call; nothing happens when the requested state equals the
        /// current one.
        /// </summary>
        public bool Enable(bool enabled)
        {
            bool isEnabled = this.IsEnabled;
            if (isEnabled != enabled)
            {
                if (enabled)
                {
                    // Enabling replays every initialised domain with the full flag set and no
                    // NOEVENT, whatever SendInitialEvents says, then registers all counted names
                    // in one call.
                    this.IsEnabled = enabled;
                    this.InitializedDomains.ToList<string>().ForEach(delegate (string d) {
                        this.Owner.RegisterDomain(d, DomainRegister.ALL | DomainRegister.FUTURE | DomainRegister.QUALIFY | DomainRegister.ONCEONLY | DomainRegister.MODEL);
                    });
                    this.Owner.RegisterPoints(this.RegisteredPoints.Keys.ToArray<string>());
                }
                else
                {
                    // Disabling unregisters domains while IsEnabled is still true, because
                    // UnregisterDomains only calls the owner when enabled; the counts and sets are
                    // kept for a later Enable.
                    this.UnregisterDomains();
                    this.IsEnabled = enabled;
                }
            }
            return isEnabled;
        }

        public bool HasPoint(string pointName)
        {
            return this.RegisteredPoints.ContainsKey(pointName);
        }

        public bool HasRegexMatch(string pointName)
        {
            bool flag = false;
            // Each stored pattern key is used as a regex against the name; the first match ends
            // the loop.
            foreach (string pattern in this.PointPatterns.Keys)
            {
                if (Regex.IsMatch(pointName, pattern))
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        public bool WantPoint(string pointName)
        {
            // A name is wanted if it is counted or matches any stored pattern.
            return this.HasPoint(pointName) || this.HasRegexMatch(pointName);
        }

        public bool ProcessPoint(string pointName, bool unregisterIfNotNeeded)
        {
            bool registered, unregistered;
            return this.ProcessPoint(pointName, unregisterIfNotNeeded, out registered, out unregistered);
        }

        /// <summary>
        /// Returns true when the name is already counted or has just been registered through a
        /// pattern match; the out flags report which action was taken. A name that is neither
        /// counted nor matched returns false.
        /// </summary>
        public bool ProcessPoint(string pointName, bool unregisterIfNotNeeded, out bool registered, out bool unregistered)
        {
            bool flag = true;
            registered = false;
            unregistered = false;
            if (!this.HasPoint(pointName))
            {
                if (this.HasRegexMatch(pointName))
                {
                    this.RegisterPoint(pointName, true);
                    registered = true;
                }
                else
                {
                    if (unregisterIfNotNeeded)
                    {
                        unregistered = true;
                        this.UnregisterPoint(pointName);
                    }
                    flag = false;
                }
            }
            return flag;
        }

        public void Log(LogLevel level, string message)
        {
            // Every message carries the client name prefix; with no owner the message is dropped.
            message = $"[{this.ClientName}] {message}";
            this.Owner?.DataHubLog(LogFacility.DHF_GENERAL, level, message);
        }

        private void OnDomainCreated(string domainName)
        {
            // Only the new domain is offered as a candidate, so the scan does not revisit existing
            // domains.
            IEnumerable<string> domainSelections = new string[] { domainName };
            foreach (string str in this.PointPatterns.Keys)
            {
                // Each pattern is reduced to its domain part and turned into a regex; a part that
                // is empty or does not compile is skipped.
                DataPointBase.unqualifyName(str, out string str2);
                str2 = DataPointBase.MakePattern(str2);
                if (!string.IsNullOrEmpty(str2) && IsValidPattern(str2))
                {
                    Regex regex = new Regex(str2);
                    if (regex.IsMatch(domainName))
                    {
                        // The new domain name is passed both as the pattern and as the only
                        // selection.
                        this.RegisterMatchingDomains(domainName, domainSelections);
                    }
                }
            }
        }

        private void Owner_DomainCreated(object sender, string domainName)
        {
            this.OnDomainCreated(domainName);
        }

        private void RegisterMatchingDomains(string domain, IEnumerable<string> domainSelections)
        {
            if (!string.IsNullOrEmpty(domain))
            {
                // An invalid pattern is logged and nothing is registered.
                if (!IsValidPattern(domain))
                {
                    this.Log(LogLevel.DHTL_ERROR, $"Invalid domain regular expression: {domain}");
                    return;
                }
                domain = DataPointBase.MakePattern(domain);
                IEnumerable<string> matches = from x in domainSelections
                                              where Regex.IsMatch(x, domain)
                                              select x;
                foreach (string match in matches)
                {
                    // DomainPatterns keeps each matched domain once, so a domain matched by
                    // several patterns is initialised only the first time.
                    if (!this.DomainPatterns.Contains(match))
                    {
                        this.DomainPatterns.Add(match);
                        this.InitializeDomain(match);
                    }
                }
            }
        }

        private void RegisterMatchingDomains(string pointName)
        {
            DataPointBase.unqualifyName(pointName, out string domain);
            // Candidates are the names of all domains the owner lists for the wildcard.
            IEnumerable<string> domainNames = from x in this.Owner.GetDomains("*")
                                              select x.Name;
            this.RegisterMatchingDomains(domain, domainNames);
        }

        public DataPoint RegisterPoint(string pointName, bool create = true)
        {
            return this.RegisterPoint(pointName, create, false);
        }

        /// <summary>
        /// Pattern names are counted as patterns and return null. A repeated exact name raises its
        /// count unless onceOnly is set, and also returns null, so only a first registration
        /// returns the point.
        /// </summary>
        public DataPoint RegisterPoint(string pointName, bool create, bool onceOnly)
        {
            DataPoint point = null;
            if (DataPointBase.NameIsPattern(pointName))
            {
                this.RegisterPattern(pointName);
            }
            else
            {
                if (this.HasPoint(pointName))
                {
                    if (!onceOnly)
                    {
                        this.RegisteredPoints[pointName]++;
                    }
                }
                else
                {
                    if (this.IsEnabled)
                    {
                        // When enabled the owner registers the point; when disabled the point is
                        // only read.
                        point = this.Owner.RegisterPoint(pointName);
                    }
                    else
                    {
                        point = this.Owner.ReadPoints(new string[] { pointName }, true)[0];
                    }
                    if (point != null)
                    {
                        // The domain is initialised before the point is added. If InitializeDomain
                        // already added this point when it scanned the domain's children, its count
                        // is raised instead.
                        this.InitializeDomain(point.DomainName);
                        this.AddRegisteredPoint(pointName);
                    }
                }
            }
            return point;
        }

        public void RegisterPattern(string pointName)
        {
            if (!this.PointPatterns.ContainsKey(pointName))
            {
                this.PointPatterns[pointName] = 0;
            }
            // Post-increment compares the old count, so only the call that takes a pattern from 0
            // to 1 scans the domains; three calls leave the count at 3 and scan once.
            if (this.PointPatterns[pointName]++ == 0)
            {
                this.RegisterMatchingDomains(pointName);
            }
        }

        public IEnumerable<DataPoint> RegisterPoints(IEnumerable<string> pointNames)
        {
            return this.RegisterPoints(pointNames, false);
        }

        public IEnumerable<DataPoint> RegisterPoints(IEnumerable<string> pointNames, bool onceOnly)
        {
            // Only non-null results are collected, so repeated names and patterns add nothing to
            // the returned list.
            List<DataPoint> list = new List<DataPoint>();
            foreach (string str in pointNames)
            {
                DataPoint item = this.RegisterPoint(str, true, onceOnly);
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }

        public void RemovePointChangeHandler(string pointName, PointChangedHandler handler)
        {
            DataPoint point = this.Owner.ReadPoints(new string[] { pointName }, true)[0];
            this.RemovePointChangeHandler(point, handler);
        }

        public void RemovePointChangeHandler(DataPoint point, PointChangedHandler handler)
        {
            point.OnChanged -= new DataPointBase.OnChangeDelegate(handler.Invoke);
            if (this.PointChangeHandlers.TryGetValue(point.FullName, out System.Collections.Generic.List<PointChangedHandler> list))
            {
                list.Remove(handler);
            }
        }

        public static bool IsValidPattern(string pattern)
        {
            bool flag = false;
            try
            {
                // Any exception here, such as the ArgumentException Regex raises for bad syntax,
                // leaves the result false.
                Regex.IsMatch(string.Empty, pattern);
                flag = true;
            }
            catch
            {
            }
            return flag;
        }

        public void InitializeDomain(string domainName)
        {
            if (!this.InitializedDomains.Contains(domainName))
            {
                DomainRegister register = DomainRegister.ALL | DomainRegister.FUTURE | DomainRegister.QUALIFY | DomainRegister.ONCEONLY | DomainRegister.MODEL;
                // NOEVENT is added when the client asked not to receive initial events.
                if (!this.SendInitialEvents)
                {
                    register |= DomainRegister.NOEVENT;
                }
                this.Owner.RegisterDomain(domainName, register);
                DataPoint[] children = this.Owner.GetChildren(domainName, "*", true);
                // The domain is marked initialised only after its children load; on failure it is
                // logged and a later call tries again.
                if (children != null)
                {
                    this.InitializedDomains.Add(domainName);
                    // Children already counted are skipped so the scan does not raise their
                    // counts.
                    string[] pointNames = (from x in children
                                           where !this.HasPoint(x.FullName) && this.WantPoint(x.FullName)
                                           select x.FullName).ToArray<string>();
                    // Nulls from the owner are dropped before counting, so only points the owner
                    // returned are added.
                    DataPoint[] pointArray2 = this.IsEnabled ? this.Owner.RegisterPoints(pointNames) : this.Owner.ReadPoints(pointNames, true);
                    (from p in pointArray2
                     where p != null
                     select p).ToList<DataPoint>().ForEach(delegate (DataPoint x) {
                         this.AddRegisteredPoint(x.FullName);
                     });
                }
                else
                {
                    this.Log(LogLevel.DHTL_ERROR, $"Could not load points for domain: {domainName}");
                }
            }
        }

        public void UnregisterDomains()
        {
            foreach (string str in this.InitializedDomains)
            {
                // Nothing is sent to the owner while disabled, and InitializedDomains is left as
                // it is.
                if (this.IsEnabled)
                {
                    this.Owner.RegisterDomain(str, DomainRegister.UNREGISTER);
                }
            }
        }

        /// <summary>
        /// Decrements the count and returns true only when it reaches zero; a name registered twice
        /// needs two calls, the first leaving 1 and returning false.
        /// </summary>
        public bool UnregisterPoint(string pointName)
        {
            bool flag = false;
            if (this.HasPoint(pointName))
            {
                int num = this.RegisteredPoints[pointName] - 1;
                this.RegisteredPoints[pointName] = num;
                if (num == 0)
                {
                    DataPoint owner = null;
                    if (this.IsEnabled)
                    {
                        // The owner is told only while enabled; the point it returns is used to
                        // detach stored handlers.
                        owner = this.Owner.UnregisterPoint(pointName);
                    }
                    // The name leaves the count map even when disabled, but handlers are detached
                    // only when enabled and the owner returned a point.
                    this.RegisteredPoints.Remove(pointName);
                    flag = true;
                    if (this.IsEnabled && (owner != null))
                    {
                        if (this.PointChangeHandlers.TryGetValue(pointName, out System.Collections.Generic.List<PointChangedHandler> list))
                        {
                            // A copy is walked because each removal edits the stored list.
                            PointChangedHandler[] handlerArray = list.ToArray();
                            for (int i = 0; i < handlerArray.Length; i++)
                            {
                                this.RemovePointChangeHandler(owner, handlerArray[i]);
                            }
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Decrements the pattern count and drops the pattern at zero or below; domains already
        /// initialised for it stay registered.
        /// </summary>
        public void UnregisterPattern(string pointName)
        {
            if (this.PointPatterns.ContainsKey(pointName))
            {
                int num = this.PointPatterns[pointName] - 1;
                this.PointPatterns[pointName] = num;
                if (num <= 0)
                {
                    this.PointPatterns.Remove(pointName);
                }
            }
        }

        public IEnumerable<string> RegisteredPointNames
        {
            get
            {
                // Exposes the live key collection of the count map, not a copy.
                return this.RegisteredPoints.Keys;
            }
        }

        public bool IsEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Signature of the change callback that AddPointChangeHandler wraps for a point's
        /// OnChanged event.
        /// </summary>
        public delegate void PointChangedHandler(DataPointBase point, PointVQT previous, ChangeFlags flags);
    }
}
