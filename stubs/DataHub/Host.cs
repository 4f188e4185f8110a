// Stand-in for the native DataHub core: the hub service and the native half of Plugin_DotNet.
// It keeps the point table in memory, supplies the native functions that the bridge in
// 060_Valrotia calls (Plugin_DotNet_Exports), loads plugins through the project's own
// AppDomainProxy and bridge classes (CMainCallback, CCallbackContainer), runs their life cycle
// and threads, delivers point changes, and opens their configuration dialogs. It has no Gamma
// interpreter, licensing or network of its own; its history is a plain one in memory (History.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Valrotia;

namespace DataHub
{
    /// <summary>
    /// A point of the hub: its value, quality and time, and the threads that registered it.
    /// </summary>
    public class HostPoint
    {
        public string Name;
        public object Value;
        public PointQuality Quality;
        public double Timestamp;
        public readonly HashSet<HostThread> Listeners = new HashSet<HostThread>();

        public DataPoint ToDataPoint()
        {
            return new DataPoint(Name) { Value = Value, Quality = Quality, Timestamp = Timestamp, AccessRights = AccessRights.ProtocolRead | AccessRights.ProtocolWrite };
        }
    }

    public unsafe partial class Host : IDisposable
    {
        /// <summary>
        /// The domain of names given without one.
        /// </summary>
        public const string DefaultDomain = "DataHub";

        static readonly Dictionary<int, HostThread> Threads = new Dictionary<int, HostThread>();
        static readonly Dictionary<int, HostPlugin> Plugins = new Dictionary<int, HostPlugin>();
        static int LastId;

        readonly Dictionary<string, HostPoint> points = new Dictionary<string, HostPoint>();
        readonly HashSet<string> domains = new HashSet<string>();
        readonly Dictionary<string, HostPlugin> commands = new Dictionary<string, HostPlugin>(StringComparer.OrdinalIgnoreCase);
        readonly List<HostPlugin> loaded = new List<HostPlugin>();
        readonly Thread mainThread;
        Control main;

        public readonly AppDomainProxy Proxy = new AppDomainProxy();

        /// <summary>
        /// Log lines and host messages, as they are printed.
        /// </summary>
        public readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();

        public TextWriter Out = Console.Out;

        static Host()
        {
            Plugin_DotNet_Exports.SelfTerminate = &SelfTerminate;
            Plugin_DotNet_Exports.GetPointQueueDepth = &GetPointQueueDepth;
            Plugin_DotNet_Exports.SetPointQueueDepth = &SetPointQueueDepth;
            Plugin_DotNet_Exports.GetPointQueueCount = &GetPointQueueCount;
            Plugin_DotNet_Exports.GetPointPendingCount = &GetPointPendingCount;
            Plugin_DotNet_Exports.OpenSettingsDatabase = &OpenSettingsDatabase;
            Plugin_DotNet_Exports.CloseSettingsDatabase = &CloseSettingsDatabase;
            Plugin_DotNet_Exports.QuerySettingsDatabase = &QuerySettingsDatabase;
            OfferLicenseFunctions();
            MonoWindows.Apply();
        }

        /// <summary>
        /// Starts the host's main thread, which owns the plugins and runs their message loop.
        /// </summary>
        public Host()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            mainThread = new Thread(() => {
                main = new MainThreadForm();
                main.CreateControl();
                ready.Set();
                Application.Run(new ApplicationContext((Form)main));
            });
            mainThread.SetApartmentState(ApartmentState.STA);
            mainThread.IsBackground = true;
            mainThread.Start();
            ready.WaitOne();
        }

        /// <summary>
        /// Runs f on the main thread, as the native hub calls into its plugins.
        /// </summary>
        public T OnMain<T>(Func<T> f)
        {
            return main.InvokeRequired ? (T)main.Invoke(f) : f();
        }

        public void OnMain(Action a)
        {
            OnMain<object>(() => { a(); return null; });
        }

        public void Print(string line, bool quiet = false)
        {
            Messages.Enqueue(line);
            if (!quiet)
                Out.WriteLine(line);
        }

