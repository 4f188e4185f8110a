using Valrotia;
using Plugin_Notification.Functions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Plugin_Notification
{
    /// <summary>
    /// Notification thread.
    /// </summary>
    public class NotificationThread : ThreadClass
    {
        #region Public Events

        /// <summary>
        /// Occurs when a one second tick has been triggered.
        /// </summary>
        public event EventHandler OneSecondTick;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the list of current action bindings.
        /// </summary>
        /// <value>
        /// The list of action bindings.
        /// </value>
        public List<ActionBinding> LiveActionBindings { get; set; }

        /// <summary>
        /// Gets the point registrar.
        /// </summary>
        /// <value>
        /// The point registrar.
        /// </value>
        public PointRegistrar Registrar { get; private set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Gets or sets the current set of action bindings indexed by their IDs.
        /// This is a linear set of ActionBindings that is regularly updated when
        /// a regex action binding discovers a new point.  The list of live action bindings
        /// replicates the action bindings specified in the action definition but with
        /// fully evaulated pattern bindings.
        /// </summary>
        /// <value>
        /// The regex registered action bindings.
        /// </value>
        private Dictionary<Guid, ActionBinding> RegexActionBindings { get; set; }

        /// <summary>
        /// Gets the domains for which this thread has subscribed.
        /// </summary>
        /// <value>
        /// The domains registered.
        /// </value>
        private HashSet<string> DomainsRegistered { get; set; }

        /// <summary>
        /// Determines whether this thread's domains are registered.
        /// </summary>
        /// <value>
        ///   <c>true</c> if domains are registered; otherwise, <c>false</c>.
        /// </value>
        private bool DomainsAreRegistered { get; set; }

        /// <summary>
        /// Gets the definitions of the accumulators.
        /// </summary>
        /// <value>
        /// The accumulators.
        /// </value>
        public AccumulatorList<PointRange> Accumulators { get; private set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// The point cache for notification points.
        /// </summary>
        private ExplicitPointCache<NotificationPoint> MyPointCache;

        /// <summary>
        /// The one second tick timer.
        /// </summary>
        private Timer OneSecondTickTimer;

        /// <summary>
        /// The one second interlock.
        /// </summary>
        private int OneSecondTickInterlock = 0;

        /// <summary>
        /// A cache of sliding window accumulators by the bound point.
        /// </summary>
        private Dictionary<string, List<SlidingWindowAccumulator>> AccumulatorsByPoint = new Dictionary<string, List<SlidingWindowAccumulator>>();

        /// <summary>
        /// The script environment used during script processing.
        /// </summary>
        public ScriptEnvironment ScriptEnvironment;

        /// <summary>
        /// The dictionary of point action bindings by point name.
        /// </summary>
        private Dictionary<string, List<ActionBinding>> PointActionBindings;

        /// <summary>
        /// The notification configuration.
        /// </summary>
        public NotificationConfig Config;

        #endregion

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public override void Run()
        {
            base.Run();

            this.Initialize();

            // get the configuration from the argument in the constructor
            var config = (this.Argument as NotificationConfig);

            // create a point registrar
            this.Registrar = new PointRegistrar(this, "Notification");

            // initialize the type name and label
            this.SetTypeName("Notification");
            this.SetLabel("Notification");
            this.SetStatus("Running");

            // updates the configuration
            this.UpdateConfig(config);

            // initialize timer for 1-second intervals
            this.OneSecondTickTimer = new Timer(OnOneSecondTick, null, 1000, 1000);
        }

        /// <summary>
        /// Creates the thread's point cache, script engine and empty binding structures.
        /// </summary>
        protected void Initialize()
        {
            // initialize instance variables
            this.MyPointCache = new ExplicitPointCache<NotificationPoint>();
            this.DomainsRegistered = new HashSet<string>();
            this.Accumulators = new AccumulatorList<PointRange>();
            this.ScriptEnvironment = new ScriptEnvironment(this);
            this.ScriptEnvironment.InitializeEngine();

            // create empty structures
            this.LiveActionBindings = new List<ActionBinding>();
            this.RegexActionBindings = new Dictionary<Guid, ActionBinding>();
            this.PointActionBindings = new Dictionary<string, List<ActionBinding>>();
            this.Config = new NotificationConfig();
        }

        /// <summary>
        /// Called when the one second timer has ticked.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnOneSecondTick(object state)
        {
            // This is a non-blocking guard. If the previous tick's handlers are still running,
            // this tick is dropped rather than queued, so OneSecondTick never overlaps itself. The
            // flag is cleared only by the worker's finally block.
            if (Interlocked.Exchange(ref OneSecondTickInterlock, 1) != 0)
                return;

            // Handlers run on the thread's own context, not on the timer pool thread, so they see
            // the same state as point-change processing.
            RunInThread(() =>
            {
                OneSecondTickWorker();
            });
        }

        /// <summary>
        /// A processing function that runs in thread context 
        /// </summary>
        private void OneSecondTickWorker()
        {
            try
            {
                OneSecondTick?.Invoke(this, null);
            }
            finally
            {
                // The flag is released in finally so that a throwing handler cannot leave the tick
                // permanently disabled.
                Interlocked.Exchange(ref OneSecondTickInterlock, 0);
            }
        }

        /// <summary>
        /// Locate a data point only if it has already been discovered.
        /// </summary>
        /// <param name="name">The name of the point to discover.</param>
        /// <returns></returns>
        public override DataPoint LookupExistingPoint(string name)
        {
            return MyPointCache.Lookup(name);
        }

        /// <summary>
        /// Locates a point by name from the datahub.
        /// </summary>
        /// <param name="name">The fully qualified name of the point.</param>
        /// <returns>
        /// The DataPoint, or null if the point's domain is invalid.
        /// </returns>
        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return MyPointCache.LookupOrCreate(name, referencePoints);
        }

        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="level">The level.</param>
        /// <param name="format">The format.</param>
        /// <param name="args">The arguments.</param>
        public void Log(LogLevel level, string format, params string[] args)
        {
            string rev_fmt = $"[Notification] {format}";

            if (args.Length > 0)
                rev_fmt = string.Format(rev_fmt, args);

            DataHubLog(LogFacility.Plugin, level, rev_fmt);
        }

        /// <summary>
        /// Updates the configuration.
        /// </summary>
        /// <param name="newConfig">The new configuration.</param>
        public void UpdateConfig(NotificationConfig newConfig)
        {
            // if the new configuration is same as current, return
            if (this.Config.Equals(newConfig))
            {
                // An unchanged config returns early, so bindings, registrations and the
                // description are left untouched.
                return;
            }

            // find the action definitions that are not used anymore so we can detach from their bindings
            var intersection = Config.ActionDefinitions.Intersect(newConfig.ActionDefinitions, new ActionDefinitionComparer()).ToList();
            // Intersect keeps only definitions that compare equal in both configs. Any edited
            // definition therefore shows up as removed from the old config and added from the new
            // one, and its bindings are rebuilt from scratch.
            var removedActionDefinitions = Config.ActionDefinitions.Except(intersection).ToList();
            var newActionDefinitions = newConfig.ActionDefinitions.Except(intersection).ToList();

            // find the live action bindings whose action definition is modified
            var deadBindings = new List<ActionBinding>();
            // Bindings are matched by definition equality against the old definition. A binding of
            // an edited definition is treated as dead even though its replacement is attached
            // below.
            foreach (var actionDefinition in removedActionDefinitions)
                deadBindings.AddRange(LiveActionBindings.Where(x => x.ActionDefinition.Equals(actionDefinition)));

            foreach (var actionBinding in deadBindings)
            {
                // Outputs written by a dead binding are marked Substituted before its
                // registrations are removed. Downstream readers then see that the value is no
                // longer maintained.
                this.SetPointQualities(from ab in LiveActionBindings
                                       where ab.Id == actionBinding.Id
                                       select ab,
                                        PointQuality.Substituted);
            }

            // unregister the patterns triggering on removed action bindings
            DetachRegisteredPatterns(removedActionDefinitions);

            // unregister the triggering points on removed action bindings
            DetachRegisteredPoints(deadBindings);

            // remove the live action bindings
            foreach (var ab in deadBindings)
                LiveActionBindings.Remove(ab);

            // finally copy the new configuration contents
            this.Config.CopyFrom(newConfig);

            // make calls to retrieve notifier configurations
            foreach (var n in this.Config.Notifiers)
                n.Initialize(this);

            // need to attach the modified lists
            AttachAllExpressions(newActionDefinitions);

            // The counts come from newConfig and include only enabled templates and notifiers.
            this.SetDescription(string.Format("Notification: {0} templates, {1} notifiers",
                    newConfig.ActionDefinitions.Where(x => x.IsEnabled).Count(),
                    newConfig.Notifiers.Where(x => x.IsEnabled).Count()));
        }

        /// <summary>
        /// Returns the boolean value of result, defaultValue, and negartion for use in isEnabled conditions.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="negated">if set to <c>true</c> [negated].</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <returns></returns>
        private bool AsBool(object result, bool negated, bool defaultValue)
        {
            // A result that is not a bool yields defaultValue unchanged. Negation applies only to
            // a real bool, so a null or non-bool result is never inverted.
            bool rval = defaultValue;
            if (result is bool)
            {
                rval = (bool)result;
                if (negated)
                    rval = !rval;
            }

            return rval;
        }

        /// <summary>
        /// Called when a point is changed.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="previous">The previous value.</param>
        /// <param name="actionBinding">The action binding.</param>
        private void ProcessPointChange(DataPoint point, PointVQT previous, ActionBinding actionBinding)
        {
            // Bad-quality changes never reach the processor. A processor may be null, in which
            // case the change is ignored.
            if (point.Quality.IsGood())
            {
                var processor = actionBinding.GetProcessor(this);

                NotificationPoint notificationPoint = point as NotificationPoint;
                processor?.ProcessEvent(this, notificationPoint, actionBinding);
            }
        }

        /// <summary>
        /// This thread is subscribed to nearly all of the points that valrotia publishes
        /// in the data hub.  Because of this, propagation of the point from the service
        /// to this thread is pushed as opposed to pulled.  These commands serve to respond to
        /// point changes.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="flags">The flags.</param>
        /// <returns></returns>
        public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {

            // This handles a point that matches a registered pattern but arrived before discovery
            // attached it. Running it first lets the same change be processed by the new binding
            // below.
            if (!Registrar.HasPoint(point.FullName) && Registrar.HasRegexMatch(point.FullName))
            {
                // we know that the point is covered by our registration patterns, but perhaps not yet discovered through the talmenix
                // this should be a rare occurence, but otherwise "AttachNewPoint" performs a no-op
                AttachNewPoint(point as NotificationPoint);
            }

            if (point.IsValid && point.Quality.IsGood())
            {
                var np = point as NotificationPoint;

                // go through each action binding that is bound to this point change
                if (PointActionBindings.ContainsKey(point.FullName))
                    foreach (var actionBinding in PointActionBindings[point.FullName])
                        ProcessPointChange(point, previous, actionBinding);

                // np is assumed non-null here. Every point passing through this thread is expected
                // to be a NotificationPoint.
                var regexBindings = np.RegisteredActions;
                foreach (var rb in regexBindings)
                    rb.Processor.OnPointChange(rb, np);

                // Accumulators, like trigger bindings above, are keyed by full name. The key added
                // by AddAccumulator must therefore be a full name for values to arrive.
                var bindingKey = point.FullName;
                if (AccumulatorsByPoint.ContainsKey(bindingKey))
                {
                    // A single snapshot of value, quality and time is shared by every accumulator
                    // on this point.
                    var val = new PointVQT(point);
                    foreach (var accumulator in AccumulatorsByPoint[bindingKey])
                    {
                        accumulator.AddValue(val);
                    }
                }
            }

            return PointChangeStatus.OK;

        }

        /// <summary>
        /// Adds an accumulator by indexing it onto the point names on which it depends.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="accumulator">The accumulator.</param>
        public void AddAccumulator(PointRange key, SlidingWindowAccumulator accumulator)
        {
            // The accumulator is indexed twice: once in Accumulators by range, and once by point
            // name so that OnPointChange can feed it. Both entries must be kept in step.
            Accumulators.Add(key, accumulator);

            if (!AccumulatorsByPoint.ContainsKey(key.PointName))
                AccumulatorsByPoint[key.PointName] = new List<SlidingWindowAccumulator>();

            AccumulatorsByPoint[key.PointName].Add(accumulator);
        }

        /// <summary>
        /// Utility function for writing invalid points to points that no longer exist.
        /// </summary>
        /// <param name="pointName">Name of the point.</param>
        public void SetPointQualities(IEnumerable<string> pointNames, PointQuality quality)
        {
            // The value written is a fixed placeholder. Only the quality is meant to carry
            // information. An empty name list results in WritePoints with an empty array.
            var pointCopies = from x in pointNames
                              select new PointVQT(x, "xyzzy", quality);

            WritePoints(pointCopies.ToArray());
        }

        /// <summary>
        /// Sets the written point qualities for a given set of action bindings.
        /// </summary>
        /// <param name="actionBindings">The action bindings.</param>
        public void SetPointQualities(IEnumerable<ActionBinding> actionBindings, PointQuality quality)
        {
            // Duplicate names are not removed, so a point shared by two bindings is written twice.
            var writtenPoints = new List<string>();
            foreach (var actionBinding in actionBindings)
                writtenPoints.AddRange(actionBinding.WrittenPoints);

            SetPointQualities(writtenPoints, quality);
        }

        /// <summary>
        /// Called when a new domain is registered with the service.
        /// </summary>
        /// <param name="domainName">Name of the domain.</param>
        /// <returns></returns>
        public override void OnDomainCreated(string domainName)
        {
            // Domains are tracked only while regex bindings exist, because only patterns need to
            // see points in domains created later.
            if (RegexActionBindings.Count > 0 && !DomainsRegistered.Contains(domainName))
            {
                DomainsRegistered.Add(domainName);
                RegisterDomain(domainName, DomainRegister.Change | DomainRegister.Create | DomainRegister.Exception | DomainRegister.Metadata);
            }
        }

        /// <summary>
        /// Attaches each binding in an action definition.
        /// </summary>
        /// <param name="actionDefinition">The action definition.</param>
        private void AttachAllExpressions(IEnumerable<ActionDefinition> actionDefinitions)
        {
            // expand the list of action definition that are enabled and registers the points that are regex-enabled
            var normalActionBindings = ExpandAllActionBindings(actionDefinitions);

            // stimulate the registration of points in the definitions
            AttachAllpoints(normalActionBindings);
        }

        /// <summary>
        /// Expands any action bindings that are regex bindings and registers the
        /// regex patterns with the registrar.
        /// </summary>
        /// <param name="actionDefinitions">The action definitions.</param>
        /// <returns></returns>
        private IEnumerable<ActionBinding> ExpandAllActionBindings(IEnumerable<ActionDefinition> actionDefinitions)
        {
            List<ActionBinding> normalActionBindings = new List<ActionBinding>();
            Dictionary<Guid, ActionBinding> regexActionBindings = new Dictionary<Guid, ActionBinding>();
            foreach (var actionDefinition in actionDefinitions.Where(x => x.IsEnabled))
            {
                foreach (var actionBinding in actionDefinition.ActionBindings.Where(x => x.IsEnabled))
                {
                    if (actionBinding.IsRegex)
                    {
                        // register pattern
                        if (!RegexActionBindings.ContainsKey(actionBinding.Id))
                        {
                            regexActionBindings.Add(actionBinding.Id, actionBinding);
                            // For a regex binding, the first point binding holds the pattern
                            // rather than a point name.
                            var pattern = actionBinding.PointBindings[0].StringValue;
                            Registrar.RegisterPattern(pattern);
                        }
                    }
                    else
                    {
                        // Live bindings are copies, so per-binding state such as WrittenPoints
                        // never touches the configured template.
                        var newBinding = actionBinding.Copy();
                        newBinding.IsLive = true;
                        newBinding.ActionDefinition = actionDefinition;
                        normalActionBindings.Add(newBinding);
                    }
                }
            }

            // stimulate the discovery/registration of "new" points for the regex action bindings
            var domains = GetDomains("*");
            // Only new regex bindings are matched against existing points. Passing them explicitly
            // keeps already attached bindings from producing duplicate live copies.
            if (regexActionBindings.Count > 0)
            {
                foreach (var domain in domains)
                {
                    foreach (var point in GetChildren(domain.Name, "*", true))
                    {
                        AttachNewPoint(point, regexActionBindings);
                    }
                }
            }

            // add the remainder of the regex action bindings to the main lookup
            foreach (var key in regexActionBindings.Keys)
                RegexActionBindings.Add(key, regexActionBindings[key]);

            // if we haven't already registered for the domains, do so
            if (!DomainsAreRegistered && RegexActionBindings.Count > 0)
            {
                foreach (var domain in domains)
                {
                    DomainsRegistered.Add(domain.Name);
                    RegisterDomain(domain.Name, DomainRegister.Change | DomainRegister.Create | DomainRegister.Exception | DomainRegister.Metadata);
                }

                // only register for domains once
                DomainsAreRegistered = true;
            }

            // merge the live action bindings
            LiveActionBindings.AddRange(normalActionBindings);

            return normalActionBindings;
        }

        /// <summary>
        /// Attaches a new point that, possibly, matches one of our regex bindings.  If it does,
        /// a new action binding is created and added to the live action bindings
        /// </summary>
        /// <param name="point">The point.</param>
        private void AttachNewPoint(DataPoint point, Dictionary<Guid, ActionBinding> regexBindings = null)
        {
            // With no argument, a point is checked against every known regex binding. This is used
            // for points seen in OnPointChange.
            if (regexBindings == null)
                regexBindings = RegexActionBindings;

            foreach (var rb in regexBindings.Values)
            {
                var pattern = rb.PointBindings[0].StringValue;
                // Regex.Match is unanchored, so the pattern hits anywhere in Name unless it
                // carries its own anchors. The match runs on Name, but the binding stores
                // FullName.
                var match = Regex.Match(point.Name, pattern);
                if (match.Success)
                {
                    point = LookupOrCreatePoint(point.FullName);

                    var nab = rb.Copy();
                    nab.IsLive = true;
                    nab.ActionDefinition = rb.ActionDefinition;

                    // Every capture of every group is flattened in order. Group 0, the whole
                    // match, is skipped. For example, pattern "(\w+)_(\d+)" on "Tank_3" gives
                    // {0}="Tank" and {1}="3".
                    var captureList = new List<string>();
                    // go through capture groups (ignoring the first group)
                    for (int i = 1; i < match.Groups.Count; i++)
                        captureList.AddRange(from x in match.Groups[i].Captures.Cast<Capture>()
                                             select x.Value);

                    object[] captureArray = captureList.Cast<object>().ToArray();

                    // The pattern slot is replaced with the matched point's full name, so this
                    // copy now behaves like a normal binding.
                    nab.PointBindings[0].StringValue = point.FullName;
                    for (int i = 1; i < nab.PointBindings.Count; i++)
                    {
                        var pb = nab.PointBindings[i];
                        // Each remaining binding is a format string filled from the captures. A
                        // placeholder beyond the capture count throws FormatException.
                        pb.StringValue = string.Format(pb.StringValue, captureArray);
                    }

                    this.LiveActionBindings.Add(nab);
                    AttachActionBinding(nab);
                }
            }
        }

        /// <summary>
        /// Attaches the action binding.
        /// </summary>
        /// <param name="actionBinding">The action binding.</param>
        private void AttachActionBinding(ActionBinding actionBinding)
        {
            // update the point caches of points I care about
            var actionDefinition = actionBinding.ActionDefinition;
            var attachedPoints = new Dictionary<PointDefinition, DataPoint>();

            // go through each point trigger binding.  these are the points that
            // will cause the action binding to have calculations.
            foreach (var pointBinding in actionBinding.PointBindings)
            {
                PointDefinition pd = actionDefinition.PointDefinitions.FirstOrDefault(x => x.VariableName == pointBinding.VariableName);
                // Only variables of type 0 are treated as points. Other kinds are skipped. pd is
                // assumed to exist for every binding variable.
                if (pd.VariableType == 0)
                {
                    DataPoint point = null;
                    if (!string.IsNullOrEmpty(pointBinding.StringValue))
                    {
                        if (pd.IsTrigger)
                        {
                            // Trigger points map to every binding they fire, so one point change
                            // can drive several bindings.
                            if (!PointActionBindings.ContainsKey(pointBinding.StringValue))
                                PointActionBindings[pointBinding.StringValue] = new List<ActionBinding>();

                            PointActionBindings[pointBinding.StringValue].Add(actionBinding);
                        }

                        point = RegisterPoint(pointBinding.StringValue);
                        attachedPoints[pd] = point;
                    }
                }
            }

            // from the attached points, trigger the processing of a change
            attachedPoints.Where(x => x.Value != null).ToList().ForEach(x =>
            {
                MyPointCache.Add(x.Value as NotificationPoint);
                if (x.Key.IsTrigger)
                    ProcessPointChange(x.Value, null, actionBinding);
            });
        }

        /// <summary>
        /// Attaches each point binding in a set of action bindings..
        /// </summary>
        /// <param name="actionBindings">The action bindings.</param>
        private void AttachAllpoints(IEnumerable<ActionBinding> actionBindings)
        {
            foreach (var actionBinding in actionBindings)
            {
                // WrittenPoints is rebuilt from scratch when a binding is attached.
                actionBinding.WrittenPoints.Clear();
                AttachActionBinding(actionBinding);
            }
        }

        /// <summary>
        /// Gets the registered points from the action bindings.
        /// </summary>
        /// <param name="fromBindings">From bindings.</param>
        /// <returns></returns>
        private HashSet<string> GetRegisteredPoints(IEnumerable<ActionBinding> fromBindings)
        {
            HashSet<string> pointNames = new HashSet<string>();
            foreach (var actionBinding in fromBindings)
            {
                // Only trigger bindings with a non-empty name are collected. Non-trigger inputs
                // are left out.
                foreach (var pointBinding in actionBinding.PointBindings.Where(x => x.Definition.IsTrigger))
                {
                    if (!string.IsNullOrEmpty(pointBinding.StringValue) && !pointNames.Contains(pointBinding.StringValue))
                        pointNames.Add(pointBinding.StringValue);
                }
            }
            return pointNames;
        }

        /// <summary>
        /// Gets the written points.
        /// </summary>
        /// <param name="fromBindings">From bindings.</param>
        /// <returns></returns>
        private HashSet<string> GetWrittenPoints(IEnumerable<ActionBinding> fromBindings)
        {
            HashSet<string> pointNames = new HashSet<string>();
            foreach (var actionBinding in fromBindings)
            {
                foreach (var writtenPoint in actionBinding.WrittenPoints)
                {
                    if (!pointNames.Contains(writtenPoint))
                        pointNames.Add(writtenPoint);
                }
            }
            return pointNames;
        }

        /// <summary>
        /// Unregisters a regex action definition
        /// </summary>
        /// <param name="actionBinding">The action binding.</param>
        private void UnregisterRegex(ActionBinding actionBinding)
        {
            if (actionBinding.IsRegex)
            {
                RegexActionBindings.Remove(actionBinding.Id);

                // get the corresponding pattern and unregister it
                var ab = actionBinding.ActionDefinition.ActionBindings.FirstOrDefault(x => x.Id == actionBinding.Id);
                if (ab != null)
                    Registrar.UnregisterPattern(ab.PointBindings[0].StringValue);
            }
        }

        /// <summary>
        /// Detaches the patterns of a given set of action definitions.
        /// </summary>
        /// <param name="fromBindings">From bindings.</param>
        private void DetachRegisteredPatterns(IEnumerable<ActionDefinition> fromBindings)
        {
            // Only enabled definitions are scanned. Patterns of a disabled definition were never
            // registered, since expansion skips them.
            foreach (var actionDefinition in fromBindings.Where(x => x.IsEnabled))
                foreach (var actionBinding in actionDefinition.ActionBindings)
                    UnregisterRegex(actionBinding);
        }

        /// <summary>
        /// Detaches the registered points of the given set of action bindings.
        /// </summary>
        /// <param name="fromBindings">From bindings.</param>
        private void DetachRegisteredPoints(IEnumerable<ActionBinding> fromBindings)
        {
            // This is evaluated lazily. It reads LiveActionBindings when GetWrittenPoints runs,
            // after the loops below.
            var bindingsToStayAlive = LiveActionBindings.Except(fromBindings, new ActionBindingComparer());

            // unregister all points that this thread was subscribed to
            foreach (var actionBinding in fromBindings)
            {
                // unregister all regular registered points
                foreach (var pointName in actionBinding.RegisteredPoints)
                    (LocalUnregisterPoint(pointName) as NotificationPoint).RemoveRegisteredAction(actionBinding);

                // unregister all triggering points
                foreach (var pointBinding in actionBinding.PointBindings)
                {
                    var pointDefinition = actionBinding.ActionDefinition.PointDefinitions.FirstOrDefault(x => x.VariableName == pointBinding.VariableName);
                    if (pointDefinition.IsTrigger && pointDefinition.VariableType == 0)
                        LocalUnregisterPoint(pointBinding.StringValue);
                }
            }

            // collect all points that were triggered by the given action bindings
            // and remove these bindings.  if they are no longer triggered by anything, then 
            // remove the point from accept previous callback triggers.  the following code essentially
            // says "PointActionBindings = PointActionBindings.Except(fromBindings)"
            foreach (var key in PointActionBindings.Keys.ToList())
            {
                var list = PointActionBindings[key];
                // Empty lists stay in the dictionary as keys with no bindings.
                PointActionBindings[key] = list.Except(fromBindings).ToList();
            }

            // a point might be registered by more than point of binding
            // this code tries to find each point that was being used by the current set
            // of live bindings but not the new set
            var allActionBindings = GetWrittenPoints(bindingsToStayAlive);
            // Outputs still written by a surviving binding keep their quality. Only outputs used
            // solely by the dead bindings are marked Substituted.
            var deadActionBindings = GetWrittenPoints(fromBindings).Except(allActionBindings);
            SetPointQualities(deadActionBindings, PointQuality.Substituted);

            // iterate through all the new bindings and stimulate a memory cleanup
            foreach (var actionBinding in fromBindings)
                actionBinding.ClearCachedInformation();
        }

        /// <summary>
        /// Detaches all points.
        /// </summary>
        private void DetachAllPoints()
        {
            // RegexActionBindings is null only if Run never happened. In that case there is
            // nothing to detach.
            if (RegexActionBindings != null)
            {
                SetPointQualities(LiveActionBindings, PointQuality.Substituted);
                var points = MyPointCache.ToList();
                foreach (var np in points)
                {
                    np.RegisteredActions.Clear();
                    MyPointCache.Remove(np);
                }
                Registrar.Clear();
            }
        }

        /// <summary>
        /// Fully unregister a point from our point cache, if we can, and with the talmenix.
        /// </summary>
        /// <param name="pointName">Name of the point.</param>
        private void FullyUnregisterPoint(string pointName)
        {
            DataPoint point = LookupExistingPoint(pointName);

            // The registrar counts registrations, so this loop unregisters repeatedly until the
            // point is fully released.
            while (this.Registrar.HasPoint(pointName))
                this.Registrar.UnregisterPoint(pointName);
        }

        /// <summary>
        /// Subscribes to updates for the specified domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <returns></returns>
        public override bool RegisterDomain(string domain, DomainRegister flags)
        {
            return base.RegisterDomain(domain, flags);
        }

        /// <summary>
        /// Subscribes to updates for the specified domain, fully resolved to maintain context.  Due to the limitations
        /// of NotificationPoint structure everything must be fully resolved at this time.
        /// </summary>
        /// <param name="pointName">Fully qualified name of the point.</param>
        /// <returns></returns>
        public override DataPoint RegisterPoint(string name)
        {
            DataPoint notificationPoint = LookupOrCreatePoint(name);

            // The point is cached locally before it is subscribed, so a change arriving during
            // subscription can be resolved by LookupExistingPoint.
            MyPointCache.Add(notificationPoint as NotificationPoint);

            return base.RegisterPoint(name);
        }

        /// <summary>
        /// Subscribes to updates for the specified domain and point name
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="pointName">Name of the point.</param>
        /// <returns></returns>
        public DataPoint LocalRegisterPoint(string name)
        {
            return this.Registrar.RegisterPoint(name, true);
        }

        /// <summary>
        /// Unsubscribes to updates for the specified domain and point name.
        /// </summary>
        /// <param name="pointName">Name of the point.</param>
        private DataPoint LocalUnregisterPoint(string name)
        {
            var point = LookupExistingPoint(name);
            // Actions are cleared only when the registrar reports that this was the last release.
            if (this.Registrar.UnregisterPoint(name))
                (point as NotificationPoint).RegisteredActions.Clear();

            return point;
        }

        /// <summary>
        /// Registers a point to an action binding through the local point registrar.
        /// </summary>
        /// <param name="pointName">Name of the point.</param>
        /// <param name="actionBinding">The action binding.</param>
        /// <returns></returns>
        public NotificationPoint RegisterPoint(string pointName, ActionBinding actionBinding)
        {
            var point = LookupOrCreatePoint(pointName) as NotificationPoint;
            // Subscription happens only when the action is newly added, so repeated registration
            // by the same binding does not increase the registrar count.
            if (point.AddRegisteredAction(actionBinding))
            {
                MyPointCache.Add(point);
                LocalRegisterPoint(pointName);
            }

            return point as NotificationPoint;
        }

        /// <summary>
        /// Called when the thread is being terminated.
        /// </summary>
        public override void OnTerminate()
        {
            // The timer is stopped before detaching, so no tick runs against cleared state. A tick
            // already running may still finish.
            if (this.OneSecondTickTimer != null)
                this.OneSecondTickTimer.Dispose();
            this.OneSecondTickTimer = null;
            this.DetachAllPoints();
            base.OnTerminate();
        }
    }

    /// <summary>
    /// Class that defines the equals operator for an action definition.
    /// </summary>
    /// <seealso cref="System.Collections.Generic.IEqualityComparer{ActionDefinition}" />
    internal class ActionDefinitionComparer : IEqualityComparer<ActionDefinition>
    {
        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="x">The <see cref="object" /> to compare with this instance.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ActionDefinition x, ActionDefinition y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public int GetHashCode(ActionDefinition obj)
        {
            // Every definition hashes to the same bucket, so Intersect and Except fall back to
            // calling Equals on each pair. Set operations on definitions therefore cost quadratic
            // time, but they still give correct results when ActionDefinition.Equals compares
            // contents.
            return 0;
        }
    }

    /// <summary>
    /// Equality comparer for action bindings.
    /// </summary>
    internal class ActionBindingComparer : IEqualityComparer<ActionBinding>
    {
        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="x">The <see cref="object" /> to compare with this instance.</param>
        /// <param name="y">The y.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(ActionBinding x, ActionBinding y)
        {
            return x.Equals(y);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public int GetHashCode(ActionBinding obj)
        {
            // Every binding hashes to the same bucket, so Except in DetachRegisteredPoints
            // compares each pair with ActionBinding.Equals. Correctness then rests on Equals
            // alone.
            return 0;
        }
    }
}
