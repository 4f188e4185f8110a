/*
 * Polls the configured Fieldgate servers on a timer and publishes their values as named data
 * points in a point cache, which LookupPoint serves to callers. ApplySettings or Reconnect creates
 * a System.Threading.Timer that fires first after two seconds and then every RefreshRate minutes.
 * Its callback only raises reloadPending; the Run loop checks that flag every 100 ms and does the
 * actual read on its own thread. Each read cycle queries every enabled server's data set and
 * writes status points plus one point per typed device value, or error status points if the query
 * throws. Reading uses the _settings and interval that ApplySettings stores.
 */
using System;
using System.Reflection;
using System.Threading;

using Valrotia;
using FieldgateDataPoints;
using Plugin_Fieldgate;

namespace FieldgatePolling
{
    /// <summary>
    /// A concrete Valrotia.ThreadClass for reading from FIELDGATE devices.
    /// </summary>
    internal class FieldgatePoller : Valrotia.ThreadClass
    {
        /// <summary>
        /// Written by every read cycle and read by LookupPoint, so point names built below are what
        /// callers look up.
        /// </summary>
        private PointCache<FieldgateDataPoint> _results;
        private FieldgateSettings _settings;

        private Timer _fieldgateTimer;
        /// <summary>
        /// Period in milliseconds, derived from RefreshRate in ApplySettings and reused as-is by
        /// Reconnect.
        /// </summary>
        private int _fieldgateTimerInterval;
        private bool _firstReadCycleCompleted;
        /// <summary>
        /// Keeps the Run loop alive: each pass copies it into IsRunning, so clearing it ends the
        /// loop after the current pass.
        /// </summary>
        private bool _testing;

        /// <summary>
        /// Set by the timer callback on a pool thread and cleared by Run before it reads, so one
        /// timer tick yields at most one read cycle.
        /// </summary>
        public bool reloadPending;

        /// <summary>
        /// The constructor.
        /// </summary>
        public FieldgatePoller()
        {
            _results = new PointCache<FieldgateDataPoint>();
        }

        /// <summary>
        /// Method to look up a point result.
        /// </summary>
        public override DataPoint LookupPoint(string name)
        {
            return _results.LookupPoint(name);
        }