        /// <summary>
        /// Loads the plugin class, hands it its callbacks and runs its start: load complete,
        /// then activation.
        /// </summary>
        public PluginClass Load(string classname, string commandline = "")
        {
            return OnMain(() => {
                Proxy.Load(typeof(PluginClass).Assembly.GetName().Name);
                PluginClass plugin = Proxy.Instantiate(classname);
                // The hub runs its ASP host when the AspHost plugin is loaded.
                if (plugin is Plugin_AspHost.AspHostMain) {
                    Settings[Valrotia.DataHub.Literals.Settings.IsAspHostRunning] = true;
                }
                HostPlugin hp = new HostPlugin(this, plugin, Interlocked.Increment(ref LastId));
                lock (Plugins)
                {
                    Plugins[hp.Id] = hp;
                }
                loaded.Add(hp);
                plugin.m_ConfigDir = Path.Combine(plugin.m_InstallDir, "config") + Path.DirectorySeparatorChar;
                plugin.m_ConfigFile = Path.Combine("config", plugin.m_PluginName + ".xml");
                plugin.m_ProductName = "DataHub";
                Directory.CreateDirectory(plugin.m_ConfigDir);
                plugin.SetCallback(hp.Callback);
                plugin.OnLoadComplete(commandline);
                plugin.OnActivatePlugin();
                Print("loaded " + classname);
                return plugin;
            });
        }

        /// <summary>
        /// Deactivates the plugin and stops its threads.
        /// </summary>
        public void Unload(PluginClass plugin)
        {
            HostPlugin hp = loaded.First(p => p.Plugin == plugin);
            hp.Unloading = true;
            OnMain(() => plugin.OnDeactivatePlugin());
            // A thread the plugin starts meanwhile (a connector's restart) is stopped too.
            for (HostThread[] threads = ThreadsOf(hp); threads.Length > 0; threads = ThreadsOf(hp).Except(threads).ToArray()) {
                foreach (HostThread thread in threads) {
                    thread.Stop();
                }
            }
            loaded.Remove(hp);
            lock (Plugins)
            {
                Plugins.Remove(hp.Id);
            }
        }

        public void Dispose()
        {
            foreach (HostPlugin hp in loaded.ToArray()) {
                Unload(hp.Plugin);
            }
            ListenPort = 0;
            WebPort = 0;
            OnMain(() => Application.ExitThread());
            mainThread.Join(5000);
        }

        HostThread[] ThreadsOf(HostPlugin hp)
        {
            lock (Threads)
            {
                return Threads.Values.Where(t => t.Owner == hp).ToArray();
            }
        }

        public ThreadClass StartThread(HostPlugin owner, string classname, object arg)
        {
            HostThread thread = new HostThread(this, owner, classname, arg, Interlocked.Increment(ref LastId));
            lock (Threads)
            {
                Threads[thread.Id] = thread;
            }
            // A plugin being unloaded starts no more work: the thread only terminates.
            if (owner != null && owner.Unloading) {
                thread.RequestStop();
            }
            thread.Start();
            return thread.Thread;
        }

        public void Forget(HostThread thread)
        {
            lock (Threads)
            {
                Threads.Remove(thread.Id);
            }
            lock (points)
            {
                foreach (HostPoint point in points.Values) {
                    point.Listeners.Remove(thread);
                }
            }
        }

        public void StopThread(ThreadClass thread)
        {
            HostThread ht;
            lock (Threads)
            {
                ht = Threads.Values.FirstOrDefault(t => t.Thread == thread);
            }
            ht?.RequestStop();
        }

        public static string Qualify(string name)
        {
            return DataPointBase.qualifyName(DefaultDomain, name);
        }

        HostPoint GetOrCreate(string name, List<Action> notices)
        {
            HostPoint point;
            if (!points.TryGetValue(name, out point)) {
                point = new HostPoint { Name = name, Quality = PointQuality.BAD };
                points[name] = point;
                string domain = name.Substring(0, name.IndexOf(':'));
                lock (Threads)
                {
                    foreach (HostThread thread in Threads.Values.Where(t => t.FutureDomains.Contains(domain))) {
                        point.Listeners.Add(thread);
                        notices.Add(() => thread.Enqueue(t => t.DispatchPointCreated(name)));
                    }
                    // A new domain is announced to every thread, after the point is in it.
                    if (domains.Add(domain)) {
                        foreach (HostThread thread in Threads.Values) {
                            notices.Add(() => thread.Enqueue(t => t.DispatchDomainCreated(domain)));
                        }
                    }
                }
            }
            return point;
        }

