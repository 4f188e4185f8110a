/*
 * Polls each enabled server over HTTP on a timer and deserializes each XML reply into
 * FieldgateData. It writes the top-level values, each device's values and each device's params as
 * data points, named from the server's domain, optional branch and device id. Timer callbacks
 * queue the poll onto the thread with RunInThreadAsync, and IsTicking keeps polls from
 * overlapping. New device ids trigger hierarchy commands, and devices that drop out are rewritten
 * as NotConnected. ChangeSettings merges a new configuration into the thread's own copy, and
 * RequestTermination marks all data NotConnected before stopping.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Threading;
using Valrotia;




namespace Plugin_Fieldgate
{
    class FieldgateThread : ThreadClass
    {
        /// <summary>
        /// Point names and values come from reflection over these properties, so adding a public
        /// property to FieldgateData, FieldgateDevice or FieldgateParams adds a point.
        /// </summary>
        const BindingFlags PropertyFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy | BindingFlags.GetProperty;

        // Point cache
        PointCache<FieldgatePoint> PointCache;

        // Copied from the settings file; don't use the original!
        FieldgateSettings Settings;

        /// <summary>
        /// Created in StartTicking only when Run received settings, so it can stay null; both uses
        /// below check for that.
        /// </summary>
        Timer TickTimer;
        int TickCount;
        /// <summary>
        /// True while a poll runs. It is tested in the timer callback and again on the thread, so a
        /// tick queued during a poll does nothing.
        /// </summary>
        bool IsTicking;
        bool TerminationRequested;
        /// <summary>
        /// Set by the plugin before it queues ChangeSettings. While it is set, ticks skip every
        /// server; ChangeSettings clears it.
        /// </summary>
        public bool SettingsChangeRequested;


        public FieldgateThread()
        {
            PointCache = new PointCache<FieldgatePoint>();
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return PointCache.LookupOrCreate(name, referencePoints);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            return PointCache.Lookup(name);
        }

        public override void Run()
        {
            base.Run();

            // Argument is the copy given to InstantiateThread; if it is not FieldgateSettings, no
            // points are created and the timer never starts.
            Settings = Argument as FieldgateSettings;
            SetLabel("FieldgatePoller");
            SetStatus("Starting");
            SetTypeName("Fieldgate");


            if (Settings != null)
            {
                // Creates one point per FieldgateData property in each server's domain, named
                // Domain:Property, without the branch that EmitDataSet puts into names.
                foreach (FieldgateServerSpec spec in Settings.Servers)
                    CreateDataSet(spec.Domain);

                StartTicking();
                SetStatus("Running");
            }
            SetThreadDetail();
            // Polls once directly on this thread, besides the timer's first callback at due time
            // zero.
            ProcessTimerTick(null);
        }

        void SetThreadDetail()
        {
            // Only enabled servers count toward the description, e.g. three servers with one
            // disabled at RefreshRate 10 show "2 servers, 10 seconds".
            int serversEnabled = 0;
            foreach (FieldgateServerSpec spec in Settings.Servers)
                if (spec.Enabled)
                    serversEnabled++;
            
            SetDescription(string.Format("E+H Fieldgate: {0} servers, {1} seconds",
                serversEnabled, Settings.RefreshRate));

        }


        void StartTicking()
        {
            // TimeSpan counts 100 ns ticks: RefreshRate 5 gives 5 * 10,000,000 = 50,000,000 ticks,
            // which is 5 seconds, and due time 0 makes the first callback immediate.
            TickTimer = new Timer(
                OnTimerTick,
                this,
                new TimeSpan(0),
                new TimeSpan((long)(Settings.RefreshRate * 10000000)));
        }

        private void OnTimerTick(object data)
        {   
            // Called on a thread-pool thread; the poll is queued onto the plugin thread, and this
            // test only avoids queuing while a poll is running.
            if (!IsTicking)
                RunInThreadAsync(() => ProcessTimerTick(data));
        }

        void ProcessTimerTick(object data)
        {
            if (!IsTicking)
            {
                IsTicking = true;
                TickCount++;
                // Both request flags are checked before each server's download, so once either
                // flag is set a long tick stops at the next server.
                foreach (FieldgateServerSpec spec in Settings.Servers)
                {
                    if (spec.Enabled
                        && !TerminationRequested
                        && !SettingsChangeRequested)
                    {
                        try
                        {
                            WebClient xmlReader = new WebClient();
                            xmlReader.Credentials = new NetworkCredential(spec.Username, spec.Password);
                            // Caching is turned off so each tick fetches current data.
                            xmlReader.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
                            String responseFromServer = xmlReader.DownloadString(spec.Url);
                            StringReader stream = new StringReader(responseFromServer);
                            XmlSerializer serializer = new XmlSerializer(typeof(FieldgateData));
                            FieldgateData dataSet =
                                serializer.Deserialize(stream) as FieldgateData;
                            // A null result keeps the previous data set and re-emits it with
                            // NotConnected quality rather than writing nothing.
                            if (dataSet != null)
                            {
                                spec.DataSet = dataSet;
                                EmitDataSet(spec, dataSet);
                                spec.LastReadSucceeded = true;
                            }
                            else
                            {
                                EmitDataSet(spec, spec.DataSet, PointQuality.NotConnected);
                                spec.LastReadSucceeded = false;
                            }
                        }
                        catch (Exception E)
                        {
                            // The inner message is appended only when present, giving "url:
                            // message: inner" or just "url: message".
                            string innerMessage = E.InnerException==null ? string.Empty : E.InnerException.Message;
                            DataHubLog(LogFacility.Plugin, LogLevel.Error,
                                "Fieldgate poll failed: " + spec.Url + ": " + E.Message + (string.IsNullOrEmpty(innerMessage) ? "" : ": ") + innerMessage);
                            // On any failure the previous values are kept but marked NotConnected;
                            // if spec.DataSet is null, EmitDataSet writes nothing.
                            EmitDataSet(spec, spec.DataSet, PointQuality.NotConnected);
                            spec.LastReadSucceeded = false;
                        }

                    }
                }
                
                IsTicking = false;
            }

        }

        void CreateDataSet(string domain)
        {
            foreach (PropertyInfo prop in typeof(FieldgateData).GetProperties(PropertyFlags))
            {
                string name = domain + ":" + prop.Name;
                CreateDataPoint(name);

            }

        }

        /// <summary>
        /// Used for live data (Good, through the overload below) and for stale data (NotConnected);
        /// a null data set is ignored.
        /// </summary>
        void EmitDataSet(FieldgateServerSpec spec, FieldgateData data, PointQuality quality)
        {
            if (data != null)
            {                       
                DateTime now = DateTime.Now;
                // The timestamp is UTC as an OLE Automation date, a double counting days since 30
                // December 1899.
                double timestamp = now.ToUniversalTime().ToOADate();
                PointVQTFlags flags = PointVQTFlags.SourceTime | PointVQTFlags.Quality | PointVQTFlags.Timestamp;
                PointWrite writeEnable = PointWrite.Overwrite;
                bool added = false;
                // Names are Domain:Prop, or Domain:Branch.Prop with a branch; domain FG and branch
                // Site give FG:Site.Prop.
                string prefix = spec.Domain + ":";
                if (!string.IsNullOrEmpty(spec.Branch))
                    prefix = prefix + spec.Branch + ".";
                foreach (PropertyInfo prop in typeof(FieldgateData).GetProperties(PropertyFlags))
                {
                    // The device list is not a scalar value; its entries are written per device
                    // below.
                    if (prop.Name.CompareTo("device") != 0)
                    {
                        string name = prefix + prop.Name;                        
                        object val = ConvertValue(prop, data);
                        WritePoint(name, val, quality, timestamp, flags, writeEnable, true);
                    }
                }
                foreach (FieldgateDevice device in data.device)
                {
                    EmitDevice(spec, device, quality);

                    // spec.Devices tracks devices seen by id, and a new id sets added so hierarchy
                    // commands are sent for this data set.
                    if (!spec.Devices.ContainsKey(device.id))
                    {
                        spec.Devices.Add(device.id, device);
                        added = true;
                    }
                    else
                        spec.Devices[device.id] = device;
                }

                // Keys are copied because entries are removed inside the loop; a stored device
                // absent from the new list is dropped and its points written as NotConnected.
                List<string> keyList = new List<string>( spec.Devices.Keys);
                foreach(string key in keyList){
                    if (!data.device.Contains(spec.Devices[key]))
                    {
                        FieldgateDevice device = spec.Devices[key];
                        spec.Devices.Remove(key);
                        EmitDevice(spec, device, PointQuality.NotConnected);
                    }
                }

                // Hierarchy commands go out only when a device id was new, not on every poll.
                if (added)
                    UpdateHierarchy(spec, data);

            }

        }

        object ConvertValue(PropertyInfo prop, object containingObject)
        {
            // Some values aren't parsed by the .Net parser, and we want some of them to show 0xHEXCODE
            // so handle that here.            
            object val = prop.GetValue(containingObject, null);
            // Only string values go through ValueTypes.Parse, keyed by property name; other types
            // are written unchanged.
            if (val is string)
                val = ValueTypes.Parse(prop.Name, (string) val);
            return val;
        }

        void EmitDataSet(FieldgateServerSpec spec, FieldgateData data)
            => EmitDataSet(spec, data, PointQuality.Good);

        /// <summary>
        /// Device points are Prefix + id + "." + Prop and params are Prefix + id + ".params." +
        /// Prop; device D1 with no branch gives Domain:D1.params.X.
        /// </summary>
        void EmitDevice(FieldgateServerSpec spec, FieldgateDevice device, PointQuality quality)
        {
            DateTime now = DateTime.Now;
            double timestamp = now.ToUniversalTime().ToOADate();
            PointVQTFlags flags = PointVQTFlags.SourceTime | PointVQTFlags.Quality | PointVQTFlags.Timestamp;
            PointWrite writeEnable = PointWrite.Overwrite;
            string prefix = spec.Domain + ":";
            if (!string.IsNullOrEmpty(spec.Branch))
                prefix = prefix + spec.Branch + ".";
            foreach (PropertyInfo prop in typeof(FieldgateDevice).GetProperties(PropertyFlags))
            {
                if (prop.Name.CompareTo("param") != 0)
                {
                    string name = prefix + device.id + "." + prop.Name;                
                    object val = ConvertValue(prop, device);
                    WritePoint(name, val, quality, timestamp, flags, writeEnable, true);
                }
            }
            var propArray = typeof(FieldgateParams).GetProperties(PropertyFlags);
            // A device with no params writes only its own properties.
            if (device.param != null)
            {
                foreach (PropertyInfo prop in propArray)
                {
                    string name = prefix + device.id + ".params." + prop.Name;
                    object val = ConvertValue(prop, device.param);
                    WritePoint(name, val, quality, timestamp, flags, writeEnable, true);
                }
            }

        }

        /// <summary>
        /// Sends DataHub commands that declare an assembly per device and per device params and
        /// link them as subassemblies. Attributes are added with the type from
        /// ValueTypes.DataHubType and mode "r". Paths here leave out the domain, which each command
        /// passes separately.
        /// </summary>
        void UpdateHierarchy(FieldgateServerSpec spec, FieldgateData data)
        {
            foreach (FieldgateDevice device in data.device)
            {
                // Every name is escaped with LispString.EscapedString before going into a command
                // string.
                string escapedDomain = LispString.EscapedString(spec.Domain, true);
                string escapedBranch = string.Empty;
                string prefix = string.Empty;
                if (!string.IsNullOrEmpty(spec.Branch))
                {
                    escapedBranch = LispString.EscapedString(spec.Branch, true);
                    prefix = spec.Branch + ".";
                }
                string escapedDevice = LispString.EscapedString(device.id, true);
                string devicePath = LispString.EscapedString(prefix + device.id, true);
                string paramsPath = LispString.EscapedString(prefix + device.id + ".params", true);

                DataHubCommand(string.Format(@"(assembly {0} {1})", escapedDomain, devicePath));
                DataHubCommand(string.Format(@"(assembly {0} {1})", escapedDomain, paramsPath));
                if (!string.IsNullOrEmpty(spec.Branch))
                    DataHubCommand(string.Format(@"(assembly {0} {1})", escapedDomain, escapedBranch));

                // Create points under the branch
                if (!string.IsNullOrEmpty(spec.Branch))
                {
                    // With a branch, each device path is attached under the branch assembly, and
                    // the branch also gets the top-level FieldgateData values as attributes.
                    DataHubCommand(string.Format(@"(subassembly {0} {1} {2} {3})",
                        escapedDomain, escapedBranch, devicePath, escapedDevice));
                    foreach (PropertyInfo prop in typeof(FieldgateData).GetProperties(PropertyFlags))
                    {
                        if (prop.Name.CompareTo("device") != 0)
                        {
                                DataHubCommand(string.Format(@"(private_attribute {0} {1} {2} {3} {4} {5} {6})",
                                escapedDomain, escapedBranch,
                                LispString.EscapedString(prop.Name, true), ValueTypes.DataHubType(prop.Name),
                                LispString.EscapedString("r", true), LispString.EscapedString("", true), 0));
                        }
                    }
                }

                // The params assembly is attached to each device under the name params, matching
                // the ".params." point names in EmitDevice.
                DataHubCommand(string.Format(@"(subassembly {0} {1} {2} {3})",
                    escapedDomain, devicePath, paramsPath, "params"));


                // Create parameters under the device


                foreach (PropertyInfo prop in typeof(FieldgateDevice).GetProperties(PropertyFlags))
                {
                    if (prop.Name.CompareTo("param") != 0)
                    {
                            DataHubCommand(string.Format(@"(private_attribute {0} {1} {2} {3} {4} {5} {6})",
                            escapedDomain, devicePath,
                            LispString.EscapedString(prop.Name, true), ValueTypes.DataHubType(prop.Name),
                            LispString.EscapedString("r", true), LispString.EscapedString("", true), 0));
                    }
                }

                foreach (PropertyInfo prop in typeof(FieldgateParams).GetProperties(PropertyFlags))
                {
                    string propertyName = LispString.EscapedString(prop.Name, true);
                    DataHubCommand(string.Format(@"(private_attribute {0} {1} {2} {3} {4} {5} {6})",
                        escapedDomain, paramsPath, propertyName, ValueTypes.DataHubType(prop.Name),
                        LispString.EscapedString("r", true), LispString.EscapedString("", true), 0));
                }



                // With a branch, the branch is instanced once under its own name; without one,
                // each device path is its own instance.
                if (!string.IsNullOrEmpty(spec.Branch))
                    DataHubCommand(string.Format(@"(instance {0} {1} {2})", escapedDomain, escapedBranch, escapedBranch));
                else
                    DataHubCommand(string.Format(@"(instance {0} {1} {2})", escapedDomain, devicePath, devicePath));

            }
        }

        /// <summary>
        /// Matches by CompareTargets rather than by reference and returns the first match, or null
        /// when none compares equal.
        /// </summary>
        FieldgateServerSpec FindSpecSameTarget(FieldgateSettings settings, FieldgateServerSpec spec)
        {
            foreach (FieldgateServerSpec testspec in settings.Servers)
                if (testspec.CompareTargets(spec) == 0)
                    return testspec;
            return null;
        }

        public void ChangeSettings(FieldgateSettings newSettings)
        {   
            List<FieldgateServerSpec> forKeeping = new List<FieldgateServerSpec>(), 
                forAdding = new List<FieldgateServerSpec>(),
                forRemoval = new List<FieldgateServerSpec>();
            Settings.CopyConfigFrom(newSettings);
            // The new refresh rate takes over at once; the poll at the end stands for this tick.
            TimeSpan period = new TimeSpan((long)(Settings.RefreshRate * 10000000));
            TickTimer.Change(period, period);


            // Existing servers with no target match in the new settings are queued for removal;
            // matched ones keep their object and take the new values through CopyFrom.
            foreach (FieldgateServerSpec spec in Settings.Servers)
            {
                FieldgateServerSpec copySpec = FindSpecSameTarget(newSettings, spec);
                if (copySpec == null)
                    forRemoval.Add(spec);
                else
                {
                    forKeeping.Add(spec);
                    spec.CopyFrom(copySpec);
                }
            }
            

            // All three lists are filled before any list is changed, so neither server list is
            // modified while it is being enumerated.
            foreach (FieldgateServerSpec spec in newSettings.Servers)
            {
                if (FindSpecSameTarget(Settings, spec) == null)
                    forAdding.Add(spec);
            }



            foreach (FieldgateServerSpec spec in forRemoval)
            {
                Settings.Servers.Remove(spec);
                // A removed server's last data is marked NotConnected, since no later poll will
                // write it.
                EmitDataSet(spec, spec.DataSet, PointQuality.NotConnected);
            }

            foreach (FieldgateServerSpec spec in forKeeping)
            {
                // "refresh" the data set in case the root has changed, but don't bother
                // if we're about to re-emit it.
                if (!spec.Enabled)
                    EmitDataSet(spec, spec.DataSet, PointQuality.NotConnected);
            }

            foreach (FieldgateServerSpec spec in forAdding)
            {
                // Added servers are first polled by the ProcessTimerTick call below.
                Settings.Servers.Add(spec);
            }


            SetThreadDetail();
            // Must be cleared before the poll below, which would otherwise skip every server.
            SettingsChangeRequested = false;
            ProcessTimerTick(null); // it's OK if this thread execution blocks because we're
                             // already in our own thread.

        }

        public void RequestTermination()
        {
            // set up so ignore all events, etc while terminating
            TerminationRequested = true;
            // Change(-1, -1) stops further callbacks without disposing the timer; OnTerminate
            // disposes it.
            if (TickTimer != null)
                TickTimer.Change(-1, -1);
            SetStatus("Terminating");

            // Each server's last data is marked NotConnected so clients do not keep showing old
            // values as good.
            foreach (FieldgateServerSpec spec in Settings.Servers)
            {
                EmitDataSet(spec, spec.DataSet, PointQuality.NotConnected);
                spec.LastReadSucceeded = false;
            }

            SelfTerminate();
        }

        public override void OnTerminate()
        {
            // clean up any resources or timers.
            if (TickTimer != null)
                TickTimer.Dispose();
            base.OnTerminate();
        }
    }
}
