// Stand-in for the native overrides of the bridge classes in 060_Valrotia: the hub core's side of
// each plugin and thread callback, answered from the host stand-in's point table (Host.cs).
using System;
using System.Linq;
using Valrotia;

namespace DataHub
{
    /// <summary>
    /// The hub's side of a plugin's main callbacks.
    /// </summary>
    public partial class HostMainCallback : BrideNor.CMainCallback
    {
        readonly HostPlugin owner;

        public HostMainCallback(HostPlugin owner)
        {
            this.owner = owner;
        }

        public override ThreadClass InstantiateThread(string classname, object arg)
        {
            return owner.Host.StartThread(owner, classname, arg);
        }

        public override void TerminateThread(ThreadClass thread)
        {
            owner.Host.StopThread(thread);
        }

        public override bool DataHubLog(int facility, int severity, string message)
        {
            owner.Host.Log(facility, severity, message);
            return true;
        }

        public override bool ReadStatusInt(string basename, string name, out long value, out PointQuality quality)
        {
            DataPoint point = owner.Host.Read(basename + "." + name) ?? new DataPoint();
            value = point.getIntValue();
            quality = point.Quality;
            return true;
        }

        public override bool ReadStatusReal(string basename, string name, out double value, out PointQuality quality)
        {
            DataPoint point = owner.Host.Read(basename + "." + name) ?? new DataPoint();
            value = point.getDoubleValue();
            quality = point.Quality;
            return true;
        }

        public override bool ReadStatusString(string basename, string name, out string value, out PointQuality quality)
        {
            DataPoint point = owner.Host.Read(basename + "." + name) ?? new DataPoint();
            value = point.getStringValue();
            quality = point.Quality;
            return true;
        }

        public override bool WriteStatus(string basename, string name, object value, PointQuality quality)
        {
            return owner.Host.Write(null, basename + "." + name, value, quality, 0);
        }

        public override void AddDataHubCommand(string name, int minargs, int maxargs, string description, uint auth_flags)
        {
            owner.Host.AddCommand(owner, name);
        }

        public override string DataHubCommand(string command)
        {
            return owner.Host.HubCommand(command);
        }
    }

    /// <summary>
    /// The hub's side of a plugin thread's callbacks.
    /// </summary>
    public partial class HostThreadCallbacks : BrideNor.CCallbackContainer
    {
        readonly HostThread thread;

        public HostThreadCallbacks(HostThread thread)
        {
            this.thread = thread;
        }

        Host Host
        {
            get { return thread.Host; }
        }

        /// <summary>
        /// Hands back the thread's own object for the point (its LookupOrCreatePoint), holding
        /// the hub's value, quality and time, as the native bridge does.
        /// </summary>
        public override DataPoint RegisterPoint(string fullname, PointRegister flags)
        {
            return Host.OwnPoint(thread, Host.Register(thread, fullname, flags));
        }

        public override DataPoint ReadPoint(string fullname, PointCache<DataPoint> cache)
        {
            DataPoint point = Host.Read(fullname);
            return point == null || cache == null ? point : cache.Add(point);
        }

        /// <summary>
        /// Each point gets the host's value, quality and time; a point the host does not have
        /// reads as bad with no value.
        /// </summary>
        public override DataPoint[] ReadPoints(DataPoint[] points)
        {
            return points.Select(p => Host.Read(p.Name) ?? new DataPoint(p.Name)).ToArray();
        }

        public override bool WritePoint(string pointname, object value, PointQuality quality, double timestamp, PointVQTFlags vqtflags, PointWrite writeflags, bool sync)
        {
            return Host.Write(thread, pointname, value, quality, timestamp);
        }

        public override bool WritePoints(PointVQT[] vqt, PointWrite writeflags, bool sync)
        {
            return vqt.All(v => Host.Write(thread, v.Name, v.Value, v.Quality, v.Timestamp));
        }

        public override bool RegisterDomain(string domain, DomainRegister flags, bool sync)
        {
            return Host.RegisterDomain(thread, domain, flags);
        }

        public override bool CreatePoint(string fullname, bool sync)
        {
            return Host.Create(fullname);
        }

        public override bool BlockPointChanges(bool blocked)
        {
            thread.Blocked = blocked;
            return true;
        }

        public override bool DataHubLog(int facility, int severity, string message)
        {
            Host.Log(facility, severity, message);
            return true;
        }

        public override string DataHubCommand(string message, bool sync)
        {
            return Host.HubCommand(message);
        }

        public override DataDomain[] GetDomains(string pattern)
        {
            return Host.Domains(pattern);
        }

        public override DataPoint[] GetChildren(string parent, string pattern, bool recursive)
        {
            return Array.ConvertAll(Host.Children(parent, pattern, recursive), p => Host.OwnPoint(thread, p));
        }

        public override string GammaEval(string command, GammaVerbosity verbosity)
        {
            Host.Print("gamma: " + command);
            return Host.HistorianCall(command) ?? "";
        }

        public override HistoryBuffer HistoryQuery(int nargs, string[] args)
        {
            return Host.HistoryQuery(args);
        }

        public override void ResetAllQualities(string domain, PointQuality quality, bool isSlave, bool force)
        {
            Host.ResetQualities(domain, quality);
        }

        public override bool ReadStatusInt(string basename, string name, out long value, out PointQuality quality)
        {
            return thread.Owner.Callback.ReadStatusInt(basename, name, out value, out quality);
        }

        public override bool ReadStatusReal(string basename, string name, out double value, out PointQuality quality)
        {
            return thread.Owner.Callback.ReadStatusReal(basename, name, out value, out quality);
        }

        public override bool ReadStatusString(string basename, string name, out string value, out PointQuality quality)
        {
            return thread.Owner.Callback.ReadStatusString(basename, name, out value, out quality);
        }

        public override bool WriteStatus(string basename, string name, object value, PointQuality quality)
        {
            return Host.Write(thread, basename + "." + name, value, quality, 0);
        }

        public override bool WriteStatusInt(string basename, string name, long value, PointQuality quality)
        {
            return WriteStatus(basename, name, value, quality);
        }

        public override bool WriteStatusReal(string basename, string name, double value, PointQuality quality)
        {
            return WriteStatus(basename, name, value, quality);
        }

        public override bool WriteStatusString(string basename, string name, string value, PointQuality quality)
        {
            return WriteStatus(basename, name, value, quality);
        }

        public override void SetStatus(string value)
        {
            thread.Status = value;
        }

        public override void SetDescription(string value)
        {
            thread.Description = value;
        }

        public override void SetLabel(string value)
        {
            thread.Label = value;
        }

        public override void SetTypeName(string value)
        {
            thread.TypeName = value;
        }

        public override string GetStatus()
        {
            return thread.Status;
        }

        public override string GetDescription()
        {
            return thread.Description;
        }

        public override string GetLabel()
        {
            return thread.Label;
        }

        public override string GetTypeName()
        {
            return thread.TypeName;
        }
    }
}