        /// <summary>
        /// Writes the point and passes the change to every thread that registered it, except the
        /// writer.
        /// </summary>
        public bool Write(HostThread writer, string name, object value, PointQuality quality, double timestamp)
        {
            name = Qualify(name);
            PointVQT vqt = new PointVQT(name, value, quality, timestamp == 0 ? DateTime.UtcNow.ToOADate() : timestamp);
            List<Action> notices = new List<Action>();
            lock (points)
            {
                HostPoint point = GetOrCreate(name, notices);
                point.Value = vqt.Value;
                point.Quality = vqt.Quality;
                point.Timestamp = vqt.Timestamp;
                RecordHistory(vqt);
                foreach (HostThread thread in point.Listeners.Where(t => t != writer)) {
                    notices.Add(() => thread.Enqueue(t => t.DispatchPointChange(vqt, (ChangeFlags)0)));
                }
            }
            notices.ForEach(n => n());
            PointWritten?.Invoke(vqt);
            return true;
        }

        public bool Create(string name)
        {
            List<Action> notices = new List<Action>();
            lock (points)
            {
                GetOrCreate(Qualify(name), notices);
            }
            notices.ForEach(n => n());
            return true;
        }

        /// <summary>
        /// Registers the thread for the point's changes, creating the point, and sends it the
        /// current value. UNREGISTER takes the registration back.
        /// </summary>
        public DataPoint Register(HostThread thread, string name, PointRegister flags)
        {
            name = Qualify(name);
            List<Action> notices = new List<Action>();
            DataPoint result;
            lock (points)
            {
                HostPoint point = GetOrCreate(name, notices);
                if ((flags & PointRegister.UNREGISTER) != 0) {
                    point.Listeners.Remove(thread);
                }
                else if (point.Listeners.Add(thread)) {
                    PointVQT vqt = new PointVQT(name, point.Value, point.Quality, point.Timestamp);
                    notices.Add(() => thread.Enqueue(t => t.DispatchPointChange(vqt, (ChangeFlags)0)));
                }
                result = point.ToDataPoint();
            }
            notices.ForEach(n => n());
            return result;
        }

        /// <summary>
        /// ALL registers the domain's points that exist now, FUTURE those made later;
        /// UNREGISTER takes both back.
        /// </summary>
        public bool RegisterDomain(HostThread thread, string domain, DomainRegister flags)
        {
            if ((flags & DomainRegister.UNREGISTER) != 0) {
                thread.FutureDomains.Remove(domain);
            }
            else if ((flags & DomainRegister.FUTURE) != 0) {
                thread.FutureDomains.Add(domain);
            }
            string[] names;
            lock (points)
            {
                names = points.Keys.Where(n => n.StartsWith(domain + ":")).ToArray();
            }
            if ((flags & (DomainRegister.ALL | DomainRegister.UNREGISTER)) != 0) {
                foreach (string name in names) {
                    Register(thread, name, (flags & DomainRegister.UNREGISTER) != 0 ? PointRegister.UNREGISTER : 0);
                }
            }
            return true;
        }

        public DataPoint Read(string name)
        {
            lock (points)
            {
                HostPoint point;
                return points.TryGetValue(Qualify(name), out point) ? point.ToDataPoint() : null;
            }
        }

        /// <summary>
        /// The points in name order, with value and quality.
        /// </summary>
        public DataPoint[] List(string pattern = "*")
        {
            Regex match = Wildcard(pattern);
            lock (points)
            {
                return points.Values.Where(p => match.IsMatch(p.Name)).OrderBy(p => p.Name, StringComparer.Ordinal).Select(p => p.ToDataPoint()).ToArray();
            }
        }