        /// <summary>
        /// The thread's start method.
        /// </summary>
        public override void Run()
        {
            IsRunning = true;
            while (IsRunning)
            {
                // If _testing is false and no reload is pending, IsRunning stays false and the
                // while test ends the loop.
                IsRunning = _testing;

                if (reloadPending)
                {
                    // A pending reload forces one more pass even while shutting down, so a
                    // requested read is not dropped.
                    IsRunning = true;
                    reloadPending = false;
                    LogMessage(PluginRuntimeMessageType.Debug, "Beginning Fieldgate read cycle.");

                    // Read each enabled server
                    ReadAllServers();

                    if (_testing)
                        LogMessage(PluginRuntimeMessageType.Debug, "Data after read cycle: " + _results.Dump());

                    // Lets PushFieldgateData start resetting the timer period once data has been
                    // read at least once.
                    _firstReadCycleCompleted = true;
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
            IsRunning = false;
        }

        /// <summary>
        /// Reads synchronously on the caller's thread, without touching reloadPending or
        /// _firstReadCycleCompleted.
        /// </summary>
        void RunOnce()
        {
            ReadAllServers();
        }

        /// <summary>
        /// Push fresh data to the registers.
        /// </summary>
        /// <param name="state"></param>
        private void PushFieldgateData(object state)
        {
            // Runs on a thread-pool thread each time the timer fires, not on the polling thread.
            LogMessage(PluginRuntimeMessageType.Debug, "Fieldgate timer fired, firstRead=" + _firstReadCycleCompleted);

            // Once the first read cycle has been completed, keep the regular interval.
            if (_firstReadCycleCompleted)
            {
                // Restarts the countdown from this callback, so the next tick comes one full
                // interval later.
                _fieldgateTimer.Change(
                    _fieldgateTimerInterval,
                    _fieldgateTimerInterval);
            }

            // Only flags the work; Run picks it up within about 100 ms and does the read.
            reloadPending = true;

            if (IsRunning)
            {            
                LogMessage(PluginRuntimeMessageType.Debug, 
                    "Fieldgate state=IsRunning");
            }
            else
            {
                LogMessage(PluginRuntimeMessageType.Debug, 
                    "Fieldgate state=Terminating");
            }
        }

        /// <summary>
        /// Read all the configured servers in the settings block, just once.
        /// </summary>
        private void ReadAllServers()
        {
            // Disabled servers are skipped and keep their previously published points.
            foreach (FieldgateServerSpec server in _settings.Servers)
            {
                if (server.Enabled)
                {
                    LogMessage(PluginRuntimeMessageType.Debug,
                        "Read server " + server.Url);
                    ReadServer(server, server.DataSet);
                }
            }

            LogMessage(PluginRuntimeMessageType.Debug, "Fieldgate read cycle has completed.");
        }

        /// <summary>
        /// Read a server's complete data set, log any errors in the web request.
        /// </summary>
        /// <param name="spec">FieldgateServerSpec for this fieldgate</param>
        /// <param name="data">FieldgateData storage for this fieldgate</param>
        private void ReadServer(FieldgateServerSpec spec, FieldgateData data)
        {
            // Issue the query.
            try
            {
                LogMessage(PluginRuntimeMessageType.Debug,
                    "Querying " + spec.Url);

                // Any exception from the query, or from PushData below, lands in the catch, so
                // LastReadSucceeded can end false even after being set true here.
                data.Query();
                spec.LastReadSucceeded = true;

                PushData(spec, data, PointQuality.Good);

                LogMessage(PluginRuntimeMessageType.Debug,
                    "Query succeeded");
            }
            catch (Exception err)
            {
                spec.LastReadSucceeded = false;
                LogMessage(PluginRuntimeMessageType.Error, err.ToString());

                // On failure the same Enabled, Branch and LastRead names are rewritten, Status
                // becomes "ERROR" and the exception text goes to LastError; device points keep
                // their last values.
                _results.ProduceDataPoint(
                    "Fieldgate/Enabled/" + spec.Url, spec.Enabled);
                _results.ProduceDataPoint(
                    "Fieldgate/Branch/" + spec.Url, spec.Branch);
                _results.ProduceDataPoint(
                    "Fieldgate/Status/" + spec.Url, "ERROR");
                _results.ProduceDataPoint(
                    "Fieldgate/LastRead/" + spec.Url, DateTime.Now);
                _results.ProduceDataPoint(
                    "Fieldgate/LastError/" + spec.Url, err.ToString());
            }
        }

        /// <summary>
        /// Transfer the data from one poll cycle into the core.
        /// </summary>
        /// <param name="spec">FieldgateServerSpec for this fieldgate</param>
        /// <param name="data">FieldgateData storage for this fieldgate</param>
        /// <param name="quality">Quality of the transferred data</param>
        private void PushData(FieldgateServerSpec spec, FieldgateData data, PointQuality quality)
        {
            string serverName;
            string domainPropertyName;

            FieldgateDevice deviceData;

            // Every point name for this server is keyed by its Url, e.g. "Fieldgate/Status/"
            // followed by the Url.
            serverName = spec.Url;

            _results.ProduceDataPoint(
                "Fieldgate/Enabled/" + serverName, spec.Enabled);
            _results.ProduceDataPoint(
                "Fieldgate/Branch/" + serverName, spec.Branch);
            _results.ProduceDataPoint(
                "Fieldgate/Status/" + serverName, "OK");
            _results.ProduceDataPoint(
                "Fieldgate/LastRead/" + serverName, DateTime.Now);

            // Device values are read from spec.Devices, keyed by device name, to build names like
            // "<Url>/<deviceKey>/<property>".
            foreach (string deviceKey in spec.Devices.Keys)
            {
                deviceData = spec.Devices[deviceKey];

                domainPropertyName = spec.Url + "/" + deviceKey;

                // transfer any attributes on the device itself
                foreach (string propertyName in deviceData)
                {
                    string setName;
                    string typeName;

                    // Parentheses are flattened for the point name, e.g. "Temp(1)" becomes
                    // "Temp_1"; the original name is still used for the type lookup and the value.
                    setName = propertyName.Replace("(","_").Replace(")","");
                    // Returns "Null" for names missing from the ValueTypes table, so only listed
                    // properties are published.
                    typeName = ValueTypes.DataHubType(propertyName);

                    if (deviceData[propertyName] != null &&
                        typeName != "Null")
                    {
                        DataPoint point = _results.ProduceDataPoint(
                            domainPropertyName + "/" + setName,
                            deviceData[propertyName]);

                        // Maps the one-letter code from DataHubType to the ValueType label stored
                        // on the point.
                        switch (typeName)
                        {
                            case "B":
                                point.PropertyTable.AddPropertyValue("ValueType", "Boolean");
                                break;
                            case "I":
                                point.PropertyTable.AddPropertyValue("ValueType", "Int32");
                                break;
                            case "R":
                                point.PropertyTable.AddPropertyValue("ValueType", "Float");
                                break;
                            case "S":
                                point.PropertyTable.AddPropertyValue("ValueType", "String");
                                break;
                            default :
                                point.PropertyTable.AddPropertyValue("ValueType", "Unknown");
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Safely accesses a PropertyInfo to a specified object.
        /// </summary>
        /// <param name="propertyInfo">Property to read</param>
        /// <param name="obj">Object to read from</param>
        /// <returns>Property value, or null if the property access fails</returns>
        private object TryGetPropertyValue(PropertyInfo propertyInfo, object obj)
        {
            object result;

            try
            {
                // Indexer properties throw here because no index arguments are passed; the catch
                // turns that, and any getter exception, into null.
                result = propertyInfo.GetValue(obj, null);
                return result;
            }
            catch (Exception)
            {
                // Callers cannot tell a failed read from a property whose value is null; both are
                // skipped.
                return null;
            }
        }

        /// <summary>
        /// Configure data points from a database record.
        /// </summary>
        /// <param name="spec">FieldgateServerSpec for this fieldgate</param>
        /// <param name="data">FieldgateData storage for this fieldgate</param>
        private void ProvisionDevices(FieldgateServerSpec spec, FieldgateData data)
        {
            foreach (string deviceKey in spec.Devices.Keys)
            {
                FieldgateDevice deviceData;
                deviceData = spec.Devices[deviceKey];
                // Each device is published with Good quality.
                ProvisionDevice(spec, deviceData, PointQuality.Good);
            }
        }

        /// <summary>
        /// Provision a single device.
        /// </summary>
        /// <param name="spec">FieldgateServerSpec for this fieldgate</param>
        /// <param name="device">FieldgateDevice to provision</param>
        /// <param name="quality">Quality of the provisioned data</param>
        private void ProvisionDevice(FieldgateServerSpec spec, FieldgateDevice device, PointQuality quality)
        {
            PropertyInfo[] allProperties;
            PropertyInfo propertyInfo;
            int i;

            string deviceKey = null;
            string domainPropertyName;

            // Recovers the device's key by reference identity; if the same object is stored under
            // several keys the last one wins, and if none matches deviceKey stays null and the
            // name gets an empty segment, e.g. "<Url>//Name".
            foreach (string key in spec.Devices.Keys)
            {
                if (object.ReferenceEquals(spec.Devices[key], device))
                    deviceKey = key;
            }

            // Iterate over all available record types, i.e. device types, i.e. Oven_Control, 
            // Brick_Furnace, "Profile_Editor."
            allProperties = device.GetType().GetProperties();

            for (i = 0; i < allProperties.Length; ++i)
            {
                propertyInfo = allProperties[i];

                object propertyValue = TryGetPropertyValue(propertyInfo, device);

                if (propertyValue != null)
                {
                    domainPropertyName = 
                        spec.Url + "/" + deviceKey + "/" + propertyInfo.Name;

                    DataPoint dp = _results.ProduceDataPoint(
                        domainPropertyName, propertyValue);

                    // Boxed values are tested by exact type; a boxed double or long falls through
                    // to "Unknown". The labels differ from PushData's, e.g. "Integer" here against
                    // "Int32" there.
                    if (propertyValue is short)
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "Short");
                    }
                    else if (propertyValue is int)
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "Integer");
                    }
                    else if (propertyValue is float)
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "Float");
                    }
                    else if (propertyValue is bool)
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "Boolean");
                    }
                    else if (propertyValue is string)
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "String");
                    }
                    else
                    {
                        dp.PropertyTable.AddPropertyValue("ValueType", "Unknown");
                    }

