/*
 * Keeps one DataHubModel per domain name, created on first use and also added to BindableDomains,
 * and raises events when domains, the tree or point values change. ProcessCommand takes command
 * arrays and passes model commands on to the domain's model. UpdatePointValue finds a point's
 * domain, updates the point, then reports it. GetAlarmModel sets up a domain's alarm model once
 * and forwards its acknowledgement requests to DataHubAPI.setPoint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
namespace Valrotia.DHSilverlightAPI
{
    public partial class DataHubDataSet : DependencyObject
    {
	#region Declarations
		/// <summary>
		/// Raised with ADD when AddDomain creates a domain; DefaultAlarmDomainChanged reuses these
		/// args with CHANGE.
		/// </summary>
		public delegate void DomainsChangedEventHandler(object sender, DomainsChangedEventArgs e);
        public partial class DomainsChangedEventArgs : EventArgs
		{
            public string Domain { get; private set; }
            public DomainChangeAction Action { get; private set; }

            public DomainsChangedEventArgs(string domain, DomainChangeAction action)
            {
                Domain = domain;
                Action = action;
            }
		}

		/// <summary>
		/// Raised only for the "instance" command; ChildName is args[2] of that command.
		/// </summary>
		public delegate void TreeChangedEventHandler(object sender, TreeChangedEventArgs e);
        public partial class TreeChangedEventArgs : EventArgs
        {
            public string Domain { get; private set; }
            public string ChildName { get; private set; }

            public TreeChangedEventArgs(string domain, string childName)
            {
                Domain = domain;
                ChildName = childName;
            }
        }
		public delegate void PointChangedEventHandler(object sender, PointChangedEventArgs e);
        public partial class PointChangedEventArgs : EventArgs
        {
            public DataHubModelPoint Point { get; private set; }
            public DataHubModel Model { get; private set; }

            public PointChangedEventArgs(DataHubModel model, DataHubModelPoint point)
            {
                Model = model;
                Point = point;
            }
        }

		public delegate void DefaultAlarmDomainChangedHandler(object sender, DomainsChangedEventArgs e);

		public delegate void PointWriteEventHandler(object sender, PointWriteEventArgs e);
        /// <summary>
        /// Public fields with no constructor, so callers set PointName and PointValue themselves.
        /// </summary>
        public class PointWriteEventArgs : EventArgs
        {
			public string PointName;
            public object PointValue;
        }


        public enum DomainChangeAction
        {
            ADD,
            REMOVE,
            CHANGE
        }
#endregion

        /// <summary>
        /// Keys use the default case-sensitive comparer, so "Plant" and "plant" are separate
        /// domains even though command names ignore case.
        /// </summary>
        Dictionary<string, DataHubModel> DomainModels;
        Dictionary<string, string> ModelCommands;

        string DefaultAlarmDomainName;
        /// <summary>
        /// Registered under the same name as the CLR property below, with no metadata, so there is
        /// no default value and no change callback.
        /// </summary>
        public static readonly DependencyProperty AlarmModelProperty = DependencyProperty.Register("MyAlarmViewModel", typeof(AlarmViewModel), typeof(DataHubDataSet), null);

        public AlarmViewModel MyAlarmViewModel
        {
            get { return (AlarmViewModel)GetValue(AlarmModelProperty); }
            set { SetValue(AlarmModelProperty, value); }
        }

        /// <summary>
        /// Starts with no domains; the model commands it passes on are those DataHubModel
        /// handles, and "domain", which only makes the domain.
        /// </summary>
        public DataHubDataSet()
        {
            DomainModels = new Dictionary<string, DataHubModel>();
            ModelCommands = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string command in new[] { "domain", "assembly", "subassembly", "private_attribute", "property", "instance" })
                ModelCommands.Add(command, command);
            BindableDomains = new System.Collections.ObjectModel.ObservableCollection<DataHubModel>();
        }

        public event DomainsChangedEventHandler DomainsChangedEvent;
        public event TreeChangedEventHandler TreeChangedEvent;
        public event PointChangedEventHandler PointChangedEvent;
        public event DefaultAlarmDomainChangedHandler DefaultAlarmDomainChanged;

        public IEnumerable<string> Domains {
            get {
                return DomainModels.Keys;
            }
        }
        public DataHubModel this[string s] {
            get {
                // Gives null for unknown domains, and for no domain, instead of throwing.
                if (s != null && DomainModels.ContainsKey(s)) return DomainModels[s];
                else return null;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<DataHubModel> BindableDomains { get; set; }

        /// <summary>
        /// Adding a name that already exists returns the existing model and raises no event, so
        /// callers can use this as a get-or-create.
        /// </summary>
        public DataHubModel AddDomain(string domainName)
        {
			DataHubModel m;

            if (DomainModels.ContainsKey(domainName)) m = DomainModels[domainName];
            else {
                m = new DataHubModel();
                m.DomainName = domainName;
                DomainModels.Add(domainName, m);
                // Keeps the bindable collection in step with the dictionary; the two are only ever
                // added to together here.
                BindableDomains.Add(m);
                if (DomainsChangedEvent != null) DomainsChangedEvent(this, new DomainsChangedEventArgs(domainName, DomainChangeAction.ADD));
            }
            return m;
        }

        public DataHubAlarmModel GetAlarmModel(string domainName)
        {
            // A null or empty name gives null and creates no domain.
            if (!string.IsNullOrEmpty(domainName)) {
                if (!DomainModels.ContainsKey(domainName)) AddDomain(domainName);
                DataHubModel m = DomainModels[domainName];
                // A model that already has an alarm model is returned as is, so SetAlarmDomain
                // runs at most once per domain through this method.
                if (m.AlarmModel != null) return m.AlarmModel;
                m.SetAlarmDomain(domainName);
                // Removing before adding keeps at most one subscription of this handler on the
                // alarm model.
                m.AlarmModel.AckRequested -= new DataHubAlarmModel.AckRequestEventHandler(model_AckRequested);
                m.AlarmModel.AckRequested += new DataHubAlarmModel.AckRequestEventHandler(model_AckRequested);
                return m.AlarmModel;
            }
            return null;
        }

        public AlarmViewModel GetAlarmViewModel(string domainName)
        {
            var m = GetAlarmModel(domainName);
            if (m != null) return m.ViewModel;
            return null;
        }
        public void SetDefaultAlarmDomain(string domainName)
        {
            DefaultAlarmDomainName = domainName;
            // Raised on every call, even when the name is unchanged.
            if (DefaultAlarmDomainChanged != null) DefaultAlarmDomainChanged(this, new DomainsChangedEventArgs(domainName, DomainChangeAction.CHANGE));
		}
		
        void model_AckRequested(object sender, AckRequestEventArgs e)
        {
            // Writes the acknowledgement's point name and value back through DataHubAPI.
            DataHubAPI.setPoint(e.PointName, e.PointValue, 192, 0, false);
        }
		
        /// <summary>
        /// args[0] must be a known command and args[1] the domain; "instance" also needs args[2],
        /// or indexing throws. Returns true only when the domain's model reports that it handled
        /// the command.
        /// </summary>
        public bool ProcessCommand(params string[] args)
        {
            bool retVal = false;
            if (ModelCommands.ContainsKey(args[0])) {
                //assume that the command is to create a new domain.
                var m = AddDomain(args[1]);
                // "domain" only makes sure the domain exists; any other command goes to the model
                // with the whole argument array.
                if (!args[0].Equals("domain", StringComparison.OrdinalIgnoreCase) && m.ProcessCommand(args)) retVal = true;
                if (args[0].Equals("instance", StringComparison.OrdinalIgnoreCase)) {
                    // Raised whether or not the model handled the command.
                    if (TreeChangedEvent != null) TreeChangedEvent(this, new TreeChangedEventArgs(args[1], args[2]));
                }
            }

            return retVal;
        }

        string GetPointDomain(String pointname)
        {
            // For example, "plant:tank1" gives "plant".
            var n = pointname.IndexOf(':');
            if (n != -1) return pointname.Substring(0, n);
            else return null;
        }

        public void UpdatePointValue(string domain, string qualifiedpointname, DateTime timestamp, string quality, string type, object value)
        {
            value.ToString();
            timestamp.ToString("MMM dd HH:mm:ss.fff");

            // With no domain given, the domain is the text before the first ':' of the point name.
            // A name without ':' gives null, which names no domain, so nothing is updated.
            if (domain == null) domain = GetPointDomain(qualifiedpointname);

            var m = this[domain];
            if (m != null) {
                DataHubModelPoint p;
                // A missing point is created under its name after the first ':'; for example,
                // "plant:tank1.level" gives "tank1.level". A name without ':' gives IndexOf -1, so
                // adding 1 keeps the whole name.
                if (!m.AllPoints.ContainsKey(qualifiedpointname)) p = m.LookupOrCreatePoint(null, m.DomainName, qualifiedpointname.Substring(qualifiedpointname.IndexOf(':')+1));
                // The point is then read by its full qualified name.
                p = m.AllPoints[qualifiedpointname];
                if (p != null) {
                    p.UpdateValue(timestamp, type, quality, value);
                    // Raised only after UpdateValue has run on a point that was found.
                    if (PointChangedEvent != null) PointChangedEvent(this, new PointChangedEventArgs(m, p));
                }
            }
        }
    }

    /// <summary>
    /// Both flags are false here, and subclasses can override them.
    /// </summary>
    public class DataHubModelInstance
	{
        public virtual bool IsDomainModel { get { return false; } }
        public virtual bool IsPoint { get { return false; } }
    }
}
