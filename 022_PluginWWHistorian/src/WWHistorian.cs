/*
 * Connects the host's historian interface to an external historian access library. Initialize
 * builds connection arguments from settings and starts a thread that opens the connection,
 * retrying every 5 seconds after a failed open, and polls connection and store-and-forward status
 * every 5 seconds once open. Each poll raises UpdateStatus, whose handler moves into the owner's
 * thread and logs only transitions. Write resolves every point to a tag through GetTag, which
 * caches tags by cleaned name and, unless read-only, creates missing ones from point metadata,
 * then sends values either one by one or in a batch. The Query overloads build history query
 * arguments and collect rows in RunQuery; span, first, last and length use a single analog summary
 * row; Disconnect sets the abort flag the thread checks, closes the connection and waits for
 * store-and-forward to drain.
 */
using ElleLix;
using Valrotia;
using Valrotia.Historian;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin_WWHistorian
{   
    /// <summary>
    /// Registered under the id "MELNOVOHistorian"; the connection config resolves its historian type
    /// through this class, so the id must match what GetHistorianTypeId returns for it.
    /// </summary>
    [HistorianAttribute(Id = "MELNOVOHistorian", Name = "MELNOVO Historian", LicenseKey = "AHI" )]
    public class WWHistorian : Valrotia.Historian.Historian, IHistorian
    {
        /// <summary>
        /// Created in Initialize and used by every query, write, tag and status call, from the
        /// connection thread as well as from callers.
        /// </summary>
        protected ElleLix.HistorianAccess EllelixHistorian = null;
        /// <summary>
        /// Built once in Initialize and passed unchanged to every OpenConnection retry.
        /// </summary>
        protected ElleLix.HistorianConnectionArgs EllelixArgs = null;

        /// <summary>
        /// Disconnect drops this reference, but the thread itself ends only when it sees IsAborted.
        /// </summary>
        protected Thread connectionThread;
        /// <summary>
        /// Used as the out or ref target of open, close, add and streamed-write calls, so it holds
        /// the error from whichever of those calls ran last, on any thread.
        /// </summary>
        private HistorianAccessError _LastError;
        /// <summary>
        /// Replaced with a new object when the connection thread starts, then refreshed by ref on
        /// every poll; Write and CreateDatabase read its flags.
        /// </summary>
        private HistorianConnectionStatus _Status;
        private HistorianStoreForwardStatus _StoreForwardStatus;
        /// <summary>
        /// Cache keyed by the cleaned name from ValidTagName. Every access locks the dictionary
        /// itself because writes and metadata-change evictions can arrive on different threads.
        /// </summary>
        private Dictionary<string, HistorianTag> TagIdTable = new Dictionary<string, HistorianTag>();

        public static bool CanRead { get { return true; } }
        /// <summary>
        /// When true, GetTag only looks up existing tags and never adds them, and Initialize opens
        /// the connection read-only.
        /// </summary>
        private bool IsReadOnly { get { return Owner.IsReadOnly; } }
        /// <summary>
        /// Set only by Disconnect and never cleared in this class, so once set, the connection loop
        /// and CreateDatabase stay stopped.
        /// </summary>
        private bool IsAborted = false;
        /// <summary>
        /// Matches any single character other than ASCII letters, digits, underscore and dot;
        /// ValidTagName replaces each match with an underscore.
        /// </summary>
        Regex pointNameCleanup = new Regex("[^a-zA-Z0-9_.]");

        public HistorianAccessError LastError { get { return _LastError; } }
        public HistorianConnectionStatus Status { get { return _Status; } }
        /// <summary>
        /// These three flags remember the last status seen so that WWHistorian_UpdateStatus logs
        /// only changes; they start false, so the first poll that reports a connection logs it as
        /// True.
        /// </summary>
        private bool LastConnectedToServer { get; set; }
        private bool LastConnectedToStoreForward { get; set; }
        private bool LastConnectedToServerStorage { get; set; }
        /// <summary>
        /// Chooses the Write path: Streamed sends each value at once, NonStreamed collects values
        /// in a batch that is sent afterwards.
        /// </summary>
        private EllelixTransmissionType TransmissionType { get; set; }

        public delegate void ConnectionStatusChanged(HistorianConnectionStatus status);
        /// <summary>
        /// Raised by the connection thread on each poll with the current status, or with null after
        /// a failed open.
        /// </summary>
        public event ConnectionStatusChanged UpdateStatus;

        /// <summary>
        /// Builds the connection arguments from settings, then starts a background thread that
        /// opens the connection and polls its status. The insight variant uses a connection key and
        /// the service address; the other uses host, port and credentials.
        /// </summary>
        public override void Initialize(HistorianThread owner, HistorianSettings settings)
        {
            base.Initialize(owner, settings);

            EllelixHistorian = new ElleLix.HistorianAccess();

            // The insight subclass connects with a key and a base address; any other instance uses
            // host, port and credentials.
            if (this is MelnovoInsightHistorian)
            {
                var connectionKey = settings.GetString("ConnectionKey");
                EllelixArgs = new HistorianConnectionArgs(connectionKey);
                EllelixArgs.ServerName = settings.GetString("MelnovoInsightBaseUrl");
            }
            else
            {
                EllelixArgs = new HistorianConnectionArgs();
                // Convert.ToUInt16 throws OverflowException for a Port setting outside 0 to 65535,
                // which stops Initialize before the thread starts.
                EllelixArgs.TcpPort = Convert.ToUInt16(settings.GetInt("Port"));
                EllelixArgs.Password = settings.GetPasswordString("Password");
                EllelixArgs.ServerName = settings.GetString("Address");
                EllelixArgs.UserName = settings.GetString("Username");
            }

            // Convert.ToUInt32 throws OverflowException if either store-and-forward setting is
            // negative.
            EllelixArgs.MinStoreForwardDuration = Convert.ToUInt32(settings.GetInt("MinStoreForwardDuration"));
            EllelixArgs.StoreForwardFreeDiskSpace = Convert.ToUInt32(settings.GetInt("StoreForwardFreeDiskSpace"));
            EllelixArgs.StoreForwardPath = PluginClass.RewritePlaceholders(settings.GetString("StoreForwardPath"));
            // Either condition on its own makes the connection read-only.
            EllelixArgs.ReadOnly = !CanWrite || IsReadOnly;
            TransmissionType = Settings.GetEnum<EllelixTransmissionType>("TransmissionType");

            // If a store and forward path was provided, ensure it exists
            if ((!string.IsNullOrEmpty(EllelixArgs.StoreForwardPath)) && (!Directory.Exists(EllelixArgs.StoreForwardPath)))
                Directory.CreateDirectory(EllelixArgs.StoreForwardPath);

            // Subscribed before the thread starts so that the first poll is already handled.
            UpdateStatus += WWHistorian_UpdateStatus;

            // Metadata changes evict cached tags, so the next write rebuilds the tag from fresh
            // metadata.
            Owner.Callbacks.RegisterMetadataChange(true);
            Owner.MetadataChanged += Owner_MetadataChanged;

            // Kick off the connection thread
            connectionThread = new Thread(ConnectAsyncThreadFunc);
            // Started last, after the arguments and handlers exist. Like any new Thread it is a
            // foreground thread and keeps running until Disconnect sets IsAborted.
            connectionThread.Start();
        }

        /// <summary>
        /// Evicts only the cache entry. A tag that already exists in the historian is not altered
        /// here.
        /// </summary>
        private void Owner_MetadataChanged(object sender, DataPoint e)
        {
            // The table is filled with cleaned names, so the full point name is cleaned the same
            // way before it is evicted.
            lock (TagIdTable)
                TagIdTable.Remove(ValidTagName(e.FullName));
        }

        /// <summary>
        /// Called on the connection thread. All comparisons and assignments run together on the
        /// owner's thread. Example: the stored ConnectedToServer is false and a poll reports true,
        /// which logs one Alert "changed to: True"; later polls that still report true log nothing.
        /// </summary>
        private void WWHistorian_UpdateStatus(HistorianConnectionStatus status)
        {
            // A failed open reports no status: nothing is connected.
            status = status ?? new HistorianConnectionStatus();
            Owner.RunInThread(() =>
            {
                if (LastConnectedToServer != status.ConnectedToServer)
                    Log(LogLevel.Alert, "Connection to server changed to: {0}", status.ConnectedToServer);
                if (LastConnectedToServerStorage != status.ConnectedToServerStorage)
                    Log(LogLevel.Alert, "Connection to server storage changed to: {0}", status.ConnectedToServerStorage);
                if (LastConnectedToStoreForward != status.ConnectedToStoreForward)
                    Log(LogLevel.Alert, "Connection to store and forward changed to: {0}", status.ConnectedToStoreForward);

                LastConnectedToServer = status.ConnectedToServer;
                LastConnectedToServerStorage = status.ConnectedToServerStorage;
                LastConnectedToStoreForward = status.ConnectedToStoreForward;
            });
        }

        /// <summary>
        /// Factory that returns a new connection config bound to the given owner thread.
        /// </summary>
        public static IHistorianConnection CreateConnection(ThreadClass owner)        
            => new WWHistorianConnectionConfig() { Thread = owner };        

        /// <summary>
        /// Shutdown uses the same path as Disconnect, including the wait for store-and-forward to
        /// drain.
        /// </summary>
        public override void Uninitialize()
        {
            Disconnect();
        }

        /// <summary>
        /// The outer loop opens the connection and retries every 5 seconds after a failure. After a
        /// successful open, the inner poll loop ends only when IsAborted is set, so OpenConnection
        /// is not called again.
        /// </summary>
        public void ConnectAsyncThreadFunc()
        {
            // Connect to historian
            _Status = new HistorianConnectionStatus();
            _StoreForwardStatus = new HistorianStoreForwardStatus();
            _LastError = null;
            do
            {
                Log(LogLevel.Alert, "Connecting to historian");
                if (EllelixHistorian.OpenConnection(EllelixArgs, out _LastError))
                {
                    while (IsAborted == false)
                    {
                        // Get status of connections
                        EllelixHistorian.GetConnectionStatus(ref _Status);
                        EllelixHistorian.GetStoreForwardStatus(ref _StoreForwardStatus);

                        // The same _Status object is passed on every poll.
                        UpdateStatus?.Invoke(_Status);
                        // With this 5-second poll interval, the thread notices IsAborted up to
                        // about 5 seconds after Disconnect sets it.
                        Thread.Sleep(5000);
                    }
                }
                else
                {
                    // _LastError here is the out value of the failed OpenConnection.
                    Log(LogLevel.Critical, "Could not open historian: {0}: {1}", _LastError.ErrorCode, _LastError.ErrorDescription);
                    // Null marks a failed open; the handler turns it into a fresh status object.
                    UpdateStatus?.Invoke(null);
                }

                // Checked after both branches so that Disconnect also ends the retry loop.
                if (IsAborted)
                    break;
                Thread.Sleep(5000);
            } while (true);
        }

        public void Disconnect()
        {
            // Set first so that the connection thread stops polling and stops retrying.
            IsAborted = true;
            connectionThread = null;
            if (EllelixHistorian != null)
            {
                Log(LogLevel.Alert, "Disconnecting from historian");
                // A failure to close storage is logged, and the connection is still closed
                // afterwards.
                if (EllelixHistorian.CloseStorageConnection(ref _LastError) == false)
                {
                    Log(LogLevel.Critical, "Could not disconnect from storage: {0}: {1}", _LastError.ErrorCode, _LastError.ErrorDescription);
                }

                if (EllelixHistorian.CloseConnection(out _LastError) == false)
                {
                    // Logs only when the close call returned an error object.
                    if (_LastError != null)
                    {
                        Log(LogLevel.Critical, "Could not disconnect from historian: {0}: {1}", _LastError.ErrorCode, _LastError.ErrorDescription);
                    }
                }

                // Ensure that store and forward has completed transferring everything
                for(int i = 0; i < 30; i++)
                {
                    // Up to 30 checks. Each busy check sleeps 1 second; the first idle check
                    // sleeps 5 more seconds and stops. Example: the queue is busy on the first two
                    // checks and idle on the third, so the wait is 1 + 1 + 5 = 7 seconds; if it
                    // stays busy, the wait is 30 seconds.
                    EllelixHistorian.GetConnectionStatus(ref _Status);
                    EllelixHistorian.GetStoreForwardStatus(ref _StoreForwardStatus);

                    // Waiting continues while any of three things holds: the store-and-forward
                    // link is connected, it is still storing, or it still has queued length.
                    if (_Status.ConnectedToStoreForward || _StoreForwardStatus.Storing || _StoreForwardStatus.Length > 0)
                    {
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        Thread.Sleep(5000);
                        break;
                    }
                }

            }
        }
                
        // ================ Historian Interface ================

        /// <summary>
        /// This function is called by GetHistorian to ensure the target database exists
        /// </summary>
        /// <param name="databaseName">The name of the database to create</param>
        /// <param name="retentionPeriod">The database data retention peroid. Not all plugins will use this value.</param>
        /// <returns></returns>
        public async Task<bool> CreateDatabase(string databaseName, TimeSpan retentionPeriod)
        {
            // Succeeds only when the connection has not been aborted and the last polled status
            // reports a connection to server storage.
            bool success = false;

            if (!IsAborted && Status != null)
            {
                if (Status.ConnectedToServerStorage)
                {
                    success = true;
                }
            }

            return success;
        }

        public virtual HistoryBuffer Query(string[] args)
        {
            HistoryBuffer buffer = null;

            // [0] = pointname
            // [1] = funcname
            // [2] = start time
            // [3] = end time
            // [4] = interpolation seconds
            // [5] = interpolation method ("average", "minmax")
            // [6] = include bounds 0/1

            var pointName = args[0];
            // The arguments are split by position as the layout comment above describes; a shorter
            // array throws IndexOutOfRangeException when a missing index is read.
            var funcName = args[1];

            bool includeBounds = false;
            // Start and end are parsed with the invariant culture so that "1.5" reads the same on
            // any locale; args[4] below is parsed with the current culture.
            double startTime = double.Parse(args[2], System.Globalization.CultureInfo.InvariantCulture);
            double endTime = double.Parse(args[3], System.Globalization.CultureInfo.InvariantCulture);
            double interpolateBy = endTime / 100;
            string aggregationFunction = null;

            // The start value goes through UnixTimeToWindowsTime, is read as an OLE Automation
            // date and is marked UTC.
            DateTime dtStartTime = DateTime.FromOADate(DataPointBase.UnixTimeToWindowsTime(startTime));
            dtStartTime = DateTime.SpecifyKind(dtStartTime, DateTimeKind.Utc);
            // The end argument is a length in seconds after the start, and a negative value means
            // up to the current UTC time. Example: start S and end 3600 query one hour from S; end
            // -1 queries from S to now.
            DateTime dtEndTime = endTime < 0 ? DateTime.Now.ToUniversalTime() : dtStartTime + TimeSpan.FromSeconds(endTime);
            dtEndTime = DateTime.SpecifyKind(dtEndTime, DateTimeKind.Utc);

            // Dispatch by function name. Any name not matched here falls through to the plain
            // delta query.
            if (funcName == "StatisticalInterpolator")
            {
                interpolateBy = double.Parse(args[4]);
                // A missing aggregation argument becomes an empty string.
                aggregationFunction = args.Length > 5 ? args[5] : "";
                includeBounds = args.Length > 6 ? int.Parse(args[6]) != 0 : true;
                TimeSpan interval = TimeSpan.FromSeconds(interpolateBy);
                buffer = Query(pointName, dtStartTime, dtEndTime, aggregationFunction, interval);
            }
            else if (funcName == "PeriodicInterpolator")
            {
                interpolateBy = double.Parse(args[4]);
                buffer = Query(pointName, dtStartTime, dtEndTime, interpolateBy);
            }
            else if (funcName == "NoInterpolator")
            {
                funcName = null;
                includeBounds = int.Parse(args[4]) != 0;
                buffer = Query(pointName, dtStartTime, dtEndTime, includeBounds);
            }
            else
            {
                includeBounds = false;
                buffer = Query(pointName, dtStartTime, dtEndTime, includeBounds);
            }

            return buffer;
        }

        /// <summary>
        /// The number of buckets is the span divided by the interval, rounded up. Example: a 3600 s
        /// span at 60 s gives 60; a 90 s span at 60 s gives ceil(1.5) = 2.
        /// </summary>
        public virtual HistoryBuffer Query(string pointName, DateTime startUtc, DateTime endUtc, double interpolateSeconds)
        {
            // An interval of 0 gives infinity and an end before the start gives a negative value;
            // Convert.ToUInt64 throws OverflowException for both.
            ulong resolution = Convert.ToUInt64(Math.Ceiling((endUtc - startUtc).TotalSeconds / interpolateSeconds));
            var query = EllelixHistorian.CreateHistoryQuery();
            var args = CreateQueryArgs(pointName, startUtc, endUtc);
            // Replaces the defaults set by CreateQueryArgs with averaged, interpolated retrieval.
            args.AggregationType = HistorianAggregationType.Average;
            args.RetrievalMode = HistorianRetrievalMode.Interpolated;
            args.InterpolationType = HistorianInterpolationType.NoOffsetClip;
            args.Resolution = resolution;

            return RunQuery(pointName, query, args);
        }

        public virtual HistoryBuffer Query(string pointName, DateTime startUtc, DateTime endUtc, bool returnBounds)
        {
            var query = EllelixHistorian.CreateHistoryQuery();
            var args = CreateQueryArgs(pointName, startUtc, endUtc);
            args.AggregationType = HistorianAggregationType.Average;
            // Delta retrieval returns values as they were recorded, one row each, with no
            // bucketing.
            args.RetrievalMode = HistorianRetrievalMode.Delta;            

            return RunQuery(pointName, query, args);
        }

        public virtual HistoryBuffer Query(string pointName, DateTime startUtc, DateTime endUtc, string aggregationFunction, TimeSpan aggregationTime)
        {
            // Same bucket count as the periodic overload, taken from the TimeSpan; it has the same
            // OverflowException cases.
            ulong resolution = Convert.ToUInt64(Math.Ceiling((endUtc - startUtc).TotalSeconds / aggregationTime.TotalSeconds));
            HistorianAggregationType type = HistorianAggregationType.Average;
            var queryAll = aggregationFunction == "MinMax";
            var query = EllelixHistorian.CreateHistoryQuery();
            var args = CreateQueryArgs(pointName, startUtc, endUtc);
            args.AggregationType = type;
            args.RetrievalMode = HistorianRetrievalMode.Interpolated;
            args.InterpolationType = HistorianInterpolationType.NoOffsetClip;
            args.Resolution = resolution;

            return RunQuery(pointName, query, args);
        }

        /// <summary>
        /// Write a list of new values to the database. The returned task will indicate success or failure
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public async Task<bool> Write(IEnumerable<PointVQT> points)
        {
            var success = false;

            // Nothing is sent after the owner has terminated, and the call returns false.
            if (!Owner.IsTerminated)
            {
                // Streamed writes need the store-and-forward connection, and NonStreamed writes
                // need the server connection. Example: Streamed with ConnectedToStoreForward false
                // fails this check and returns false. Any other type passes both checks.
                if (Status.ConnectedToStoreForward || TransmissionType != EllelixTransmissionType.Streamed)
                {
                    if (Status.ConnectedToServer || TransmissionType != EllelixTransmissionType.NonStreamed)
                    { 
                        // One status object is reused for all points; its TagName is reset for
                        // each point before the lookup.
                        HistorianTagStatus tagStatus = new HistorianTagStatus();
                        HistorianDataValueList batch = null;

                        // After this point success turns false only when the batch cannot be
                        // allocated or a streamed add fails; unknown tags, tag errors and batch
                        // add or send failures are only logged.
                        success = true;

                        // If this write type is non-streamed then create a historian non-streamed batch to buffer the results
                        // into. It will only be sent when we are disconnected, or after the update is complete
                        if (TransmissionType == EllelixTransmissionType.NonStreamed)
                        {
                            batch = EllelixHistorian.CreateHistorianDataValueList(HistorianDataCategory.NonStreamed);
                            if (batch == null)
                            {
                                Log(LogLevel.Critical, "Could not allocate value transmission buffer");
                                success = false;
                            }
                        }

                        if (success)
                        {
                            foreach (var point in points)
                            {
                                // The original name is used to read point metadata in GetTag,
                                // while point.Name supplies the tag name.
                                var originalName = (point as HistorianVQT)?.OriginalName ?? point.Name;
                                var historyTagIndex = GetTag(originalName, point.Name);
                                if (historyTagIndex != null)
                                {
                                    tagStatus.TagName = historyTagIndex.TagName;
                                    // The tag's status is checked before each value, and tags
                                    // reporting an error are skipped.
                                    EllelixHistorian.GetTagStatusByName(ref tagStatus);
                                    if (tagStatus.ErrorOccurred)
                                    {
                                        Log(LogLevel.Critical, "Tag error: {0}: {1}", point.Name, tagStatus.Error.ErrorDescription);
                                    }
                                    else
                                    {
                                        // Built as Float, then its type is replaced with the tag's
                                        // actual type on the lines below.
                                        HistorianDataValue value = new HistorianDataValue(historyTagIndex.TagKey, HistorianDataType.Float);

                                        value.OpcQuality = (uint)point.Quality;
                                        // The timestamp is read as an OLE Automation date and
                                        // marked UTC without converting it.
                                        value.StartDateTime = DateTime.SpecifyKind(DateTime.FromOADate(point.Timestamp), DateTimeKind.Utc);
                                        
                                        value.DataValueType = historyTagIndex.TagDataType;

                                        if (historyTagIndex.TagDataType == HistorianDataType.WideString || historyTagIndex.TagDataType == HistorianDataType.String)
                                            value.StringValue = point.Value?.ToString();
                                        else if (historyTagIndex.TagDataType == HistorianDataType.Bool || historyTagIndex.TagDataType == HistorianDataType.Unknown)
                                            continue;   // Don't support Bool or Unknown types
                                        else
                                            value.Value = Convert.ToDouble(point.Value);

                                        _LastError = null;

                                        if (TransmissionType == EllelixTransmissionType.Streamed)
                                        {
                                            // A streamed value is sent at once. A failure marks
                                            // the whole call as failed, but the remaining points
                                            // are still processed.
                                            if (EllelixHistorian.AddStreamedValue(value, out _LastError) == false)
                                            {
                                                success = false;
                                                Log(LogLevel.Critical, "Could not add data value for {0}: {1}: {2}", historyTagIndex.TagName, _LastError.ErrorCode, _LastError.ErrorDescription);
                                            }
                                        }
                                        else if (batch.Add(value, out _LastError) == false)
                                        {
                                            // If batch is too large to add more values, try sending the batch
                                            if (_LastError.ErrorType == HistorianAccessError.ErrorTypeValue.BufferOverflow && _LastError.ErrorCode == 176)
                                            {
                                                // When this specific overflow error occurs, the
                                                // batch is sent and the same value is added once
                                                // more. A second failure is only logged.
                                                if (EllelixHistorian.SendValues(batch, out var sendError) == false)
                                                {
                                                    Log(LogLevel.Critical, "Could not send non-streamed data: {0}", sendError.ErrorDescription);
                                                }
                                                else
                                                {
                                                    if (batch.Add(value, out _LastError) == false)
                                                    {
                                                        Log(LogLevel.Critical, "Could not add data value for {0}: {1}: {2}", historyTagIndex.TagName, _LastError.ErrorCode, _LastError.ErrorDescription);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                Log(LogLevel.Critical, "Could not add data value for {0}: {1}: {2}", historyTagIndex.TagName, _LastError.ErrorCode, _LastError.ErrorDescription);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    Log(LogLevel.Critical, "Could not find historian tag for point: {0}", point.Name);
                                }
                            }
                        }

                        // Whatever remains in the batch is sent once after the loop. A send
                        // failure is logged and leaves success unchanged.
                        if (TransmissionType == EllelixTransmissionType.NonStreamed)
                        {
                            if (EllelixHistorian.SendValues(batch, out var sendError) == false)
                            {
                                Log(LogLevel.Critical, "Could not send non-streamed data: {0}", sendError.ErrorDescription);
                            }
                        }
                    }
                }
            }

            return success;
        }
        
        // ================ Internal Functions ================

        private string ValidTagName(string pointName)
        {
            // Colons become dots, and then each remaining character outside letters, digits,
            // underscore and dot becomes an underscore. Example: "Area:Pump 1/Speed" becomes
            // "Area.Pump_1_Speed". Distinct names such as "a b" and "a_b" both map to "a_b" and
            // share one cache entry.
            var name = pointName.Replace(':', '.');
            name = pointNameCleanup.Replace(name, "_");
            return name;
        }
        
        /// <summary>
        /// Returns the cached tag if there is one. Otherwise it looks up an existing tag
        /// (read-only) or builds and adds a new one (writable). Only non-null tags are cached, so a
        /// failure is retried on the next call.
        /// </summary>
        private HistorianTag GetTag(string originalPointName, string tagName)
        {
            HistorianTag tag = null;
            // The tag name falls back to the original point name when it is null.
            tagName = tagName ?? originalPointName;
            tagName = ValidTagName(tagName);

            lock (TagIdTable)
                TagIdTable.TryGetValue(tagName, out tag);
            if (tag == null)
            {
                if (IsReadOnly)
                {
                    if (EllelixHistorian.GetTagInfoByName(tagName, true, out tag, out var error) == false)
                    {                        
                        Log(LogLevel.Critical, "Could not find tag {0} in historian: {1}: {2}", tagName, error?.ErrorCode, error?.ErrorDescription);
                    }
                }
                else
                {
                    tag = new HistorianTag(tagName, HistorianDataType.Float);

                    uint tagId;
                    // Metadata is read with the original point name, not the cleaned tag name, and
                    // only the first result is used.
                    var readPoint = Owner.ReadPoints(new string[] { originalPointName }, true)[0];
                    if (readPoint?.MetaInfo != null)
                    {
                        if (!string.IsNullOrEmpty(readPoint.MetaInfo.Eu))
                            tag.EngineeringUnit = readPoint.MetaInfo.Eu;
                        // Each range or label pair is copied only when its validity flag is set,
                        // so the tag keeps its defaults otherwise.
                        if (readPoint.MetaInfo.ValidFlags.HasFlag(MetadataFlags.EngineeringRange))
                        {
                            tag.MaxEU = readPoint.MetaInfo.EuHigh;
                            tag.MinEU = readPoint.MetaInfo.EuLow;
                        }
                        if (readPoint.MetaInfo.ValidFlags.HasFlag(MetadataFlags.RawRange))
                        {
                            tag.MaxRaw = readPoint.MetaInfo.InstrumentHigh;
                            tag.MinRaw = readPoint.MetaInfo.InstrumentLow;
                        }
                        if (readPoint.MetaInfo.ValidFlags.HasFlag(MetadataFlags.Alarming))
                        {
                            tag.MessageOn = readPoint.MetaInfo.ContactCloseLabel;
                            tag.MessageOff = readPoint.MetaInfo.ContactOpenLabel;
                        }
                        if (readPoint.MetaInfo.ValidFlags.HasFlag(MetadataFlags.EngineeringUnits))
                        {
                            tag.TagDescription = readPoint.MetaInfo.Description;
                        }
                    }

                    // Storage type is read from settings every time a tag is created.
                    tag.TagStorageType = Settings.GetEnum<HistorianStorageType>("StorageType");

                    if (readPoint != null)
                    {
                        // Text points become WideString tags with no interpolation, boolean points
                        // become Discrete tags with step sampling, and every other type becomes
                        // Float with NoOffsetClip.
                        switch (readPoint.CanonicalType)
                        {
                            case NTags.VT_BSTR:
                                tag.TagDataType = HistorianDataType.WideString;
                                tag.TagInterpolationType = HistorianInterpolationType.NoInterpolation;
                                break;
                            case NTags.VT_BOOL:
                                tag.TagDataType = HistorianDataType.Discrete;
                                tag.TagInterpolationType = HistorianInterpolationType.StepSample;
                                break;
                            default:
                                tag.TagDataType = HistorianDataType.Float;
                                tag.TagInterpolationType = HistorianInterpolationType.NoOffsetClip;
                                break;
                        }
                    }

                    // When readPoint is null, _LastError may still be null; the log line then shows
                    // empty fields.
                    if ((readPoint == null) || (EllelixHistorian.AddTag(tag, out tagId, out _LastError) == false))
                    {
                        // The tag is cleared so that it is not cached and the caller sees null.
                        Log(LogLevel.Critical, "Could not add tag to historian: {0}: {1}", _LastError?.ErrorCode, _LastError?.ErrorDescription);
                        tag = null;
                    }
                    else
                        tag.TagKey = tagId;
                }
                if (tag != null)
                    lock (TagIdTable)
                        TagIdTable[tagName] = tag;
            }

            return tag;
        }
        
        /// <summary>
        /// Initialize a base query
        /// </summary>
        /// <param name="args"></param>
        /// <param name="pointName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        private void InitializeQuery(BaseQueryArgs args, string pointName, DateTime startTime, DateTime endTime)
        {
            // The name is cleaned the same way as in GetTag, so queries target the same tag that
            // writes use.
            args.TagNames.Add(ValidTagName(pointName));
            args.DataVersion = HistorianVersionType.Version1;
            args.StartDateTime = startTime;
            args.EndDateTime = endTime;
        }

        /// <summary>
        /// Create a new History Query. This query will return a list of values as they were recorded in the historian
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private HistoryQueryArgs CreateQueryArgs(string pointName, DateTime startTime, DateTime endTime)
        {
            var args = new HistoryQueryArgs();
            InitializeQuery(args, pointName, startTime, endTime);
            // These are defaults; the Query overloads override retrieval mode and interpolation as
            // needed.
            args.InterpolationType = HistorianInterpolationType.NoInterpolation;
            args.TimeStampRule = HistorianTimestampRule.PropertyValueRetrievalTimeStampAsUTC;
            args.RetrievalMode = HistorianRetrievalMode.Delta;
            return args;            
        }

        /// <summary>
        /// Create a new analog summary query. This query will return an analog summary of the values within the specified time range
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        private AnalogSummaryQueryArgs CreateAnalogSummaryArgs(string pointName, DateTime startTime, DateTime endTime)
        {
            var args = new AnalogSummaryQueryArgs();
            InitializeQuery(args, pointName, startTime, endTime);
            return args;
        }

        /// <summary>
        /// Called internally by the implementation against the historian API to run a history query
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="query"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private HistoryBuffer RunQuery(string pointName, HistoryQuery query, HistoryQueryArgs args)
        {
            HistorianAccessError error;
            HistoryBuffer buffer = null;
            // Returns null if the query cannot start. If it does start, all rows until MoveNext
            // returns false are collected, and the collected buffer is returned even if EndQuery
            // fails.
            if (query.StartQuery(args, out error) == false)
            {
                Log(LogLevel.Critical, "Start query failed: {0}", error.ErrorDescription);
            }
            else
            {
                var result = new List<HistoryValue>();
                while (query.MoveNext(out error) == true)
                {
                    HistoryValue next;
                    object val;

                    // A non-empty string result wins; otherwise the numeric value is used, so an
                    // empty string result comes back as the numeric field.
                    if (!string.IsNullOrEmpty(query.QueryResult.StringValue))
                        val = query.QueryResult.StringValue;
                    else
                        val = query.QueryResult.Value;

                    // Each row is stamped with its end time converted back to Unix time, and the
                    // raw quality code is cast to PointQuality.
                    next = new HistoryValue(val, 
                        DataPointBase.WindowsTimeToUnixTime(query.QueryResult.EndDateTime.ToOADate()), 
                        (PointQuality)query.QueryResult.OpcQuality);
                    result.Add(next);
                }

                if (query.EndQuery(out error) == false)
                {
                    Log(LogLevel.Critical, "End query failed: {0}", error.ErrorDescription);
                }

                buffer = new HistoryBuffer(result.Count);
                buffer.Values = result.ToArray();
            }

            return buffer;
        }
        
        /// <summary>
        /// Called internally by the implementation against the historian API to run an analog summary query
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private AnalogSummaryQueryResult GetAnalogSummary(string pointName, DateTime startTime, DateTime endTime)
        {
            // Only the first summary row is taken. The result is null when the query fails to
            // start or returns no rows.
            var query = EllelixHistorian.CreateAnalogSummaryQuery();
            var args = CreateAnalogSummaryArgs(pointName, startTime, endTime);;
            AnalogSummaryQueryResult result = null;
            if (query.StartQuery(args, out var error) == false)
            {
                Log(LogLevel.Critical, "Start summary query failed: {0}", error.ErrorDescription);
            }
            else
            {
                if (query.MoveNext(out error) == true)
                {
                    result = query.QueryResult;
                }

                query.EndQuery(out error);
            }

            return result;
        }

        /// <summary>
        /// Query and obtain the history buffer of the start and end points within the historian
        /// </summary>
        /// <param name="pointName"></param>
        /// <returns></returns>
        public HistoryBuffer QuerySpan(string pointName)
        {
            HistoryBuffer buffer = null;

            // The window runs from 7300 days before to 365 days after the current local time, a
            // range meant to cover every stored value.
            var startTime = DateTime.Now - TimeSpan.FromDays(7300);
            var endTime = DateTime.Now + TimeSpan.FromDays(365);

            var queryResult = GetAnalogSummary(pointName, startTime, endTime);
            if (queryResult != null)
            {
                // Entry 0 holds the first stored value and its time, and entry 1 holds the last.
                buffer = new HistoryBuffer(2);
                buffer.Values[0].XAxis = DataPointBase.WindowsTimeToUnixTime(queryResult.FirstDateTime.ToOADate());
                buffer.Values[1].XAxis = DataPointBase.WindowsTimeToUnixTime(queryResult.LastDateTime.ToOADate());
                buffer.Values[0].ValueObj = queryResult.First;
                buffer.Values[1].ValueObj = queryResult.Last;
            }

            return buffer;
        }

        /// <summary>
        /// Query and obtain the first value within the historian
        /// </summary>
        /// <param name="pointName"></param>
        /// <returns></returns>
        public HistoryValue QueryFirst(string pointName)
        {
            // Runs a full summary query and keeps only the first entry; null if the summary
            // failed.
            var buffer = QuerySpan(pointName);
            if (buffer != null)
                return buffer.Values[0];
            return null;
        }

        /// <summary>
        /// Query the last value within the historian
        /// </summary>
        /// <param name="pointName"></param>
        /// <returns></returns>
        public HistoryValue QueryLast(string pointName)
        {
            // Runs the same summary query as QueryFirst and keeps the last entry instead.
            var buffer = QuerySpan(pointName);
            if (buffer != null)
                return buffer.Values[1];
            return null;
        }

        /// <summary>
        /// Query the length of the time series
        /// </summary>
        /// <param name="pointName"></param>
        /// <param name="startUtc"></param>
        /// <param name="endUtc"></param>
        /// <returns></returns>
        public virtual long QueryLength(string pointName, DateTime startUtc, DateTime endUtc)
        {
            long length = 0;
            // The summary's value count for the range, or 0 when the summary query fails.
            var queryResult = GetAnalogSummary(pointName, startUtc, endUtc);
            if (queryResult != null)
                length = (long)queryResult.ValueCount;
            return length;
        }
        
        public bool StartLogging(string pointName)
        {
            // Passing the same name twice makes the tag name and the metadata name identical. The
            // call creates the tag when writable, and the result is true only if a tag was found
            // or created.
            var historyTagIndex = GetTag(pointName, pointName);
            return historyTagIndex != null ? true : false;
        }
    }
}