        static Regex Wildcard(string pattern)
        {
            return new Regex("^" + Regex.Escape(string.IsNullOrEmpty(pattern) ? "*" : pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$");
        }

        public DataDomain[] Domains(string pattern)
        {
            Regex match = Wildcard(pattern);
            lock (points)
            {
                return points.Keys.GroupBy(n => n.Substring(0, n.IndexOf(':')))
                    .Where(g => match.IsMatch(g.Key))
                    .Select(g => new DataDomain(g.Key) { NPoints = g.Count() }).ToArray();
            }
        }

        /// <summary>
        /// The points below parent ("domain", "domain:" or "domain:branch") whose last name part
        /// matches the pattern (empty: all); only the next level unless recursive.
        /// </summary>
        public DataPoint[] Children(string parent, string pattern, bool recursive)
        {
            string prefix = parent.EndsWith(":") ? parent : parent.Contains(":") ? parent + "." : parent + ":";
            Regex match = Wildcard(pattern);
            lock (points)
            {
                return points.Values.Where(p => p.Name.StartsWith(prefix)
                        && (recursive || p.Name.IndexOf('.', prefix.Length) < 0)
                        && match.IsMatch(DataPointBase.unqualifyName(p.Name).Split('.').Last()))
                    .Select(p => p.ToDataPoint()).ToArray();
            }
        }

        public void ResetQualities(string domain, PointQuality quality)
        {
            foreach (DataPoint point in List(domain + ":*")) {
                Write(null, point.Name, point.Value, quality, 0);
            }
        }

        public void AddCommand(HostPlugin owner, string name)
        {
            commands[name] = owner;
        }

        /// <summary>
        /// A command line as the hub's console takes it: a registered command goes to its
        /// plugin's ProcessDataHubCommand, anything else to the first loaded plugin. sender is
        /// the connection it came from (none: the hub's own console).
        /// </summary>
        public string Command(string[] argv, DataHubCommandSender sender = null)
        {
            HostPlugin hp;
            if (argv.Length == 0 || !commands.TryGetValue(argv[0], out hp)) {
                hp = loaded.FirstOrDefault();
            }
            if (hp == null) {
                return "(error \"no plugin loaded\")";
            }
            return OnMain(() => hp.Plugin.ProcessDataHubCommand(sender ?? new DataHubCommandSender(), argv));
        }

        /// <summary>
        /// A command a plugin sends to the hub: "(name args...)". A registered command goes to
        /// its plugin; the hub's own model and Gamma commands are not served by this stand-in.
        /// </summary>
        public string HubCommand(string message)
        {
            string[] argv = new LispString(message).GetNextExpression() ?? new string[0];
            if (argv.Length > 0 && commands.ContainsKey(argv[0])) {
                return Command(argv);
            }
            string web = WebCommand(argv);
            if (web != null) {
                return web;
            }
            Print("hub command: " + message, true);
            return "(error \"" + (argv.Length > 0 ? argv[0] : "") + ": not served by the host stand-in\")";
        }

        /// <summary>
        /// Opens the plugin's configuration in a dialog: OK applies it, Cancel drops it, and
        /// either one destroys it. The dialog is returned, shown, on the main thread.
        /// </summary>
        public Form OpenConfig(PluginClass plugin)
        {
            return OnMain(() => {
                Form dialog = new Form { Text = plugin.m_ConfigLabel, Width = 800, Height = 600 };
                IntPtr handle = plugin.OnInternalInitConfig(dialog.Handle);
                Control config = Control.FromHandle(handle);
                if (config == null) {
                    Print("plugin has no configuration");
                    dialog.Dispose();
                    return null;
                }
                if (config is Form) {
                    ((Form)config).TopLevel = false;
                    ((Form)config).FormBorderStyle = FormBorderStyle.None;
                }
                config.Dock = DockStyle.Fill;
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
                Button cancel = new Button { Text = "Cancel", Name = "Cancel" };
                Button ok = new Button { Text = "OK", Name = "OK" };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                dialog.Controls.Add(config);
                dialog.Controls.Add(buttons);
                ok.Click += (s, e) => { plugin.OnApplyConfig(); dialog.Close(); };
                dialog.FormClosed += (s, e) => plugin.OnDestroyConfig();
                cancel.Click += (s, e) => dialog.Close();
                config.Visible = true;
                dialog.Show();
                return dialog;
            });
        }

        public void Log(int facility, int severity, string message)
        {
            Print("log " + ((LogLevel)severity) + ": " + message);
        }

        /// <summary>
        /// The running thread; null for one that has gone (stopping it or asking about it is then
        /// a no-op).
        /// </summary>
        static HostThread ThreadOf(CDataHubPlugin* plugin)
        {
            lock (Threads)
            {
                HostThread thread;
                return Threads.TryGetValue(plugin->Id, out thread) ? thread : null;
            }
        }

        static void SelfTerminate(CDataHubPlugin* plugin)
        {
            ThreadOf(plugin)?.RequestStop();
        }

        static int GetPointQueueDepth(CDataHubPlugin* plugin)
        {
            return ThreadOf(plugin)?.QueueDepth ?? 0;
        }

        static void SetPointQueueDepth(CDataHubPlugin* plugin, int depth)
        {
            HostThread thread = ThreadOf(plugin);
            if (thread != null) {
                thread.QueueDepth = depth;
            }
        }

        static int GetPointQueueCount(CDataHubPlugin* plugin)
        {
            return ThreadOf(plugin)?.QueueCount ?? 0;
        }

        static int GetPointPendingCount(CDataHubPlugin* plugin)
        {
            return ThreadOf(plugin)?.QueueCount ?? 0;
        }
    }

    /// <summary>
    /// A loaded plugin with its native object and main callback.
    /// </summary>
    public unsafe class HostPlugin
    {
        public readonly Host Host;
        public readonly PluginClass Plugin;
        public readonly int Id;
        public readonly HostMainCallback Callback;
        public volatile bool Unloading;

        public HostPlugin(Host host, PluginClass plugin, int id)
        {
            Host = host;
            Plugin = plugin;
            Id = id;
            CDotNetPluginInstance* native = (CDotNetPluginInstance*)Marshal.AllocHGlobal(sizeof(CDotNetPluginInstance));
            native->Base.Id = id;
            Callback = new HostMainCallback(this) { m_Class = native };
        }
    }

    /// <summary>
    /// A plugin thread: its ThreadClass, its callbacks, and the OS thread that runs it and
    /// delivers its point changes and queued messages.
    /// </summary>
    public unsafe partial class HostThread
    {
        public readonly Host Host;
        public readonly HostPlugin Owner;
        public readonly ThreadClass Thread;
        public readonly int Id;
        public readonly HashSet<string> FutureDomains = new HashSet<string>();
        // ThreadClass's registry of threads is one plain dictionary: its threads record in turn.
        static readonly object Registry = new object();
        public int QueueDepth = 1000;
        public volatile bool Blocked;
        public string Status, Label, Description, TypeName;

        readonly ConcurrentQueue<Action<ThreadClass>> queue = new ConcurrentQueue<Action<ThreadClass>>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);
        readonly Thread os;
        volatile bool stopRequested;

        public HostThread(Host host, HostPlugin owner, string classname, object arg, int id)
        {
            Host = host;
            Owner = owner;
            Id = id;
            Thread = host.Proxy.InstantiateThread(classname);
            CDotNetPlugin* native = (CDotNetPlugin*)Marshal.AllocHGlobal(sizeof(CDotNetPlugin));
            native->Base.Id = id;
            Thread.SetCallbacks(new HostThreadCallbacks(this) { m_Plugin = native });
            Thread.PluginClassInstance = owner.Plugin;
            Thread.PluginHandle = (IntPtr)native;
            Thread.Argument = arg;
            os = new Thread(Loop) { IsBackground = true, Name = classname };
            os.SetApartmentState(ApartmentState.STA);
        }

        public int QueueCount
        {
            get { return queue.Count; }
        }

        public void Start()
        {
            os.Start();
        }

        public void Enqueue(Action<ThreadClass> delivery)
        {
            queue.Enqueue(delivery);
            signal.Set();
        }

        public void RequestStop()
        {
            stopRequested = true;
            signal.Set();
        }

        /// <summary>
        /// Asks the thread to stop and waits for it to finish.
        /// </summary>
        public void Stop()
        {
            RequestStop();
            if (System.Threading.Thread.CurrentThread != os) {
                os.Join(10000);
            }
        }

        void Loop()
        {
            int managedId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (Registry) Thread.RecordThread(managedId, Thread);
            try
            {
                if (!stopRequested) {
                    Thread.Run();
                }
                while (!stopRequested)
                {
                    signal.WaitOne(20);
                    Action<ThreadClass> delivery;
                    while (!stopRequested && !Blocked && queue.TryDequeue(out delivery)) {
                        delivery(Thread);
                    }
                    Thread.RunWaitingAsyncMessages();
                    Application.DoEvents();
                }
            }
            catch (Exception e)
            {
                Host.Print("thread " + os.Name + " failed: " + e);
            }
            try
            {
                Thread.DispatchTerminate();
            }
            catch (Exception e)
            {
                Host.Print("thread " + os.Name + " failed to terminate: " + e);
            }
            lock (Registry) Thread.ForgetThread(managedId, Thread);
            Host.Forget(this);
        }
    }
}
