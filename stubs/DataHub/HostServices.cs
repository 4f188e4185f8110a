// Stand-in for the hub core's licence table, feature settings, application settings and
// plugin-thread commands (see Host.cs). The hub's licence table starts empty and its licence
// server grants nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        /// <summary>
        /// The hub's licence table, as decoded from its licence keys: none.
        /// </summary>
        public readonly LicenseInfo Licenses = new LicenseInfo { Suffix = "" };

        /// <summary>
        /// The licence codes switched off in the hub's feature settings.
        /// </summary>
        public readonly HashSet<string> DisabledLicenseCodes = new HashSet<string>();

        /// <summary>
        /// The hub's application settings by name.
        /// </summary>
        public readonly Dictionary<string, object> Settings = new Dictionary<string, object>();

        /// <summary>
        /// Tells every loaded plugin that loading is over.
        /// </summary>
        public void AllLoaded()
        {
            foreach (HostPlugin hp in loaded.ToArray()) {
                OnMain(() => hp.Plugin.OnAllPluginsLoaded());
            }
        }

        /// <summary>
        /// Runs argv through OnCommand of the plugin's thread with the label, on that thread, and
        /// waits for its reply; null when there is no such thread or it does not answer.
        /// </summary>
        public string CallThread(string pluginName, string threadLabel, string[] argv)
        {
            HostThread target;
            lock (Threads)
            {
                target = Threads.Values.FirstOrDefault(t => t.Owner.Plugin.m_PluginName == pluginName && t.Label == threadLabel);
            }
            if (target == null) {
                return null;
            }
            if (target.Thread.ThreadID == Thread.CurrentThread.ManagedThreadId) {
                return target.Thread.OnCommand(argv);
            }
            string reply = null;
            ManualResetEvent done = new ManualResetEvent(false);
            target.Enqueue(t => { reply = t.OnCommand(argv); done.Set(); });
            return done.WaitOne(20000) ? reply : null;
        }
    }

    public partial class HostMainCallback
    {
        public override LicenseInfo GetLicenseInfo()
        {
            return owner.Host.Licenses;
        }

        public override string[] GetDisabledLicenseCodes(out string message)
        {
            message = null;
            return owner.Host.DisabledLicenseCodes.ToArray();
        }

        public override object GetSetting(string name)
        {
            object value;
            return owner.Host.Settings.TryGetValue(name, out value) ? value : null;
        }
    }

    public partial class HostThreadCallbacks
    {
        public override string CallPluginThread(string pluginName, string threadLabel, string[] argv)
        {
            return Host.CallThread(pluginName, threadLabel, argv);
        }

        /// <summary>
        /// The hub's licence server: it grants nothing.
        /// </summary>
        public override bool AcquireLicense(string licenseType)
        {
            Host.Print("licence request refused: " + licenseType, true);
            return false;
        }
    }
}
