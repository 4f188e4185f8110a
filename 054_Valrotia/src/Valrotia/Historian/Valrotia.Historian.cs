/*
 * Connects the Data Hub to one external historian and writes point values to it. Run reads a copy
 * of the connection settings, checks the historian type and its license, creates the client,
 * registers the configured points and starts a periodic timer. Point changes go through
 * OnPointChange and BufferPoint, where a duplicate filter and an optional DataConditioner decide
 * what enters WaitingPoints. Each timer tick, or a nearly full buffer, drains WaitingPoints
 * through WriteWaitingPointsWorker into WriteToHistorian, which writes the batch in chunks under a
 * one-slot semaphore; when forwarding is enabled, each tick also pulls a chunk from another
 * historian thread, writes it and acknowledges a checkpoint. OnCommand answers Lisp-style text
 * commands for history queries and forwarding, and a static list of running instances lets these
 * commands find other connections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Valrotia.Historian
{
    /// <summary>
    /// Each instance serves one historian connection. Run sets up the state that every later method
    /// uses, and OnTerminate tears it down and stops the timer.
    /// </summary>
    public class HistorianThread : ThreadClass
    {
        /// <summary>
        /// Shared by all instances and locked on itself at every access. Run adds the instance and
        /// OnTerminate removes it; GetReadThread and GetThreadByLabel search it in insertion order
        /// and skip terminated threads.
        /// </summary>
        private static List<HistorianThread> RunningThreads = new List<HistorianThread>();
        /// <summary>
        /// Set only by OnTerminate. It is read through the Terminating property, which also reports
        /// true once the base class marks the thread terminated.
        /// </summary>
        private bool _Terminating;
        /// <summary>
        /// Taken from the launch argument in Run.
        /// </summary>
        public PluginClass MainThread { get; protected set; }
        /// <summary>
        /// Holds the HistorianDataPoint objects. Point lookups, LastHistorizedValue updates and the
        /// SendAllPoints fallback all go through this model.
        /// </summary>
        public DataModel<HistorianDataPoint> Model { get; set; }
        /// <summary>
        /// Calls WriteTimerTick every AccumulationMs. It is pushed back after early writes and
        /// disposed in OnTerminate.
        /// </summary>
        private DriftlessTimer WriteTimer { get; set; }
        /// <summary>
        /// 0 means no write worker is running and 1 means one holds the write. WriteWaitingPoints
        /// claims it with Interlocked.Exchange and the worker's finally releases it. OnTerminate
        /// leaves it at 1, so no later write can start.
        /// </summary>
        private int WriteTimerInterlock = 0;
        /// <summary>
        /// Serializes WriteTimer.Change in the worker against the timer's disposal in OnTerminate,
        /// so a timer is never rescheduled after it has been disposed and set to null.
        /// </summary>
        private object WriteTimerLock = new object();
        /// <summary>
        /// When set, Run asks the client to create this database, and Log uses the name as its log
        /// prefix.
        /// </summary>
        public string Database { get; private set; }
        /// <summary>Number of PointVQT waiting to be written</summary>
        public int WaitingPointCount
        {
            get
            {
                // WaitingPoints is null until Run creates it, so the count reads 0 before the
                // thread starts.
                if (WaitingPoints != null)
                {
                    return WaitingPoints.Count;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Values waiting for the next write. The list is its own lock object in BufferPoints,
        /// BufferPoint and the worker, which swaps its contents out under that lock.
        /// </summary>
        List<PointVQT> WaitingPoints;
        /// <summary>
        /// Created in Run from the historian type and settings. It is used for every write, query
        /// and forwarding call.
        /// </summary>
        public IHistorian HistorianClient;
        /// <summary>
        /// Assigned from the launch argument and then replaced by its Copy(). AddPoint adds point
        /// names to the Settings of this object.
        /// </summary>
        public IHistorianConnection HistorianConnection;
        /// <summary>
        /// Timer period in milliseconds. Run turns any value of 0 or less into 100, so it is always
        /// positive after setup.
        /// </summary>
        private int AccumulationMs;
        /// <summary>
        /// Used in three places: as the chunk size in WriteToHistorian, as the 90% threshold for
        /// early writes in BufferPoint, and as the cap on values kept after a failed write. A value
        /// below 1 puts the whole batch in one chunk.
        /// </summary>
        private int MaxBufferedValues;
        private PointRegistrar Registrar;
        /// <summary>
        /// When true, Run registers no points and OnPointChange buffers nothing. Data comes only
        /// from WriteForwardingPoints.
        /// </summary>
        private bool EnableForwarding;
        /// <summary>
        /// A read-only connection makes WriteToHistorian report every point as written without
        /// sending any of them.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        
        /// <summary>
        /// Used with an enabled conditioner: each write then carries a value for every registered
        /// point, not only the changed ones.
        /// </summary>
        private bool SendAllPoints;
        /// <summary>
        /// With SendAllPoints, every value in a batch gets the write time as its timestamp.
        /// </summary>
        private bool TimestampSnapshot;
        /// <summary>
        /// Sorts each batch by timestamp before writing. It is also passed to the conditioner.
        /// </summary>
        private bool IsSorted;
        /// <summary>
        /// Built in Run from the accumulation settings. When enabled, it holds values back until
        /// they are ready, and the worker and BufferPoint collect them from it.
        /// </summary>
        private DataConditioner Conditioner;
        private bool LogWrites;
        private string NamePattern;
        private string NameReplacement;
        /// <summary>
        /// Built only when both NamePattern and NameReplacement are non-blank. Null means point
        /// names are written and queried unchanged.
        /// </summary>
        private Regex NameRegex;

        /// <summary>
        /// Also true after the base class marks the thread terminated, so the worker stops even if
        /// OnTerminate has not yet set the flag.
        /// </summary>
        private bool Terminating
        {
            get
            {
                return _Terminating || IsTerminated;
            }
            set
            {
                _Terminating = value;
            }
        }
        public HistorianThread()
        {
        }

        /// <summary>
        /// The order matters: the settings copy, Model and WaitingPoints must exist before points
        /// are registered and buffered, and the timer starts last. If the historian type is unknown
        /// or no license can be acquired, Run logs and returns before the client, conditioner and
        /// timer are created. By then the thread is already in RunningThreads.
        /// </summary>
        public override void Run()
        {
            base.Run();

            Registrar = new PointRegistrar(this, "External Historian");
            MainThread = Argument.MainThread;

            HistorianConnection = Argument.ConnectionConfig as IHistorianConnection;
            // From here on, every setting is read from the copy returned by Copy().
            HistorianConnection = HistorianConnection.Copy();
            var settings = HistorianConnection.Settings;
            Model = new DataModel<HistorianDataPoint>(this);

            WaitingPoints = new List<PointVQT>();
            // Read before registration, because it decides whether any points are registered at
            // all.
            EnableForwarding = HistorianConnection.Settings.GetBoolean("EnableForwarding");

            // add ourselves to the running list
            lock (RunningThreads)
            {
                // The instance joins the list before the type and license checks, so a thread that
                // stops at those checks can still be found by GetThreadByLabel.
                RunningThreads.Add(this);
            }

            // verify plugin and license
            var historianType = settings.HistorianType;
            // Matches on the type Id from the settings. The returned descriptor supplies the
            // display name and the license key.
            var pluginType = Historian.GetHistorianTypes(true)
                .FirstOrDefault(x => x.Id == settings.HistorianType);
            Database = settings.GetString("Database");
            IsReadOnly = settings.GetBoolean("ReadOnly");
            if (pluginType == null)
            {
                Log(LogLevel.DHTL_ERROR, "External historian type {0} not found", settings.HistorianType);
                return;
            }
            else if (!PluginClassInstance.HaveNodeLicense(pluginType.LicenseKey))
            {
                // Attempted only when the node does not already hold a license for this key.
                if (!AcquireLicense(pluginType.LicenseKey))
                {
                    Log(LogLevel.DHTL_ERROR, "No available license of type {0}", pluginType.LicenseKey);
                    return;
                }
            }
            // Replaces the configured Id with the plugin's display name for the description, type
            // name and status.
            historianType = pluginType.Name;
            SetDescription(string.Format("Historian: {0}: {1} points", historianType, settings.Points.Count));
            SetTypeName(historianType ?? "");
            SetLabel(settings.Label);

            UpdateStatus("Running");

            // connect to external historian
            HistorianClient = Historian.Create(this, settings.HistorianType, settings);

            // CreateDatabase is async void, so Run continues at once while the database request is
            // still pending.
            if (!string.IsNullOrEmpty(Database))
            {
                // Uses HistorianClient
                CreateDatabase(Database);
            }

            // Increase our queue size to help avoid data gaps while historizing (bug 1453)
            Callbacks.SetPointQueueDepth(60);
            // The settings return a wider integer that is cast to int here. Both values are
            // checked further down (AccumulationMs) or in SetMaxBufferedValues.
            AccumulationMs = (int)settings.GetInt("AccumulationMs");
            MaxBufferedValues = (int)settings.GetInt("MaxBufferedValues");
            LogWrites = settings.GetBoolean("LogWrites");

            NamePattern = settings.GetString("NamePattern");
            NameReplacement = settings.GetString("NameReplacement");
            // Both strings must be non-blank. A pattern alone, or a replacement alone, leaves name
            // mapping off.
            if (!string.IsNullOrWhiteSpace(NamePattern) && !string.IsNullOrWhiteSpace(NameReplacement))
            {
                NameRegex = new Regex(NamePattern);
            }

            // Example: a configured AccumulationMs of 0 or -5 becomes 100 ms.
            if (AccumulationMs <= 0)
            {
                AccumulationMs = 100;
            }

            AccumulationTypes conditionerMode = settings.GetEnum<AccumulationTypes>("AccumulationType");
            // CombineInterval is read in milliseconds.
            TimeSpan combineInterval = TimeSpan.FromMilliseconds(settings.GetInt("CombineInterval"));
            bool ignoreBadQuality = settings.GetBoolean("IgnoreBadQuality");
            bool setSamplingEnabled = settings.GetBoolean("SamplingEnabled");
            IsSorted = settings.GetBoolean("IsSorted");
            SendAllPoints = settings.GetBoolean("SendAllPoints");
            TimestampSnapshot = settings.GetBoolean("TimestampSnapshot");

            // SendAllPoints and IsSorted are passed to the conditioner as well as kept locally, so
            // the conditioner and the worker follow the same settings.
            Conditioner = new DataConditioner(conditionerMode, combineInterval, setSamplingEnabled, IsSorted, ignoreBadQuality, SendAllPoints);

            // With forwarding on, no points are registered and no initial values are buffered.
            if (!EnableForwarding)
            {
                // register all points we'll historize
                foreach (var pointname in HistorianClient.Settings.Points)
                {
                    // The second argument is true in every RegisterPoint and ProcessPoint call in
                    // this class.
                    var point = Registrar.RegisterPoint(pointname, true); // 3353: we want to collect all point values!!!
                    if (point != null)
                    {
                        // NOTE: this will not queue the point shortly after the thread is launched
                        //       since it will not have been initialized.
                        BufferPoint(point as HistorianDataPoint);
                    }
                }
            }
            // Always true, because the fallback above makes AccumulationMs positive.
            if (AccumulationMs > 0)
            {
                // The first tick comes after one period, and later ticks repeat at the same
                // interval.
                WriteTimer = new DriftlessTimer(AccumulationMs, AccumulationMs, WriteTimerTick);
                WriteTimer.Start();
            }

            Log(LogLevel.DHTL_INFO, "Thread started");
        }

        /// <summary>
        /// Values of 0 or less are ignored, so the limit keeps its previous value.
        /// </summary>
        public void SetMaxBufferedValues(int max)
        {
            if (max > 0)
            {
                MaxBufferedValues = max;
            }
        }
        /// <summary>
        /// Sets this thread's own status, then looks up a public SetStatus method on the plugin
        /// instance by reflection. If one exists, it is called on the mainline, not awaited, with
        /// the connection Id and the status text.
        /// </summary>
        public void UpdateStatus(string status)
        {
            SetStatus(status);
            var setstatus = PluginClassInstance.GetType().GetMethod("SetStatus");
            if (setstatus != null)
            {
                PluginClassInstance.RunInMainlineAsync(() =>

                {
                    setstatus.Invoke(PluginClassInstance, new object[] { HistorianConnection.Id, status });
                }
                );
            }
        }

        /// <summary>
        /// The message is formatted first and then prefixed with the historian type and the
        /// database name, or the connection label when no database is set. Example: type X,
        /// database "plant", format "{0} points" with 5 gives "[X: plant]: 5 points", with trailing
        /// whitespace trimmed.
        /// </summary>
        public void Log(LogLevel level, string format, params object[] args)
        {
            var dbname = Database;
            if (string.IsNullOrEmpty(dbname))
            {
                dbname = HistorianConnection.Settings.GetString("Label");
            }
            string message = string.Format("[{0}: {1}]: {2}", HistorianConnection?.HistorianType, dbname, string.Format(format, args));
            DataHubLog(LogFacility.DHF_GENERAL, level, message.TrimEnd());
        }

        public void Log(LogLevel level, string message)
        {
            // The message is passed as an argument, not as the format, so braces inside it are not
            // read as placeholders.
            Log(level, "{0}", message);
        }

        public override DataPoint LookupExistingPoint(string name)
        {
            // LookupExistingPoint and LookupOrCreatePoint both hand the request to Model, so every
            // point this thread sees is a HistorianDataPoint.
            return Model.LookupPoint(name);
        }

        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            return Model.LookupOrCreatePoint(name, referencePoints);
        }
        /// <summary>
        /// Returns the first running, non-terminated instance whose connection is a read
        /// connection, in the order threads started, or null if there is none.
        /// </summary>
        public static HistorianThread GetReadThread()
        {
            lock (RunningThreads)
            {
                // The LINQ query is evaluated inside the lock by FirstOrDefault, so the list
                // cannot change while it is searched.
                return (from l in RunningThreads where l.HistorianConnection.IsReadConnection && l.IsTerminated == false select l).FirstOrDefault();
            }
        }

        public static HistorianThread GetThreadByLabel(string label)
        {
            lock (RunningThreads)
            {
                // Labels are compared with ordinal string equality. If more than one thread has
                // the label, the first one started wins.
                return (from l in RunningThreads where l.HistorianConnection.Label == label && l.IsTerminated == false select l).FirstOrDefault();
            }
        }


        /// <summary>
        /// async void: CreateDatabase is not awaited in Run, and any failure is logged here.
        /// The retention is 14 days.
        /// </summary>
        protected async void CreateDatabase(string name)
        {
            try
            {
                await HistorianClient.CreateDatabase(name, new TimeSpan(14, 0, 0, 0));
            }
            catch (Exception e)
            {
                // Only the exception's own message is logged here; inner exceptions are not
                // included.
                Log(LogLevel.DHTL_ERROR, "Could not create database {0}: {1}", name, e.Message);
            }
        }

        /// <summary>
        /// Runs a timer-style write only when something is buffered. It goes through
        /// WriteWaitingPoints, so the same thread and interlock rules apply.
        /// </summary>
        protected void Flush() {
            if (WaitingPointCount > 0)
            {
                WriteTimerTick(this);
            }
        }

        /// <summary>
        /// One slot, so only one WriteToHistorian call writes at a time, whether it comes from the
        /// timer, an early write, forwarding or WritePointsImmediately.
        /// </summary>
        readonly SemaphoreSlim WriteSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Cancelled in OnTerminate, so a writer waiting for the semaphore stops waiting, and a
        /// writer between chunks stops after the current chunk.
        /// </summary>
        readonly CancellationTokenSource WriteSemaphoreTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Records the managed thread id that last acquired WriteSemaphore.
        /// </summary>
        int SemaphoreThread;

        /// <summary>
        /// Timer callback. Passing true tells the worker not to push the timer back.
        /// </summary>
        void WriteTimerTick(object state)
        {
            WriteWaitingPoints(true);
        }

        /// <summary>
        /// Returns false only when a previous value exists, the type is unchanged, and the INT64,
        /// REAL or STRING value equals the last written one. Other types, a type change or no
        /// previous value all count as a change. Example: REAL 3.5 after a written 3.5 returns
        /// false.
        /// </summary>
        bool IsSignificantValueChange(HistorianDataPoint point)
        {
            bool write = true;
            if (point.LastWrittenValue != null && point.ValueType == point.LastWrittenValue.ValueType)
            {
                switch (point.ValueType)
                {
                    case PointType.INT64:
                        if (point.IntVal == point.LastWrittenValue.IntVal) { write = false; }
                        break;
                    case PointType.REAL:
                        if (point.DblVal == point.LastWrittenValue.DblVal) { write = false; }
                        break;
                    case PointType.STRING:
                        if (point.StrVal == point.LastWrittenValue.StrVal) { write = false; }
                        break;
                    default:
                        break;
                }
            }
            return write;
        }
        /// <summary>
        /// Values are compared only when the timestamp and quality both match the last written
        /// value. Example: value 10 with a new timestamp is written even if the last value was also
        /// 10; only an exact repeat of value, time and quality is dropped.
        /// </summary>
        bool IsSignificantChange(HistorianDataPoint point)
        {
            bool write = true;
            // dont write exact duplicates
            if (point.LastWrittenValue != null && point.LastWrittenValue.Timestamp == point.Timestamp && point.Quality == point.LastWrittenValue.Quality)
            {
                write = IsSignificantValueChange(point);
            }
            return write;
        }
        /// <summary>
        /// Writes directly, bypassing WaitingPoints, the conditioner and the duplicate filter.
        /// Returns true only when every point was written; an empty sequence returns false and logs
        /// at debug level.
        /// </summary>
        public async Task<bool> WritePointsImmediately(IEnumerable<PointVQT> points)
        {
            bool success = false;

            // Count() and ToList() each enumerate the sequence, so a lazy source is enumerated
            // twice.
            if (points.Count() > 0)
            {
                List<PointVQT> pointList = points.ToList();
                int written = await WriteToHistorian(pointList);
                if (written == pointList.Count)
                {
                    success = true;
                }
                else
                {
                    Log(LogLevel.DHTL_WARNING, "Could not write all points: {0} requested, {1} writtten", pointList.Count, written);
                }
            }
            else
            {
                Log(LogLevel.DHTL_DEBUG, "Write requested with 0 points");
            }

            return success;
        }

        /// <summary>
        /// Appends values as given, with no duplicate check and no conditioning, then asks for an
        /// early write. Always returns true, even when the write is not started from this thread.
        /// </summary>
        public bool BufferPoints(IEnumerable<PointVQT> points)
        {
            lock (WaitingPoints)
            {
                WaitingPoints.AddRange(points);
            }
            WriteWaitingPoints(false);
            return true;
        }
        /// <summary>
        /// Buffers one point's current value when it has one and differs from the last written
        /// value.
        /// </summary>
        private void BufferPoint(HistorianDataPoint point)
        {
            int waitingPointsCount = 0;
            if (point.HasValue && IsSignificantChange(point))
            {
                lock (WaitingPoints)
                {
                    PointVQT newPoint = new PointVQT(point);
                    // With the conditioner on, LastWrittenValue moves only when the conditioner
                    // accepts the value. In automatic mode, only this point's ready values are
                    // moved into the buffer; in manual mode they stay in the conditioner until the
                    // worker collects them.
                    if (Conditioner.IsEnabled)
                    {
                        if (Conditioner.Add(newPoint))
                        {
                            point.LastWrittenValue = newPoint;
                        }
                        if(!Conditioner.IsManual)
                            WaitingPoints.AddRange(Conditioner.GetReadyValues(point.FullName));
                    }
                    else
                    {
                        point.LastWrittenValue = newPoint;
                        WaitingPoints.Add(newPoint);
                    }
                    // The count is read while the lock is still held, so the threshold check below
                    // sees a consistent value.
                    waitingPointsCount = WaitingPoints.Count;
                }
                // Example: with MaxBufferedValues 1000, an early write starts once more than 900
                // values wait, unless the last failed write left the buffer saturated.
                if (waitingPointsCount > MaxBufferedValues * 0.90 && !IsSaturated)
                {
                    // need to transfer on a different thread
                    if (Thread.CurrentThread.ManagedThreadId == ThreadID)
                    {
                        Task.Run(() => { WriteWaitingPoints(false); });
                            
                    }
                    else
                    {
                        WriteWaitingPoints(false);
                    }
                }
            }
        }

        /// <summary>
        /// Set by the worker when a failed batch had to be cut down to MaxBufferedValues, and
        /// cleared by the next fully successful batch. While set, BufferPoint starts no early
        /// writes.
        /// </summary>
        public bool IsSaturated
        {
            get;
            private set;
        }

        public bool IsNameMapping
        {
            get
            {
                return NameRegex != null;
            }
        }

        /// <summary>
        /// Only the caller that moves WriteTimerInterlock from 0 to 1 runs the worker. Calls on the
        /// thread's own thread, and calls made while a write is running, return at once and leave
        /// their values buffered for the next call.
        /// </summary>
        private void WriteWaitingPoints(bool isTimerTick)
        {
            if (Thread.CurrentThread.ManagedThreadId != ThreadID)
            {
                if (Interlocked.Exchange(ref WriteTimerInterlock, 1) == 0)
                {
                    WriteWaitingPointsWorker(isTimerTick);
                }
            }
        }
        
        /// <summary>
        /// async void: the caller gets control back at the first await, and the interlock stays at
        /// 1 until the finally block runs after the write.
        /// </summary>
        async void WriteWaitingPointsWorker(bool isTimerTick)
        {
            bool success = false;
            int writtenCount = 0;
            List<PointVQT> points = null;

            Stopwatch sw = new Stopwatch();
            sw.Start();
            
            // This return comes before the try, so the interlock is not released and no further
            // write starts, the same state OnTerminate sets.
            if (Terminating)
            {
                // ignore
                return;
            }

            // An early write pushes the next tick a full period away, so a tick does not follow
            // right behind with an almost empty batch.
            if (!isTimerTick)
            {
                if (AccumulationMs > 0)
                {
                    lock (WriteTimerLock)
                    {
                        WriteTimer?.Change(AccumulationMs, AccumulationMs);
                    }
                }
            }

            try
            {
                // The buffer is copied and cleared under the lock, so values buffered during the
                // write go into the emptied list and are not lost.
                lock (WaitingPoints)
                {
                    points = new List<PointVQT>(WaitingPoints);
                    WaitingPoints.Clear();
                }
                if (Conditioner.IsEnabled && SendAllPoints)
                {
                    // For each point name, only the newest ready conditioner value is sent; when
                    // timestamps tie, Aggregate keeps the later element.
                    var groups = Conditioner.GetReadyValues(true).GroupBy(x => x.Name);
                    foreach (var item in groups)
                    {
                        PointVQT newest = item.Aggregate((x, y) => x.Timestamp > y.Timestamp ? x : y);
                        points.Add(newest);
                    }
                    // Registered points with no value in the batch get their last historized
                    // value, or else their last written value, so every registered point with
                    // either value appears at least once.
                    foreach (var name in Registrar.RegisteredPointNames.Except(points.Select(x => x.Name)))
                    {
                        var pointObj = Model.LookupPoint(name); 
                        var point = (pointObj?.LastHistorizedValue ?? pointObj?.LastWrittenValue);
                        if(point != null)
                            points.Add(point);
                    }
                    if (TimestampSnapshot)
                    {
                        // Timestamps are stored as OLE Automation dates, so the current UTC time
                        // is converted the same way.
                        double now = DateTimeHelper.ToOADatePrecise(DateTime.UtcNow);
                        points.ForEach(x => x.Timestamp = now);
                    }
                }
                if (points.Count > 0)
                {
                    if(IsSorted)
                        points.Sort((x, y) => Math.Sign(x.Timestamp - y.Timestamp));
                    // writtenCount keeps the length of the written prefix for the finally block,
                    // even if an exception is thrown later.
                    int count = await WriteToHistorian(points);
                    writtenCount = count;
                    if (count == points.Count)
                    {
                        success = true;
                    }
                }
                // Cleared before each forwarding pass, so a reset reported by
                // ResetForwardingCheckpoint stays visible only until the next write.
                ForwardingIndexWasReset = false;
                await WriteForwardingPoints();
            }
            catch (Exception e)
            {
                // Joins the outer message with each inner exception's message. Example: "A" with
                // inner "B" logs "A: B".
                string message = e.Message;
                e = e.InnerException;
                while (e != null)
                {
                    message += ": " + e.Message;
                    e = e.InnerException;
                }
                Log(LogLevel.DHTL_ERROR, message);
            }
            finally
            {
                // WriteToHistorian writes chunks in order and stops at the first failure, so the
                // unwritten values are the tail. Example: 250 points with 100 written requeues the
                // last 150.
                IEnumerable<PointVQT> toKeep = points.Skip(writtenCount);
                if (success)
                {
                    IsSaturated = false;
                }
                else if (!success && points.Count > 0)
                {
                    // The re-added values are appended after anything buffered during the write,
                    // so they can follow newer values unless IsSorted reorders the next batch.
                    if(points.Count - writtenCount > MaxBufferedValues)
                    {
                        // When the unwritten part of a failed batch is larger than
                        // MaxBufferedValues, only the newest MaxBufferedValues points are kept. Example: 1200 points with a limit of
                        // 1000 skips the oldest 200. IsSaturated then stops BufferPoint from
                        // starting early writes until a write succeeds.
                        toKeep = points.Skip(points.Count - MaxBufferedValues);
                        IsSaturated = true;
                    }

                    lock (WaitingPoints)
                    {
                        WaitingPoints.AddRange(toKeep);
                    }
                }

                // Released in finally, so an exception during the write does not block later
                // ticks.
                Interlocked.Exchange(ref WriteTimerInterlock, 0);
            }
            sw.Stop();
            // Example: with a 1000 ms interval, a batch that took 1600 ms exceeds the 1500 ms
            // limit and logs the warning.
            if (sw.ElapsedMilliseconds > AccumulationMs * 1.5)
            {
                Log(LogLevel.DHTL_WARNING, "Data is arriving faster than it can be written: {0} seconds of data took {1} seconds to write",
                    AccumulationMs / 1000.0, sw.ElapsedMilliseconds / 1000.0);
            }
        }

        /// <summary>
        /// Reports the result of the last ResetForwardingCheckpoint until the worker clears it at
        /// the start of the next forwarding pass.
        /// </summary>
        public bool ForwardingIndexWasReset { get; private set; }

        public bool ResetForwardingCheckpoint(string uniqueId, string forwardingStrategy, string checkPoint)
        {
            // Set to true during the client call, then replaced with the call's result.
            ForwardingIndexWasReset = true;
            bool wasReset = HistorianClient.ResetForwardingCheckpoint(uniqueId, forwardingStrategy, checkPoint);
            ForwardingIndexWasReset = wasReset;
            return wasReset;
        }

        /// <summary>
        /// Unknown tries Int64 first and then DateTime. An unspecified DateTime is treated as UTC,
        /// and the result uses the round-trip "O" format. Example: 42L gives "42". Any other
        /// combination of type and value gives null.
        /// </summary>
        public static string IndexToString(IndexType indexType, object index)
        {
            if (indexType == IndexType.Integer || indexType == IndexType.Unknown)
            {
                if (index is Int64)
                {
                    return ((Int64)index).ToString();
                }
            }
            if (indexType == IndexType.DateTime || indexType == IndexType.Unknown)
            {
                if (index is DateTime)
                {
                    var dt = (DateTime)index;
                    if (dt.Kind == DateTimeKind.Unspecified) dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                    dt = dt.ToUniversalTime();
                    var dtstring = dt.ToString("O"); // ISO 8601
                    return dtstring;
                }
            }
            return null;
        }

        /// <summary>
        /// The inverse of IndexToString. With Unknown, integer parsing comes first, so "42" becomes
        /// an Int64, not a date. DateTime.TryParse uses the current culture, and unspecified
        /// results are taken as UTC. Returns null when nothing parses.
        /// </summary>
        public static object StringToIndex(IndexType indexType, string s)
        {
            DateTime dateTime;
            if (indexType == IndexType.Integer || indexType == IndexType.Unknown)
            {
                Int64 i64;
                if(Int64.TryParse(s, out i64))
                {
                    return i64;
                }
            }
            if (indexType == IndexType.DateTime || indexType == IndexType.Unknown)
            {
                if (DateTime.TryParse(s, out dateTime))
                {
                    if (dateTime.Kind == DateTimeKind.Unspecified) dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    dateTime = dateTime.ToUniversalTime();
                    return dateTime;
                }
            }
            return null;
        }

        /// <summary>
        /// Moves a checkpoint just past the last processed index. Strings are parsed first by
        /// StringToIndex; a DateTime gains 10 ticks, an Int64 gains 1 (41 becomes 42), and anything
        /// else, including a string that did not parse, is returned unchanged.
        /// </summary>
        public static object IncrementCheckpoint(IndexType indexType, object checkpoint)
        {
            if (checkpoint is String) checkpoint = StringToIndex(indexType, checkpoint as string);  
            if (checkpoint is DateTime)
            {
                // bump the checkpoint up by clock's maxdelta (1 tick)
                checkpoint = ((DateTime)checkpoint) + TimeSpan.FromTicks(10);
            }
            else if (checkpoint is Int64)
            {
                checkpoint = ((Int64)checkpoint) + 1;
            }
           return checkpoint;
        }
       
        /// <summary>
        /// Returns true when forwarding is off. Otherwise it returns false unless a non-empty chunk
        /// was read and written without an exception.
        /// </summary>
        private async Task<bool> WriteForwardingPoints()
        {
            bool success = true;
            if (EnableForwarding)
            {
                success = false;
                var forwardingStrategy = HistorianConnection.Settings.GetString("ForwardingStrategy");
                var forwardingId = HistorianConnection.Settings.GetString("ForwardingId");

                // With either setting missing, nothing is read and false is returned without a log
                // entry.
                if (!string.IsNullOrEmpty(forwardingStrategy) && !string.IsNullOrEmpty(forwardingId))
                {
                    var strategy = ForwardingManager.GetForwardingStrategy(forwardingStrategy);

                    if (strategy == null)
                    {
                        Log(LogLevel.DHTL_ERROR, "Forwarding error: forwarding strategy {0} not found", forwardingStrategy);
                    }
                    else
                    {
                        Stopwatch sw = Stopwatch.StartNew();
                        bool wasLogged = false;
                        // Sends "GetForwardingChunk" to the thread named by the strategy; the
                        // reply has the shape built by the GetForwardingChunk case of OnCommand.
                        string[] result = CallPluginThread(strategy.ProviderPluginName, strategy.HistoryLabel,
                            "GetForwardingChunk", new[] { forwardingId, strategy.Label });
                        // Compared against AccumulationMs because this read runs once per write
                        // cycle.
                        if (sw.ElapsedMilliseconds > AccumulationMs)
                        {
                            Log(LogLevel.DHTL_WARNING, $"Reading forwarding chunk from {strategy.HistoryLabel} took {sw.ElapsedMilliseconds / 1000.0} seconds, but is configured to read every {AccumulationMs / 1000.0} seconds.");
                            wasLogged = true;
                        }
                        object forwardingCheckpoint;

                        // Returns the parsed values in order, and gives the chunk's checkpoint
                        // through the out parameter.
                        var points = ParseForwardedData<HistorianVQT>(result, out forwardingCheckpoint);
                        if (!wasLogged && sw.ElapsedMilliseconds > AccumulationMs)
                        {
                            Log(LogLevel.DHTL_WARNING, $"Reading and parsing forwarding chunk from {strategy.HistoryLabel} took {sw.ElapsedMilliseconds / 1000.0} seconds, but is configured to read every {AccumulationMs / 1000.0} seconds.");
                        }
                        if (points != null && points.Count > 0)
                        {
                            try
                            {
                                wasLogged = false;
                                HistorianVQT p, q;
                                // The first and last values are peeked only to build the log
                                // message.
                                points.TryPeekLeft(out p);
                                points.TryPeekRight(out q);
                                string logMessage = string.Format("Forwarding {0} points from {1} - {2} ({3} - {4})", 
                                    points.Count,
                                    DateTime.SpecifyKind(DateTimeHelper.FromOADatePrecise(p.Timestamp), DateTimeKind.Utc).ToLocalTime(),
                                    DateTime.SpecifyKind(DateTimeHelper.FromOADatePrecise(q.Timestamp), DateTimeKind.Utc).ToLocalTime(),
                                    p.Index, q.Index);

                                var written = await WriteToHistorian(points.Cast<PointVQT>().ToList());
                                if (written != points.Count)
                                {
                                    //Bug 2500 - reverse historian writer skips over points
                                    // In the case of a partial write, the reverse historian is behind by the number of points written so we need to make sure the checkpoint is based on what was actually written
                                    if (written >= 0)
                                    {
                                        forwardingCheckpoint = IndexToString(IndexType.Unknown, points.ToArray()[written].Index);
                                    }
                                    
                                    Log(LogLevel.DHTL_INFO, logMessage);
                                    Log(LogLevel.DHTL_INFO, "Partial forwarding failure.  Rolling back to {0}", forwardingCheckpoint);
                                    wasLogged = true;
                                }
                                else
                                {
                                    // On a full write, the checkpoint moves past the chunk's
                                    // checkpoint. Example: "1200" becomes "1201".
                                    forwardingCheckpoint = IndexToString(IndexType.Unknown, IncrementCheckpoint(IndexType.Unknown, forwardingCheckpoint));
                                }

                                // write should have thrown an exception if it failed, so don't retry on it
                                success = true;

                                // Send command to clear up the forwarding range from the source
                                var ackresult = CallPluginThread(strategy.ProviderPluginName, strategy.HistoryLabel,
                                    "AckForwardingChunk", new[] { forwardingId, forwardingStrategy, forwardingCheckpoint.ToString() });
                                // A null reply, or a reply whose first element is "error", counts
                                // as a failed acknowledgement; the source then sends the same
                                // range again.
                                if (ackresult == null || ackresult[0] == "error")
                                {
                                    Log(LogLevel.DHTL_INFO, logMessage);
                                    Log(LogLevel.DHTL_WARNING, "Failed to acknowledge forwarding operation. Some values will be transmitted more than once");
                                    wasLogged = true;
                                }
                                
                                if (!wasLogged)
                                {
                                    Log(LogLevel.DHTL_DEBUG, logMessage);
                                }
                            }
                            catch (Exception e)
                            {
                                Log(LogLevel.DHTL_ERROR, "Failed to write {0} points: {1}",
                                    points.Count, e.Message);
                            }
                        }
                    }
                }
            }
            return success;
        }
        /// <summary>
        /// Splits a list into consecutive chunks of chunksize. Example: 2500 items with chunksize
        /// 1000 gives div 2 and rem 1, so three chunks of 1000, 1000 and 500. A chunksize below 1
        /// returns the input list itself as the only chunk, and an empty input with a positive size
        /// returns no chunks.
        /// </summary>
        private List<List<PointVQT>> ChunkList(List<PointVQT> input, int chunksize)
        {
            List<List<PointVQT>> outlist = new List<List<PointVQT>>();
            if(chunksize < 1)
            {
                outlist.Add(input);
            }
            else
            {
                int div = input.Count / chunksize;
                int rem = input.Count % chunksize == 0 ? 0 : 1;
                int mult = div + rem;
                for (int i = 0; i < mult; i++)
                {
                    int cslimit = input.Count - (i * chunksize);
                    int cs = cslimit > chunksize ? chunksize : cslimit;
                    var chunklist = input.Skip(i * chunksize).Take(cs).ToList();
                    outlist.Add(chunklist);
                }
            }
            return outlist;
        }
        /// <summary>
        /// Returns the number of points written, always a prefix of the list. In read-only mode
        /// every point is counted as written, so callers treat the batch as done and forwarding
        /// checkpoints advance.
        /// </summary>
        private async Task<int> WriteToHistorian(List<PointVQT> points)
        {
            int writeCount = 0;
            if (IsReadOnly)
            {
                Log(LogLevel.DHTL_INFO, "Historical write of {0} points rejected.  Database connection is read-only.", points.Count);
                writeCount = points.Count;
            }
            else
            {
                bool gotSemaphore = false;
                try
                {
                    // Waits up to 20 seconds. A timeout leaves writeCount at 0, so the worker
                    // requeues the batch. A cancellation throws and is logged by the catch below.
                    if (gotSemaphore = WriteSemaphore.Wait(20000, WriteSemaphoreTokenSource.Token))
                    {
                        SemaphoreThread = Thread.CurrentThread.ManagedThreadId;
                        if (WriteSemaphoreTokenSource.IsCancellationRequested)
                        {
                            Log(LogLevel.DHTL_INFO, "Historical write cancelled");
                            return writeCount;
                        }

                        var chunklists = ChunkList(points, MaxBufferedValues);
                        object firstIndex = null;
                        object lastIndex = null;
                        string firstTimeStamp = String.Empty;
                        string lastTimeStamp = String.Empty;
                        LogLevel logLevel = LogWrites ? LogLevel.DHTL_INFO : LogLevel.DHTL_DEBUG;
                        // points[0] needs a non-empty list; every caller shown checks for that
                        // first.
                        firstTimeStamp = points[0].DateTime.ToString("O");
                        lastTimeStamp = points.Last().DateTime.ToString("O");
                        // Index values exist only on HistorianVQT, so plain buffered values log
                        // timestamps only.
                        if (points[0] is HistorianVQT)
                        {
                            firstIndex = ((HistorianVQT)points[0]).Index;
                            lastIndex = ((HistorianVQT)points.Last()).Index;
                        }
                        // The index objects are compared as references. The index form is used
                        // when they differ or when the first is a nonzero Int64.
                        if (firstIndex != lastIndex || ((firstIndex is Int64) && ((Int64)firstIndex) != 0))
                        {
                            Log(logLevel, "Writing {0} points in {1} messages: time {2} - {3}, index {4} - {5}",
                                points.Count, chunklists.Count, firstTimeStamp, lastTimeStamp, firstIndex, lastIndex);
                            if (firstIndex is Int64 && lastIndex is Int64)
                            {
                                Int64 fi = (Int64)firstIndex;
                                Int64 li = (Int64)lastIndex;
                                // Example: indexes 100 to 199 span 100 values; with 95 points, 5
                                // are reported missing.
                                if (li - fi + 1 != points.Count)
                                {
                                    Log(logLevel, "{0} index values are missing in this read", li - fi + 1 - points.Count);
                                }
                            } 
                        }
                        else
                        {
                            Log(logLevel, "Writing {0} points in {1} messages: time {2} - {3}",
                                points.Count, chunklists.Count, firstTimeStamp, lastTimeStamp);
                        }

                        // Writing stops at the first rejected or cancelled chunk, which keeps the
                        // written count a prefix for the worker's requeue and for the forwarding
                        // rollback.
                        foreach (List<PointVQT> chunk in chunklists)
                        {
                            // Writes copies carrying the mapped names and index 0.
                            var rewrittenChunk = RewritePointNames(chunk);
                            bool result = await HistorianClient.Write(rewrittenChunk);
                            if (result)
                            {
                                writeCount += chunk.Count;
                                foreach (PointVQT item in chunk)
                                {
                                    // LastHistorizedValue stores the original, unmapped item,
                                    // which the SendAllPoints fallback reuses.
                                    var p = Model.LookupPoint(item.Name);
                                    if(p != null)
                                        p.LastHistorizedValue = item;
                                }
                            }
                            else
                            {
                                Log(LogLevel.DHTL_INFO, "Could not write chunk of {0} points", chunk.Count);
                                break;
                            }

                            if (WriteSemaphoreTokenSource.IsCancellationRequested)
                            {
                                Log(LogLevel.DHTL_INFO, "Historical chunk write cancelled");
                                break;
                            }
                        }
                    }
                    else
                    {
                        Log(LogLevel.DHTL_DEBUG, "Historical write delayed - could not acquire semaphore");
                    }
                }
                catch (Exception ex)
                {
                    Log(LogLevel.DHTL_ERROR, "Historical write exception: {0}", ex.Message);
                }
                // Released only if acquired. A Release after OnTerminate has disposed the
                // semaphore throws, and the empty catch ignores that.
                if (gotSemaphore)
                {
                    try
                    {
                        WriteSemaphore.Release();
                    }
                    catch { }
                }
            }
            // Called after every attempt, including read-only and failed writes, with the count
            // actually written (0 when nothing was written).
            WriteComplete(points, writeCount);
            return writeCount;
        }

        /// <summary>
        /// Makes HistorianVQT copies with index 0, and records the original name on mapped copies.
        /// If anything throws, null is returned.
        /// </summary>
        private List<HistorianVQT> RewritePointNames(List<PointVQT> points)
        {
            List<HistorianVQT> rewrittenPoints = null;
            try
            {
                rewrittenPoints = points.Select(x =>
                {
                    if (NameRegex != null)
                    {
                        var rewrittenName = NameRegex.Replace(x.Name, NameReplacement);
                        HistorianVQT rewritten = new HistorianVQT(rewrittenName, x.Value, x.Quality, x.Timestamp, 0);
                        rewritten.OriginalName = x.Name;
                        return rewritten;
                    }
                    else
                    {
                        return new HistorianVQT(x.Name, x.Value, x.Quality, x.Timestamp, 0);
                    }
                }).ToList();
            }
            catch { }

            return rewrittenPoints;
        }

        /// <summary>
        /// Applies the same mapping to a single name, and returns the original name if the
        /// replacement throws. The query commands use it so reads use the same names as writes.
        /// </summary>
        public string RewritePointName(string original)
        {
            string name = original;
            if (NameRegex != null)
            {
                try
                {
                    name = NameRegex.Replace(original, NameReplacement);
                }
                catch { }
            }
            return name;
        }

        /// <summary>
        /// Maps the argument at the given position of a command's argument array.
        /// </summary>
        private string RewritePointName(string[] args, int index)
        {
            return RewritePointName(args[index]);
        }
        /// <summary>
        /// Called after a chunk of points has successfully or unsucessfully been 
        /// written to the historian.
        /// </summary>
        /// <param name="points">The points that were written</param>
        /// <param name="numWritten">-1 if the write operation failed, or the number of 
        /// points that were written</param>
        public virtual void WriteComplete(List<PointVQT> points, int numWritten)
        {
        }

        /// <summary>
        /// Called to add a point to the historian when we are not doing forwarding.
        /// </summary>
        /// <param name="pointName">A name of a point in the Data Hub</param>
        public virtual bool AddPoint(string pointName)
        {
            // Only when forwarding is off and the name is not yet configured. The name is added to
            // the settings copy, registered, its current value buffered, and the configuration
            // hook called. Returns false for a duplicate name.
            bool success = false;
            if (!EnableForwarding && !HistorianConnection.Settings.Points.Contains(pointName))
            {
                HistorianConnection.Settings.Points.Add(pointName);

                var point = Registrar.RegisterPoint(pointName, true);
                if (point != null)
                {
                    BufferPoint(point as HistorianDataPoint);
                }
                AddPointToConfiguration(pointName);

                success = true;
            }

            return success;
        }

        /// <summary>
        /// Override this method to add the given point to the config file and make it effective.
        /// </summary>
        /// <param name="pointName">Point to add to the config file</param>
        public virtual void AddPointToConfiguration(string pointName)
        {
        }

        /// <summary>
        /// ProcessPoint decides whether the changed point is one this thread tracks. Any exception
        /// is swallowed, and the result is always Success, so a failed buffer never reaches the
        /// caller.
        /// </summary>
        public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        { 

            try
            {
                if (!EnableForwarding)
                {
                    var added = Registrar.ProcessPoint(point.FullName, true);
                    if (added)
                    {
                        BufferPoint(point as HistorianDataPoint);
                    }
                }
            }
            catch (Exception)
            {
            }

            return PointChangeStatus.Success;
        }

        public virtual void UpdateConfiguration(object configuration)
        {
        }

        /// <summary>
        /// The order matters: the flag makes running workers return, cancelling the token releases
        /// writers waiting for the semaphore, and the interlock set to 1 stops new writes before
        /// the timer is disabled and disposed. Model is disposed last, after the writes can no
        /// longer start.
        /// </summary>
        public override void OnTerminate()
        {
            Terminating = true;
            WriteSemaphoreTokenSource.Cancel();
            WriteSemaphoreTokenSource.Dispose();
            WriteSemaphore.Dispose();

            // remove ourselves from the running list
            lock (RunningThreads)
            {
                RunningThreads.Remove(this);
            }

            UpdateStatus("Terminated");

            lock (WriteTimerLock)
            {
                if (WriteTimer != null)
                {
                    Interlocked.Exchange(ref WriteTimerInterlock, 1);
                    // Change(-1, -1) disables further callbacks before the timer is disposed.
                    WriteTimer.Change(-1, -1);
                    WriteTimer.Dispose();
                    WriteTimer = null;
                }
            }
            Model.Dispose();
            Log(LogLevel.DHTL_INFO, "Thread terminated");
            base.OnTerminate();
        }

        /// <summary>
        /// The counts include the command name. Example: HistLength needs exactly 4 entries:
        /// command, point, start and end.
        /// </summary>
        public void CheckArguments(string[] args, int minArgs, int maxArgs)
        {
            if (args.Length < minArgs || args.Length > maxArgs)
            {
                throw new ArgumentOutOfRangeException(String.Format("Invalid argument count: expecting {0} - {1}, got {2}", minArgs, maxArgs, args.Length));
            }
        }

        /// <summary>
        /// args[0] selects the command, and every reply is a Lisp-style list. Errors take the form
        /// (error "-1: ..."), and any exception is logged and turned into such a reply.
        /// </summary>
        public override string OnCommand(string[] args)
        {
            string result;
            try
            {
                switch (args[0])
                {
                    case "GetDefaultHistorian":
                        {
                            CheckArguments(args, 1, 1);
                            // Replies with handle 0 when no read connection is running. The handle
                            // is written in hexadecimal after "0x".
                            long handle = 0;
                            var t = GetReadThread();
                            if (t != null)
                            {
                                IntPtr h = t.PluginHandle;
                                handle = h.ToInt64();
                            }
                            result = "(" + args[0] + " 0x" + handle.ToString("X") + ")";
                            break;
                        }
                    case "HistorianAdd":
                        {
                            CheckArguments(args, 2, 2);
                            // just add the point to the historian database configuration
                            bool success = AddPoint(args[1]);
                            // The reply is the success form whether AddPoint returned true or
                            // false.
                            result = "(success " + LispString.EscapedString(args[0], argIsQuoted: true) + " " + LispString.EscapedString(args[1], argIsQuoted: true) + ")";
                            break;
                        }
                    case "HistLength":
                        {
                            CheckArguments(args, 4, 4);

                            string pointname = RewritePointName(args, 1);
                            // Both times are parsed with the invariant culture. The start is
                            // converted from Unix time to an OLE date, and the span is passed as
                            // t2 - t1. Example: 1000 and 1060 give a span of 60.
                            double t1 = double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture);
                            double t2 = double.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture);

                            int count = HistorianQueryLength(pointname,
                                DateTimeHelper.ToOADatePrecise(HistoryValue.UnixTimeToDateTime(t1)),
                                t2 - t1);

                            result = string.Format("({0} {1} {2})", args[0],
                                LispString.EscapedString(args[1], argIsQuoted: true), count);

                            break;
                        }

                    case "HistEarliest":
                        {
                            CheckArguments(args, 2, 2);
                            string pointname = RewritePointName(args, 1);
                            HistoryValue last = HistorianQueryEarliest(pointname);
                            if (last == null)
                            {
                                // The original command and point name are embedded in the error
                                // text without escaping.
                                result = "(error \"-1: (" + args[0] + " " + args[1] + "): No available data\")";
                                break;
                            }
                            // Reply fields: command, the point name as given, value, x-axis value
                            // and quality.
                            result = String.Format("({0} {1} {2} {3} {4})", args[0],
                                LispString.EscapedString(args[1], argIsQuoted: true), last.LispValue, last.XAxis, last.Quality);
                            break;
                        }
                    case "HistLatest":
                        {
                            CheckArguments(args, 2, 2);
                            string pointname = RewritePointName(args, 1);
                            HistoryValue last = HistorianQueryLatest(pointname);
                            if (last == null)
                            {
                                result = "(error \"-1: (" + args[0] + " " + args[1] + "): No available data\")";
                                break;
                            }
                            result = String.Format("({0} {1} {2} {3} {4})", args[0],
                                LispString.EscapedString(args[1], argIsQuoted: true), last.LispValue, last.XAxis, last.Quality);
                            break;
                        }
                    case "Interpolate":
                        {
                            CheckArguments(args, 6, 8);
                            var restArgs = new List<string>();
                            var pointName = RewritePointName(args, 1);
                            restArgs.Add(pointName);
                            // Take(args.Length - 1) asks for more than remains after Skip(2), so
                            // every remaining argument follows the mapped point name.
                            restArgs.AddRange(args.Skip(2).Take(args.Length - 1));
                            HistoryBuffer historyBuffer;
                            historyBuffer = OnQuery(restArgs.ToArray());
                            // The query result is copied into a native buffer, and the reply
                            // carries its address in hexadecimal.
                            IntPtr nativeBufferPtrInt = HistoryBufferToNativeBuffer(historyBuffer);
                            long nativeBufferPtrLong = nativeBufferPtrInt.ToInt64();
                            result = "(" + args[0] + " 0x" + nativeBufferPtrLong.ToString("X") + ")";
                            break;
                        }
                    case "GetForwardingChunk": //historianPluginName, forwardingInstance, remotePluginName
                        {
                            CheckArguments(args, 3, 3);
                            string forwardingStrategy = args[1];
                            string forwardingId = args[2];
                            ForwardingChunk chunk = HistorianClient.GetForwardingChunk(forwardingStrategy, forwardingId);
                            if (chunk != null && chunk.Points != null)
                            {
                                // Maps each name to two numbers: its position in first-seen order
                                // and the number of its records.
                                Dictionary<string, int[]> realNameIndicies = new Dictionary<string, int[]>();//idx, count
                                int uniquepoints = 0;//start at 0
                                int numrecords = chunk.Points.Length;
                                string checkpoint = chunk.CheckPoint;
                                StringBuilder sb = new StringBuilder();
                                // Example: records for A, B, A give A = [0, 2], B = [1, 1] and
                                // uniquepoints 2.
                                foreach (var hvqt in chunk.Points)
                                {
                                    if (!realNameIndicies.ContainsKey(hvqt.Name))
                                    {
                                        realNameIndicies.Add(hvqt.Name, new[] { uniquepoints++, 0 });//idx,count
                                    }
                                    realNameIndicies[hvqt.Name][1]++;
                                }

                                // construct the VQT response string
                                sb.Append("(" + LispString.EscapedString(args[0], argIsQuoted: false) + " ");
                                sb.Append(LispString.EscapedString(checkpoint, argIsQuoted: true) + " ");
                                // Header: 4 fields per record, the number of distinct names and
                                // the number of records. Then come the field names, the name table
                                // and the records, which refer to names by table position.
                                sb.Append(4 + " " + uniquepoints + " " + numrecords);
                                sb.Append(" (value quality timestamp index)"); //VQT header
                                sb.Append(" (");                               //normaltags start
                                foreach (var name in realNameIndicies.Keys)
                                {
                                    sb.Append(string.Format(" ({0} {1} {2})", LispString.EscapedString(name, argIsQuoted: true), realNameIndicies[name][0], realNameIndicies[name][1]));    //normaltags   
                                }
                                sb.Append(")");                                // normaltags end
                                sb.Append(" (");                               //nodetags start
                                foreach (HistorianVQT hvqt in chunk.Points)
                                {
                                    var idx = realNameIndicies[hvqt.Name][0];
                                    // String values are escaped as quoted Lisp strings; other
                                    // values use ToString as they are.
                                    bool valueIsString = hvqt.Value is string;
                                    string value = hvqt.Value.ToString();
                                    if (valueIsString)
                                    {
                                        value = LispString.EscapedString(value, true);
                                    }
                                    // Each record lists its name position, then fields 0 to 3:
                                    // value, numeric quality, timestamp and index.
                                    sb.Append(string.Format(@" ({0} (0 {1}) (1 {2}) (2 {3}) (3 {4}))", idx, value, (int)hvqt.Quality, hvqt.Timestamp, hvqt.Index));
                                }
                                sb.Append(")");                                // nodetags end
                                sb.Append(")");
                                result = sb.ToString();
                            }
                            else
                            {
                                result = "(error \"" + args[0] + ": -1: No forwarding source\")";
                            }
                            break;
                        }

                    case "AckForwardingChunk":
                        {
                            CheckArguments(args, 4, 4);
                            string historianPluginName = args[1];
                            string forwardingInstance = args[2];
                            string forwardingCheckpoint = args[3];
                            // The client gets the three arguments unchanged. The reply is the
                            // success form unless the call throws.
                            HistorianClient.AckForwardingChunk(historianPluginName, forwardingInstance, forwardingCheckpoint);
                            result = "(success " + LispString.EscapedString(args[0], argIsQuoted: true) + " " + LispString.EscapedString(args[1], argIsQuoted: true) + ")";
                            break;
                        }

                    case "ResetForwardingCheckpoint":
                        {
                            CheckArguments(args, 4, 4);
                            string historianPluginName = args[1];
                            string forwardingInstance = args[2];
                            string desiredCheckPoint = args[3];
                            // Uses the instance method, so ForwardingIndexWasReset reflects the
                            // result.
                            bool succeeded = ResetForwardingCheckpoint(historianPluginName, forwardingInstance, desiredCheckPoint);
                            if (succeeded)
                            {
                                result = "(success " + LispString.EscapedString(args[0], argIsQuoted: true) + " " + LispString.EscapedString(args[1], argIsQuoted: true) + ")";

                            }
                            else
                            {
                                result = "(error \"-1: (" + LispString.EscapedString(args[0], argIsQuoted: true) + " " + LispString.EscapedString(args[1], argIsQuoted: true) + "): Reset failed\")";
                            }
                            break;
                        }
                    default:
                        {
                            result = "(error \"-1: " + args[0] + ": Unrecognized command\")";
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                Log(LogLevel.DHTL_ERROR, "Exception running command: {0}: {1}", args[0], ex.Message);
                // The exception message is escaped so the reply stays a valid Lisp string.
                result = "(error \"-1: " + args[0] + ": " + LispString.EscapedString(ex.Message) + "\")";
            }
            return result;
        }

        /// <summary>
        /// The arguments go to the client unchanged; Interpolate supplies them with the point name
        /// already mapped.
        /// </summary>
        public HistoryBuffer OnQuery(string[] args)
        {
            var buffer = HistorianClient.Query(args); 
            return buffer;
        }

        /// <summary>
        /// Prepends the command name, runs OnCommand, and parses the reply text into the elements
        /// of its first expression.
        /// </summary>
        public string[] OnHistorianCommand(string command, string[] args)
        {
            string[] cmdargs = new string[1 + args.Length];
            cmdargs[0] = command;
            Array.Copy(args, 0, cmdargs, 1, args.Length);
            var result = OnCommand(cmdargs);
            if (result is string)
            {
                LispString ls = new LispString(result as string);
                return ls.GetNextExpression();
            }
            return null;
        }
    }
}