                    LogMessage(PluginRuntimeMessageType.Debug,
                        "Provisioned " + domainPropertyName + ", value "
                        + dp.ToString());
                }
            }
        }

        /// <summary>
        /// Synchronized update of the fieldgate servers from core settings into the local thread.
        /// </summary>
        public void ApplySettings(FieldgateSettings settings)
        {
            // Stored before the thread is checked so the next read cycle uses the new server list.
            _settings = settings;

            // A live thread is stopped and its old timer disposed so only one timer keeps raising
            // reloads.
            if (IsAlive == true)
            {
                _testing = false;

                IsRunning = false;

                if (_fieldgateTimer != null)
                {
                    _fieldgateTimer.Dispose();
                }
            }

            _testing = true;

            // Minutes to milliseconds, truncated by the cast: a RefreshRate of 1.5 gives 90000 ms,
            // 1 gives 60000 ms.
            _fieldgateTimerInterval = (int)(settings.RefreshRate * 60 * 1000);
            // The first tick comes after 2000 ms regardless of the interval, giving an early first
            // read.
            _fieldgateTimer = new Timer(new TimerCallback(PushFieldgateData), null,
                2000, _fieldgateTimerInterval);
        }
        /// <summary>
        /// (re)Start the thread.
        /// </summary>
        public void Reconnect()
        {
            // Clearing this stops PushFieldgateData from resetting the period until a new read
            // cycle completes.
            this._firstReadCycleCompleted = false;
            this._testing = false;

            IsRunning = false;

            if (_fieldgateTimer != null)
            {
                _fieldgateTimer.Dispose();
            }

            this._testing = true;

            // Reuses the interval set by the last ApplySettings; settings are not reread here.
            _fieldgateTimer = new Timer(new TimerCallback(PushFieldgateData), null,
                2000, _fieldgateTimerInterval);
        }

        /// <summary>
        /// Shut the thread down.
        /// </summary>
        public override void OnTerminate()
        {
            // Clearing _testing before IsRunning ensures Run's next pass does not set itself
            // running again unless a reload is pending.
            this._testing = false;

            IsRunning = false;

            if (_fieldgateTimer != null)
            {
                _fieldgateTimer.Dispose();
            }
        }
    }
}
