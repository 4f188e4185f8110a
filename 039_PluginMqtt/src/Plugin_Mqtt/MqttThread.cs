/*
 * Runs one MQTT broker connection as a connector thread that both publishes and receives point
 * values. Run builds the parsers, the conditioner and the Sparkplug processor from the connection
 * configuration, starts timers, connects through MqttSparkplugClient, and then pumps client
 * messages and thread events until termination. Outgoing point changes land in QueuedPoints, may
 * pass through the DataConditioner into ConditionedPoints, and are formatted and published within
 * the broker's topic, size and rate limits; with forwarding on, chunks of stored history are also
 * fetched from a historian plugin and published. Incoming messages are queued under a lock,
 * drained on the thread, and routed either to the Sparkplug processor or to a message parser whose
 * points go through MqttPointWriteBuffer. Names new to the data model collect in
 * PendingModelPoints, which a 250 ms timer merges into the model after a quiet period, and
 * interlock fields keep each timer's work from overlapping with itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Valrotia;
using Valrotia.Historian;
using Valrotia.Sparkplug;
using DataHubPlugin;
using Newtonsoft.Json.Serialization;
using Plugin_Mqtt.Sparkplug;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Diagnostics;
using Jose;
using MQTTnet.Protocol;

namespace Plugin_Mqtt
{
    public class MqttThread : Valrotia.ServiceConnectorThread
    {
        /// <summary>
        /// Replaced by a new instance on every connection attempt. The main loop disposes it and
        /// sets it to null when pumping reports a disconnect, and Client_Disconnected compares the
        /// event sender against this field so that events from older instances are ignored.
        /// </summary>
        MqttSparkplugClient Client;
        MqttMainThread MainThread;
        MqttMessageParser ReaderMessageParser;     // Parses input messages
        MqttMessageParser WriterMessageParser;     // Parses output messages

        MqttNetLogger MqttLogger;

       
        MqttValueProcessing ValueProcessing;

        /// <summary>
        /// Set in Run to SparkplugEonProcessor for writers, SparkplugAppProcessor for readers, or
        /// SparkplugNullProcessor when Sparkplug is off, so the other members call the same
        /// interface whatever the mode.
        /// </summary>
        ISparkplugProcessor SparkplugHandler;

        DataConditioner Conditioner;

        /// <summary>
        /// When true, AttemptConnection loads the client certificate file itself and hands its PFX
        /// export to TLS; when false, an empty byte array is passed in its place.
        /// </summary>
        bool UsingInMemoryCertificate;

        public MqttConnectionConfig ConnectionConfig { get; private set; }
        private MqttQualityOfServiceLevel ConnectionQos { get {  return MqttQosMap.FromInt(ConnectionConfig.QualityOfService); } }

        /// <summary>
        /// Names of the points seen in incoming messages, recorded on first sight.
        /// DisconnectCleanup derives from it the domains whose point qualities it resets.
        /// </summary>
        HashSet<string> ReceivedPoints = new HashSet<string>();

        /// <summary>
        /// Node map that UpdateModel builds from the data model and copies onto the current client,
        /// and onto each new client in AttemptConnection. Both assignments store a non-null map, so
        /// once a map exists this field does not return to null.
        /// </summary>
        Dictionary<string, SparkplugNode> SparkplugNodes { get; set; }

        /// <summary>
        /// Names waiting to be added to the data model. Access is guarded by locking the set
        /// itself: AddPendingModelPoint fills it, and UpdateModel copies and clears it in one step.
        /// </summary>
        HashSet<string> PendingModelPoints = new HashSet<string>();
        /// <summary>
        /// Points already announced to the Sparkplug model. The first valid change of a point that
        /// is not in this set raises the birth-message flag.
        /// </summary>
        HashSet<string> SparkplugModelPoints = new HashSet<string>();
        bool _SparkplugRequiresBirthMessage = false;
        DateTime _SparkplugRequireBirthMessageTime = DateTime.Now;
        /// <summary>
        /// Reads true only after the flag has been set and 250 ms have passed since the last
        /// assignment, because every set restarts the window. Example: set to true at t = 0, a read
        /// at 100 ms returns false and a read at 300 ms returns true; a further set at 200 ms would
        /// push the first true read past 450 ms.
        /// </summary>
        private bool SparkplugRequiresBirthMessage
        {
            get
            {
                return _SparkplugRequiresBirthMessage && DateTime.Now > _SparkplugRequireBirthMessageTime + TimeSpan.FromMilliseconds(250);
            }
            set
            {
                _SparkplugRequireBirthMessageTime = DateTime.Now;
                _SparkplugRequiresBirthMessage = value;
            }
        }


        PointRegistrar Registrar;
        /// <summary>
        /// Computed once in Run. AttemptConnection disables the registrar while a connection is
        /// being set up, and afterwards it is re-enabled with this value.
        /// </summary>
        bool RegistrarShouldBeEnabled;
        private string SenderId { get { return ConnectionConfig.SenderId; } }
        Timer ModelUpdateTimer;
        Timer ConnectionRetryTimer;
        /// <summary>
        /// Created only when MaximumUpdateRateMs is positive. When it is null, OnPointTransmitReady
        /// publishes queued changes immediately instead of waiting for a tick.
        /// </summary>
        DriftlessTimer CollectionTimer;
        /// <summary>
        /// 0 when idle and 1 while a collection publish is running. CollectionTimerTick sets it and
        /// the end of MaybePublishPoints clears it, so ticks that arrive during a slow publish are
        /// dropped rather than stacked.
        /// </summary>
        int CollectionTimerInterlock = 0;
        Timer TransmissionTimer;
        /// <summary>
        /// Works like CollectionTimerInterlock for the 1 ms transmission timer, but it is released
        /// in a finally block inside the queued work itself.
        /// </summary>
        int TransmissionTimerInterlock = 0;

        /// <summary>
        /// Set only by OnTerminate. It ends the main loop, makes AttemptConnection do nothing, and
        /// causes disconnect events to be ignored.
        /// </summary>
        bool TerminateRequested = false;
        /// <summary>
        /// True only while AttemptConnection is inside its try block, so a retry tick that arrives
        /// during a slow connect does not start a second attempt.
        /// </summary>
        bool IsConnecting = false;
        bool IsConnected { get { return Client == null ? false : Client.IsConnected; } }
        bool IsWriter { get { return ConnectionConfig.PushDataPoints; } }
        bool IsReader { get { return ConnectionConfig.PullDataTopics; } }
        /// <summary>
        /// Changes collected from the host in arrival order. They are published directly when
        /// conditioning is off and otherwise moved into the conditioner; a failed publish pushes
        /// points back onto the front.
        /// </summary>
        private Valrotia.DequeNET.ConcurrentDeque<MqttVqt> QueuedPoints = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>();
        /// <summary>
        /// Conditioner output waiting to be published. A failed publish pushes its unsent points
        /// back onto the front, so order is kept across retries.
        /// </summary>
        private Valrotia.DequeNET.ConcurrentDeque<MqttVqt> ConditionedPoints = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>();

        /// <summary>
        /// Time at which a name was last added to PendingModelPoints. PendingModelTick only starts
        /// a model update once 250 ms have passed since then.
        /// </summary>
        DateTime LastModelUpdate = DateTime.MinValue;

        /// <summary>
        /// Accumulation window handed to MqttPointWriteBuffer in Run. The Sparkplug processor is
        /// given its own literal value of 100.
        /// </summary>
        int WriteBufferAccumulationMs = 100;
        MqttAdvancedFormatManager FormatManager;
        X509Certificate2 CACertificate;
        private MqttNameProcessing ReaderNameProcessing { get { return ConnectionConfig.ReaderNameProcessing; } }
        private MqttNameProcessing WriterNameProcessing { get { return ConnectionConfig.WriterNameProcessing; } }

        MqttPointWriteBuffer WriteBuffer;
        /// <summary>
        /// Set when a publish reports MosqErrTimeout. While it is set, OnPointChange answers
        /// Blocked, and MaybePublishPoints clears it and unblocks point changes once the queue it
        /// publishes from is empty.
        /// </summary>
        bool IsBlockedOnInternalClient = false;

        // Publish result reported by the internal client when the message could not be sent in time
        const int MosqErrTimeout = 27;

        /// <summary>
        /// License type requested in Run. If it cannot be acquired, no connection is made and the
        /// thread terminates.
        /// </summary>
        static string LinkLicenseType = "MQL";

        /// <summary>
        /// Creates a missing point only when its name contains ':', the separator
        /// GetDomainsFromPoints uses between domain and point name, and pends the new name for the
        /// data model. A missing name without ':' is not created, and the null lookup result is
        /// returned.
        /// </summary>
        public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            var point = Model.LookupPoint(name);
            if (point == null && name.IndexOf(':') >= 0)
            {
                point = Model.LookupOrCreatePoint(name, referencePoints);
                AddPendingModelPoint(name);
            }
            return point;
        }
        /// <summary>
        /// Unlike the single-name overload, this pends every name the model lacks without checking
        /// for ':'. The lookup runs before the model creates the names, so only names that were
        /// truly missing are pended.
        /// </summary>
        public override DataPoint[] LookupOrCreatePoint(string[] names, Dictionary<string, DataPoint> referencePoints = null)
        {
            foreach (string name in names.Where((x) => Model.LookupPoint(x) == null))
                AddPendingModelPoint(name);
            return Model.LookupOrCreatePoint(names, referencePoints);
        }
        /// <summary>
        /// Records the status on the configuration, posts SetConnectionStatus for this connection
        /// id to the main thread asynchronously, and then passes the status to the base thread.
        /// </summary>
        public void SetStatus(string status)
        {
            ConnectionConfig.SetStatus(status);
            MainThread.RunInMainlineAsync(() =>
            {
                MainThread.SetConnectionStatus(ConnectionConfig.Id, status);
            });
            base.SetStatus(status);
        }

        /// <summary>
        /// Thread body. The parsers, the conditioner and the Sparkplug processor are built before
        /// the timers start, while WriteBuffer and FormatManager are built after them. The method
        /// then connects and loops until termination is requested or event processing returns a
        /// negative value, and it ends with SelfTerminate in all cases, including when no license
        /// is available.
        /// </summary>
        public override void Run()
        {
            base.Run();
            var args = (ConnectorThreadArgs<MqttConnectionConfig>)Argument;
            MainThread = args.MainThread as MqttMainThread;
            ConnectionConfig = args.ConnectionConfig;
            // Example: with Sparkplug off this is true. With Sparkplug on it is true only when the
            // connection is neither read-only nor forwarding, so a read-only Sparkplug reader
            // keeps its registrar disabled.
            RegistrarShouldBeEnabled = !ConnectionConfig.IsSparkplugEnabled || (!ConnectionConfig.SparkplugConfig.IsReadOnly && !ConnectionConfig.EnableForwarding);
            // Passed to PointRegistrar unchanged. It is true when Sparkplug is off, or when the
            // Sparkplug connection acts as an EON device.
            bool reuseThread = !ConnectionConfig.IsSparkplugEnabled || ConnectionConfig.SparkplugConfig.IsEonDevice;
            Registrar = new PointRegistrar(this, "Mqtt Client", RegistrarShouldBeEnabled, reuseThread);
            SetTypeName("MQTT Client");
            SetDescription($"{ConnectionConfig.Label} to {ConnectionConfig.Hostname}:{ConnectionConfig.Port}{(string.IsNullOrEmpty(ConnectionConfig.Username) ? "" : $" as {ConnectionConfig.Username}")}");
            ValueProcessing = new MqttTextValueProcessing();
            ReaderMessageParser = new MqttMessageParser(ConnectionConfig.ParserConfiguration, ReaderNameProcessing, SenderId, ConnectionConfig.ClientId);
            WriterMessageParser = new MqttMessageParser(ConnectionConfig.ParserConfiguration, WriterNameProcessing, SenderId, ConnectionConfig.ClientId);

            // MaximumUpdateRateMs is read here, before the forwarding and sampling default further
            // down may replace it.
            Conditioner = new DataConditioner(ConnectionConfig.AccumulationType, TimeSpan.FromMilliseconds(ConnectionConfig.MaximumUpdateRateMs), ConnectionConfig.SamplingEnabled, ConnectionConfig.SampleIsSorted, ConnectionConfig.IgnoreBadQuality, ConnectionConfig.SendAllPoints);

            if (ConnectionConfig.IsSparkplugEnabled)
            {
                // Sparkplug topics need a non-empty root. When both the prefix domain and the
                // output prefix are empty, "spb" is used and written back into the configuration.
                if (string.IsNullOrEmpty(ReaderNameProcessing.PrefixDomain) && string.IsNullOrEmpty(ConnectionConfig.SparkplugConfig.OutputTopicPrefix))
                {
                    Log(LogLevel.Warning, "Prefix domain and sparkplug prefix cannot both be empty.  Using 'spb'.");
                    ConnectionConfig.SparkplugConfig.OutputTopicPrefix = "spb";
                }
                Valrotia.Sparkplug.SparkplugProcessor processor;
                // Writers get SparkplugEonProcessor and readers get SparkplugAppProcessor; both
                // receive the same settings below, and their outgoing messages are published
                // through SparkplugHandler_OnEventPublish.
                if (IsWriter)
                    processor = new SparkplugEonProcessor(this);
                else
                    processor = new SparkplugAppProcessor(this);
                processor.ClientIsAuthoritative = true;
                processor.NameProcessing = ReaderNameProcessing;
                processor.WriteBufferAccumulationMs = 100;
                processor.Registrar = Registrar;
                processor.OnEventPublish += SparkplugHandler_OnEventPublish;
                processor.IsReadOnly = ConnectionConfig.SparkplugConfig.IsReadOnly;
                processor.ApplicationId = ConnectionConfig.SparkplugConfig.SparkplugApplicationId;
                processor.IsEonDevice = ConnectionConfig.SparkplugConfig.IsEonDevice;
                processor.EonNodeName = ConnectionConfig.SparkplugConfig.EonNodeName;
                processor.EonGroupName = ConnectionConfig.SparkplugConfig.EonGroupName;
                processor.IsNonPrimaryApplication = ConnectionConfig.SparkplugConfig.IsNonPrimaryApplication;
                processor.IsPrimaryApplication = ConnectionConfig.SparkplugConfig.IsPrimaryApplication;

                // With a prefix domain, the domain becomes the topic prefix and the configured
                // output prefix becomes the Sparkplug prefix. Without one, the output prefix
                // serves as the topic prefix and no Sparkplug prefix is set.
                if (ReaderNameProcessing.UsePrefixDomain)
                {
                    processor.SparkplugPrefix = ConnectionConfig.SparkplugConfig.OutputTopicPrefix;
                    processor.TopicPrefix = ReaderNameProcessing.PrefixDomain;
                }
                else
                {
                    processor.TopicPrefix = ConnectionConfig.SparkplugConfig.OutputTopicPrefix;
                    processor.SparkplugPrefix = null;
                }
                SparkplugHandler = processor as ISparkplugProcessor;
            }
            else
                SparkplugHandler = new SparkplugNullProcessor(this);

            // A format that cannot be validated is only logged. The thread carries on with the
            // parsers as they stand.
            try
            {
                ReaderMessageParser.ExtractMemberMappingFromFormatString(ReaderMessageParser.GetValidJson());
                WriterMessageParser.ExtractMemberMappingFromFormatString(WriterMessageParser.GetValidJson());
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Could not validate message format: {0}", GetExceptionMessage(ex));
            }

            // The model tick runs every 250 ms. The retry timer first fires after RetryMs and then
            // at the same period, calling AttemptConnection, which does nothing while a connection
            // exists.
            ModelUpdateTimer = new Timer(PendingModelTick, null, 250, 250);
            ConnectionRetryTimer = new Timer(RetryTimerTick, null, ConnectionConfig.RetryMs, ConnectionConfig.RetryMs);

         
            // Forwarding and sampling both need a periodic collection tick. A rate of 0 or below
            // is replaced by 1000 ms and stored in the configuration, so the collection timer
            // below is always created in these modes.
            if (ConnectionConfig.EnableForwarding || ConnectionConfig.SamplingEnabled)
            {
                if (ConnectionConfig.MaximumUpdateRateMs <= 0)
                {
                    Log(LogLevel.Verbose, "Forwarding or sampling is enabled, but update rate is set to 0.  Using an update rate of 1000ms.");
                    ConnectionConfig.MaximumUpdateRateMs = 1000;
                }
            }

            if (ConnectionConfig.MaximumUpdateRateMs > 0 )
            {
                CollectionTimer = new DriftlessTimer(ConnectionConfig.MaximumUpdateRateMs, ConnectionConfig.MaximumUpdateRateMs, CollectionTimerTick);
                CollectionTimer.Start();
            }

            // Fires every millisecond to publish queued changes between collection ticks.
            // TransmissionTimerTick does nothing while forwarding is enabled.
            TransmissionTimer = new Timer(TransmissionTimerTick, null, TimeSpan.FromMilliseconds(1), TimeSpan.FromMilliseconds(1));
              
            SetStatus("Starting");

            // The logger name includes the managed thread id, which makes it distinct per
            // connection thread. Its messages are mapped into this thread's log by
            // MqttLogger_LogMessagePublished.
            MqttLogger = new MqttNetLogger($"MqttClientLogger{Thread.CurrentThread.ManagedThreadId}");
            MqttLogger.LogMessagePublished += MqttLogger_LogMessagePublished;

            WriteBuffer = new MqttPointWriteBuffer(this, WriteBufferAccumulationMs);

            // Cloud presets overwrite the broker limits. They are checked in the order Amazon,
            // Azure, Google, and only the first enabled one is applied.
            if (ConnectionConfig.IsAmazonEnabled)
                ConnectionConfig.BrokerLimits.SetAwsDefaults();
            else if (ConnectionConfig.IsAzureEnabled)
                ConnectionConfig.BrokerLimits.SetAzureDefaults();
            else if (ConnectionConfig.IsGoogleEnabled)
                ConnectionConfig.BrokerLimits.SetGooogleDefaults();

            if (ConnectionConfig.UseAdvancedParser)
            {
                // The advanced format manager takes the reader name processing when the connection
                // reads and the writer one otherwise. Messages it asks to send are published by
                // FormatManager_PublishRequested.
                var nameProcessing = IsReader ? ConnectionConfig.ReaderNameProcessing : ConnectionConfig.WriterNameProcessing;
                FormatManager = new MqttAdvancedFormatManager(ConnectionConfig.AdvancedParser, this, new ScriptRuntimeData()
                {
                    DefaultDomain = nameProcessing.PrefixDomain,
                    UseDefaultDomain = nameProcessing.UsePrefixDomain,
                    IsBroker = true,
                    IsTesting = false
                });
                FormatManager.PublishRequested += FormatManager_PublishRequested;
            }

            Callbacks.SetPointQueueDepth(10);

            if (!AcquireLicense(LinkLicenseType))
            {
                Log(LogLevel.Error, "Could not acquire license: {0}", LinkLicenseType);
            }
            else
            {


                bool terminated = false;
                // The first connection is attempted directly. Later attempts come from the retry
                // timer once the main loop has dropped a dead client.
                AttemptConnection();

                // On Disconnected the client is disposed and set to null, so IsConnected turns
                // false and the retry timer can reconnect; meanwhile ProcessOneEvent(1000) handles
                // thread events. A negative result from either event call ends the loop.
                while (!TerminateRequested && !terminated)
                {
                    MessagePumpResult statusMqtt = PumpMessages(true);

                    switch (statusMqtt)
                    {
                        case MessagePumpResult.Disconnected:
                            if (Client != null)
                            {
                                Client.Dispose();
                                Client = null;
                            }
                            int statusWin = ProcessOneEvent(1000);
                            if (statusWin < 0)
                                terminated = true;
                            break;

                        case MessagePumpResult.Terminating:
                            terminated = true;
                            break;

                        case MessagePumpResult.Ok:
                            break;
                    }
                }
            }
            SelfTerminate();
        }
        private enum MessagePumpResult
        {
            Ok = 0, Terminating = 1, Disconnected = 2
        }

        /// <summary>
        /// Without a connected client, the result is Disconnected. Otherwise client messages are
        /// processed, and a non-zero status disconnects the client with that status and reports
        /// Disconnected. When includeWindows is set, a negative event result overrides the result
        /// with Terminating. Only the main loop passes true; ActiveSleep and OnTerminate pass false
        /// so they do not consume thread events.
        /// </summary>
        private MessagePumpResult PumpMessages(bool includeWindows = true)
        {
            MessagePumpResult result = MessagePumpResult.Ok;
            var client = Client;
            if (client != null && client.IsConnected)
            {
                int mosqStatus = client.ProcessMessages(0, 100);
                if (mosqStatus != 0)
                {
                    client.Disconnect(mosqStatus);
                    result = MessagePumpResult.Disconnected;
                }
                if (includeWindows)
                {
                    int winStatus = ProcessOneEvent(1);
                    if (winStatus < 0)
                        result = MessagePumpResult.Terminating;
                }
            }
            else
                result = MessagePumpResult.Disconnected;
            return result;
        }

        /// <summary>
        /// Waits while keeping the client serviced, in steps of roughly 1 ms. The loop ends at
        /// sleepMs or as soon as pumping returns anything other than Ok. With no connected client,
        /// the first pass returns Disconnected, so the wait ends after about one millisecond.
        /// </summary>
        private void ActiveSleep(int sleepMs)
        {
            DateTime startTime = DateTime.Now;
            TimeSpan elapsedTime;
            MessagePumpResult status;
            do
            {
                elapsedTime = DateTime.Now - startTime;
                if (elapsedTime.TotalMilliseconds >= sleepMs)
                    break;
                status = PumpMessages(false);
                Thread.Sleep(1);
            } while (status == MessagePumpResult.Ok);
        }

        /// <summary>
        /// The hierarchy change is applied to the model, and every name is then pended so that the
        /// next model tick re-emits the domains and, with Sparkplug on, rebuilds the node map.
        /// </summary>
        public override void OnHierarchyChange(List<string> pointNames)
        {
            if (Model != null)
            {
                Model.ProcessHierarchyChange(pointNames);
                pointNames.ForEach((x) => AddPendingModelPoint(x));
            }
        }
        /// <summary>
        /// Publishes a message requested by the advanced format manager as UTF-8 text, casting the
        /// configured QoS integer directly rather than going through MqttQosMap.
        /// </summary>
        private void FormatManager_PublishRequested(object sender, PublishRequestArgs e)
        {
            Client.Publish(new MQTTnet.MqttApplicationMessage()
            {
                Payload = Encoding.UTF8.GetBytes(e.Message),
                Retain = e.Retain,
                Topic = e.Topic,
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)ConnectionConfig.QualityOfService
            });
        }

        /// <summary>
        /// Messages built by the Sparkplug processor go out through the current client. They are
        /// dropped while no client exists.
        /// </summary>
        private void SparkplugHandler_OnEventPublish(object sender, MqttApplicationMessage e)
        {
            Client?.Publish(e);
        }

        private void MqttLogger_LogMessagePublished(object sender, MqttNetLogMessagePublishedEventArgs e)
        {
            // Info maps to Verbose and Verbose maps to Diagnostic. Any level not listed stays
            // Verbose, and the exception text is appended after a colon.
            LogLevel level = LogLevel.Verbose;
            switch (e.TraceMessage.Level)
            {
                case MqttNetLogLevel.Error:
                    level = LogLevel.Error;
                    break;
                case MqttNetLogLevel.Warning:
                    level = LogLevel.Warning;
                    break;
                case MqttNetLogLevel.Info:
                    level = LogLevel.Verbose;
                    break;
                case MqttNetLogLevel.Verbose:
                    level = LogLevel.Diagnostic;
                    break;
            }
            string message = e.TraceMessage.Message + ": " + GetExceptionMessage(e.TraceMessage.Exception);
            Log(level, message);
        }
        /// <summary>
        /// A format string that fails with the given arguments is logged as it stands instead of
        /// throwing. The label and client id are prefixed, and trailing newlines, spaces and tabs
        /// are trimmed.
        /// </summary>
        public void Log(Valrotia.LogLevel level, string format, params object[] args)
        {
            string message = format;
            try
            {
                if (args != null && args.Length > 0)
                    message = string.Format(format, args);
            }
            catch
            { }
            string logMessage = $"[MQTT: {ConnectionConfig.Label}] {ConnectionConfig.ClientId}: {message}";
            DataHubLog(LogFacility.ServiceConnector, level, logMessage.TrimEnd('\n', '\r', ' ', '\t'));
        }

        /// <summary>
        /// Ignores names that are already pending and names the registrar does not want. Each
        /// accepted name restamps LastModelUpdate, so a steady stream of new names keeps postponing
        /// the model update: names arriving every 100 ms hold it back until 250 ms pass without
        /// one.
        /// </summary>
        void AddPendingModelPoint(string pointName)
        {
            lock (PendingModelPoints)
            {
                if (!PendingModelPoints.Contains(pointName) && Registrar.WantPoint(pointName))
                {
                    PendingModelPoints.Add(pointName);
                    LastModelUpdate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Hands changes to the base class for normal publishing, or, with Sparkplug, queues them
        /// on the Sparkplug processor. The return value lets the host hold back further changes
        /// while the client is blocked.
        /// </summary>
        public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
        {
            bool modelWillChange, modelWillForward;
            // With PublishOnlyGoodQuality off, every quality counts as good.
            bool goodQuality = point.IsGoodQuality || !ConnectionConfig.PublishOnlyGoodQuality;
            bool goodPattern = Registrar.ProcessPoint(point.FullName, true, out modelWillChange, out modelWillForward);
            // Only non-Sparkplug connections pass changes on to the base class, and only changes
            // that are not live updates, that match a registered pattern, that pass the quality
            // check and that carry a value.
            if (!flags.HasFlag(ChangeFlags.LiveUpdate) && goodPattern && goodQuality && point.HasValue)
            {
                if (!ConnectionConfig.IsSparkplugEnabled)
                    base.OnPointChange(point, previous, flags);
            }
            if (goodPattern && point.HasValue)
            {
                // The Sparkplug path runs for writable connections. An EON device takes live
                // updates as well; other roles skip them.
                if (ConnectionConfig.IsSparkplugEnabled && !ConnectionConfig.SparkplugConfig.IsReadOnly)
                {
                    if (ConnectionConfig.SparkplugConfig.IsEonDevice || !flags.HasFlag(ChangeFlags.LiveUpdate))
                    {
                        // The first valid change of a point adds it to the Sparkplug model set,
                        // requests a birth message after the 250 ms window, and pends the name for
                        // the model.
                        if (!SparkplugModelPoints.Contains(point.FullName) && point.IsValid)
                        {
                            SparkplugModelPoints.Add(point.FullName);
                            SparkplugRequiresBirthMessage = true;
                            AddPendingModelPoint(point.FullName);
                        }

                        // The change is queued as a separate DataPoint filled from the host point.
                        var dataPoint = new DataPoint();
                        dataPoint.copy(point);
                        SparkplugHandler.AddPendingDataChange(dataPoint);

                        if (modelWillChange)
                            AddPendingModelPoint(point.FullName);


                        // Replace changes stay pending. With forwarding on, pending changes are
                        // discarded because history goes out through the forwarding path;
                        // otherwise data messages for this node are built and sent immediately.
                        if (!flags.HasFlag(ChangeFlags.Replace))
                        {
                            if (ConnectionConfig.EnableForwarding)
                                SparkplugHandler.ClearPendingDataChanges();
                            else
                            {
                                var messages = SparkplugHandler.BuildDataChangeMessages(SparkplugHandler.MySparkplugNode);
                                SparkplugHandler.SendMqttMessages(messages);
                            }
                        }
                    }
                }
            }

            return IsBlockedOnInternalClient ? PointChangeStatus.Blocked : PointChangeStatus.Ok;
        }
        /// <summary>
        /// Builds a JWT signed with RS256 using the RSA private key of the client certificate file.
        /// The token is valid for one hour: iat 1000 gives exp 4600. The device id and the token
        /// are written into the configuration as username and password, and AttemptConnection calls
        /// this on every attempt, so each connection uses a fresh token.
        /// </summary>
        private string GetGooglePassword()
        {
            long utcSeconds = DateTimeOffset.Now.ToUnixTimeSeconds();
            var claims = new Dictionary<string, object>()
                {
                    {"iat", utcSeconds},
                    {"exp", utcSeconds + 3600},
                    {"aud", ConnectionConfig.GoogleConfig.ProjectId }
                };
            var certificate = new X509Certificate2(ConnectionConfig.ClientCertificateFile, ConnectionConfig.ClientCertificatePassword, X509KeyStorageFlags.Exportable);
            if (certificate != null)
            {
                RSA privateKey = certificate.GetRSAPrivateKey();

                string JWT = Jose.JWT.Encode(claims, privateKey, JwsAlgorithm.RS256);

                ConnectionConfig.Username = ConnectionConfig.GoogleConfig.DeviceId;
                ConnectionConfig.Password = JWT;
            }
            else
            {
                DataHubLog("Could not load certificate file: " + ConnectionConfig.ClientCertificateFile);
            }
            return ConnectionConfig.Password;
        }
        /// <summary>
        /// Sets up and opens a new client when none is connected, none is connecting and
        /// termination has not been requested. Configuration errors, DNS failures and connect
        /// failures are caught and reported as "Failed". The return value is the connection state
        /// afterwards.
        /// </summary>
        private bool AttemptConnection()
        {
            if (!IsConnected && !IsConnecting && !TerminateRequested)
            {
                var selectedPoints = ConnectionConfig.SelectedPoints.ToArray();

                // Removing the handler before adding it keeps exactly one subscription, however
                // many attempts are made.
                base.OnPointTransmitReady -= MqttThread_OnPointTransmitReady;
                base.OnPointTransmitReady += MqttThread_OnPointTransmitReady;

                // The registrar stays disabled until the connection is up; it is re-enabled below
                // or in Client_Connected.
                Registrar.Enable(false);

                RegisterSelectedPoints();

                try
                {
                    IsConnecting = true;
                    SetStatus("Resolve Host");
                    Log(LogLevel.Verbose, "Starting connection");
                    // Only IPv4 addresses are used, and the first one is taken. A host with no
                    // IPv4 address makes the indexing below throw, which the catch reports as a
                    // failed connection.
                    IPAddress[] addrs = Dns.GetHostAddresses(ConnectionConfig.Hostname);
                    addrs = addrs.Where(x => x.AddressFamily == AddressFamily.InterNetwork).ToArray();  // Must be IPv4

                    // Both the keepalive period and its send interval use KeepaliveSecs, and the
                    // communication timeout is twice that value: 30 seconds gives a 60 second
                    // timeout.
                    var optionsBuilder = new MqttClientOptionsBuilder()
                      .WithTcpServer(addrs[0].ToString(), ConnectionConfig.Port)
                      .WithKeepAlivePeriod(TimeSpan.FromSeconds(ConnectionConfig.KeepaliveSecs))
                      .WithKeepAliveSendInterval(TimeSpan.FromSeconds(ConnectionConfig.KeepaliveSecs))
                      .WithCommunicationTimeout(TimeSpan.FromSeconds(ConnectionConfig.KeepaliveSecs * 2)) // Communication timeout should be active even when they are progressing
                      .WithClientId(ConnectionConfig.ClientId);

                    // Each attempt creates a fresh client, and the node map built so far is
                    // carried over so Sparkplug state survives a reconnect.
                    Client = new MqttSparkplugClient(this, ConnectionConfig);
                    if (SparkplugNodes != null)
                        Client.SparkplugNodes = SparkplugNodes;

                    Client.NodeCreated += Client_NodeCreated;
                    Client.DeviceCreated += Client_DeviceCreated;
                    Client.NodeDied += Client_NodeDied;

                    // The Google password is regenerated before the credentials are read below.
                    if (ConnectionConfig.IsGoogleEnabled)
                    {
                        GetGooglePassword();
                    }

                    // Credentials are sent when either the username or the password is non-empty.
                    if (!String.IsNullOrEmpty(ConnectionConfig.Username) || !String.IsNullOrEmpty(ConnectionConfig.Password))
                        optionsBuilder.WithCredentials(ConnectionConfig.Username, ConnectionConfig.Password);

                    if (ConnectionConfig.UseSsl)
                    {
                        // The CA certificate is reloaded on every attempt. A failed load is logged
                        // and leaves the field unchanged, and CustomCertificateValidator uses the
                        // field when it is set.
                        if (!string.IsNullOrEmpty(ConnectionConfig.CACertificateFile))
                        {
                            try
                            {
                                CACertificate = new X509Certificate2(ConnectionConfig.CACertificateFile);
                            }
                            catch (Exception ex)
                            {
                                Log(LogLevel.Error, "Error loading CA certificate: {0}: {1}", ConnectionConfig.CACertificateFile, GetExceptionMessage(ex));
                            }
                        }
                        if (!string.IsNullOrEmpty(ConnectionConfig.ClientCertificateFile))
                        {
                            X509Certificate2 cert = null;
                            byte[] combinedCertificateBytes = null;
                            // PEM files are first turned into a certificate with its key, and
                            // other files are opened as exportable. In both cases the certificate
                            // is exported as PFX bytes. A load failure leaves the bytes null,
                            // which skips the WithTls call below and logs an error.
                            if (UsingInMemoryCertificate)
                            {
                                try
                                {
                                    // If the file is in PEM format, convert it to the required form.
                                    if (ConnectionConfig.ClientCertificateFile.EndsWith(".pem", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        CertificateHelper clientHelper = new CertificateHelper();
                                        // All of the keys plus the certificate retrieval required when the certificate is in PEM format
                                        var combinedPemContents = clientHelper.CertToPem(ConnectionConfig.ClientCertificateFile, ConnectionConfig.ClientCertificatePassword, CertificateParts.AllKeyParts);
                                        cert = clientHelper.PemDataToCertificate(combinedPemContents, ConnectionConfig.ClientCertificatePassword);
                                    }
                                    else
                                        cert = new X509Certificate2(ConnectionConfig.ClientCertificateFile, ConnectionConfig.ClientCertificatePassword, X509KeyStorageFlags.Exportable);

                                    combinedCertificateBytes = cert.Export(X509ContentType.Pfx);
                                }
                                catch (Exception ex)
                                {
                                    Log(LogLevel.Error, "Error loading certificate: {0}: {1}", ConnectionConfig.ClientCertificateFile, GetExceptionMessage(ex));
                                }
                            }
                            else
                                combinedCertificateBytes = new byte[0];

                            // The one AcceptInvalidCertificate setting is passed for all three
                            // boolean TLS flags.
                            if (combinedCertificateBytes != null)
                                optionsBuilder.WithTls(ConnectionConfig.AcceptInvalidCertificate, ConnectionConfig.AcceptInvalidCertificate, ConnectionConfig.AcceptInvalidCertificate, new[] { combinedCertificateBytes });
                            else
                                Log(LogLevel.Error, "Error loading certificate: {0}: {1}", ConnectionConfig.ClientCertificateFile, "No valid certificate found");
                        }
                        else
                            optionsBuilder.WithTls();
                    }


                    // Handlers are attached before Connect, so a connect or disconnect raised
                    // during the call is not missed.
                    Client.ApplicationMessageReceived += Client_ApplicationMessageReceived;
                    Client.Disconnected += Client_Disconnected;
                    Client.Connected += Client_Connected;

                    // With Sparkplug, the model is updated first so that SparkplugNodes exists,
                    // and the STOP will then covers the current nodes. Without Sparkplug, a will
                    // is set only when a will topic is configured.
                    if (ConnectionConfig.IsSparkplugEnabled)
                    {
                        SetStatus("Update Model");
                        UpdateModel();
                        SetStatus("Set Will");
                        var will = SparkplugHandler.BuildLastWillMessage(LastWillMessage.STOP, SparkplugNodes?.Values);
                        optionsBuilder.WithWillMessage(will);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ConnectionConfig.LastWillTopic))
                        {
                            SetStatus("Set Will");
                            // zeroDate set to true gives the will a timestamp of 0 instead of the
                            // current time.
                            var message = BuildLastWillMessage(ConnectionConfig.LastWillMessage, true);
                            optionsBuilder.WithWillMessage(message);
                        }
                    }

                    SetStatus("Connecting");
                    var options = optionsBuilder.Build();
                    // The certificate validator is installed on the built options, after WithTls,
                    // so it governs every server certificate check.
                    options.ChannelOptions.TlsOptions.CertificateValidationCallback = CustomCertificateValidator;
                    Client.Connect(options);
                }
                catch (Exception ex)
                {
                    // Any failure in the steps above leaves the status at "Failed". The retry
                    // timer tries again because IsConnecting is reset in the finally block.
                    SetStatus("Failed");
                    Log(LogLevel.Error, "Connection failed: {0}", GetExceptionMessage(ex));
                }
                finally
                {
                    IsConnecting = false;
                }

                // If the connection is already up when Connect returns, the registrar is enabled
                // and the model is rebuilt here as well as in Client_Connected.
                if (IsConnected)
                {
                    Registrar.Enable(RegistrarShouldBeEnabled);

                    SetStatus("Build Model");
                    UpdateModel();
                    SetStatus("Running");
                }
            }
            return IsConnected;
        }

        private void Client_DeviceCreated(object sender, DeviceCreatedEventArgs e)
        {
        }

        /// <summary>
        /// Changes to the model points of each Sparkplug node are pended for the data model for as
        /// long as the node lives; Client_NodeDied detaches the same handler.
        /// </summary>
        private void Client_NodeCreated(object sender, DeviceCreatedEventArgs e)
        {
            e.Node.ModelPointChanged += Node_ModelPointChanged;
        }
        private void Client_NodeDied(object sender, DeviceCreatedEventArgs e)
        {
            e.Node.ModelPointChanged -= Node_ModelPointChanged;
        }

        private void Node_ModelPointChanged(object sender, global::Valrotia.Sparkplug.ModelPointChangedEventArgs e)
        {
            AddPendingModelPoint(e.PointName);
        }

        /// <summary>
        /// Registers the configured names and patterns with the registrar, and with Sparkplug pends
        /// every registered name so the node model includes them.
        /// </summary>
        private void RegisterSelectedPoints()
        {
            var selectedPoints = ConnectionConfig.SelectedPoints.ToArray();

            // Points are registered for writers unless forwarding is on without Sparkplug; in that
            // case nothing is registered here.
            if (IsWriter && (!ConnectionConfig.EnableForwarding || ConnectionConfig.IsSparkplugEnabled))
            {
                SetStatus("Register Points");
                var pointNames = selectedPoints.Where((x) => !DataPointBase.NameIsPattern(x)).ToList();
                var patternNames = selectedPoints.Where((x) => DataPointBase.NameIsPattern(x)).ToList();

                Registrar.RegisterPoints(pointNames);
                foreach (string pattern in patternNames)
                    Registrar.RegisterPattern(pattern);                    // Registers patterns even if they do not match any current points

            }

            // With Sparkplug, every registered name is pended, not only new ones, so the next
            // model update covers them all.
            if (ConnectionConfig.IsSparkplugEnabled)
            {
                foreach (string pointName in Registrar.RegisteredPointNames)
                    AddPendingModelPoint(pointName);
            }
        }

        /// <summary>
        /// Accepts any certificate when configured to. Otherwise the certificate must be issued
        /// for the host connected to; with a CA file, the chain must build with unknown roots
        /// allowed and must contain that CA by thumbprint. Without one, the system store is used.
        /// </summary>
        private bool CustomCertificateValidator(X509Certificate clientCert, X509Chain certChain, SslPolicyErrors policyErrors, IMqttClientOptions clientOptions)
        {
            bool isValid = false;
            if (ConnectionConfig.AcceptInvalidCertificate)
                isValid = true;
            else if ((policyErrors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
                isValid = false;
            else if (CACertificate != null)
            {
                var trusted = CACertificate;
                var clientCertificate = clientCert as X509Certificate2;
                var validator = new X509Chain
                {
                    ChainPolicy = 
                    {
                        RevocationMode = X509RevocationMode.NoCheck,
                        RevocationFlag = X509RevocationFlag.ExcludeRoot,
                        VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority,
                        VerificationTime = DateTime.Now,
                        UrlRetrievalTimeout = new TimeSpan(0, 0, 0),
                        ExtraStore = {trusted},
                    }
                };
                // The chain must actually pass through the configured CA certificate.
                isValid = validator.Build(clientCertificate)
                    && validator.ChainElements.Cast<X509ChainElement>().Any((x) => x.Certificate.Thumbprint == trusted.Thumbprint);
            }

            else
            {
                // Without a configured CA certificate, validate the server certificate against the system trust store.
                var serverCertificate = clientCert as X509Certificate2;
                // Verify checks the certificate against the machine's trust policy. If it fails,
                // the chain supplied by the TLS layer is built as a second check.
                if (serverCertificate != null)
                {
                    isValid = serverCertificate.Verify();
                    if (!isValid)
                        isValid = certChain.Build(serverCertificate);
                }
            }

            if (!isValid)
                Log(LogLevel.Verbose, "Could not validate the server certificate");

            return isValid;
        }

        /// <summary>
        /// Turns a will payload into a retained-or-not MQTT message for the will topic, formatted
        /// by the same parser that normal publishes use. Byte payloads are decoded as UTF-8 first.
        /// </summary>
        private MqttApplicationMessage BuildLastWillMessage(object message, bool zeroDate = false)
        {
            MqttQualityOfServiceLevel qos = MqttQosMap.FromInt(ConnectionConfig.LastWillQos);
            string topic = this.ConnectionConfig.LastWillTopic;
            // If the topic is not already prefixed with a domain name and the configuration calls for a prefix, prefix
            // the topic with a domain name.
            string prefix = null;
            var parser = IsReader ? ReaderMessageParser : WriterMessageParser;
            if (IsReader && ConnectionConfig.ReaderNameProcessing.UsePrefixDomain)
                prefix = ConnectionConfig.ReaderNameProcessing.PrefixDomain;
            else if (!IsReader && ConnectionConfig.WriterNameProcessing.UsePrefixDomain)
                prefix = ConnectionConfig.WriterNameProcessing.PrefixDomain;

            // Example: with prefix "plant", the topic "status/will" becomes "plant/status/will",
            // while "plant/status/will" is left as it is.
            if (!string.IsNullOrEmpty(prefix) && !topic.StartsWith(prefix + "/"))
                topic = prefix + "/" + topic;

            // The timestamp is the current UTC time as an OLE automation date, or 0 when zeroDate
            // is set.
            double now;
            DateTime dtNow = DateTime.Now;
            dtNow = dtNow.ToUniversalTime();
            now = dtNow.ToOADate();
            if (zeroDate)
                now = 0;

            if (message is byte[])
                message = Encoding.UTF8.GetString(message as byte[]);

            // The point name is derived back from the topic, and the quality is GoodNoData, so the
            // parser can format the will like any other point.
            DataPoint point = new DataPoint(parser.NameProcessing.TopicToPointName(topic))
            {
                Value = message,
                Quality = PointQuality.GoodNoData,
                Timestamp = now
            };

            var publishVqt = point;

            int formattedCount;
            string messageData = parser.MqttFormattedString(new MqttVqt(publishVqt), ConnectionConfig.BrokerLimits.MaxMessageLength, out formattedCount);
            var retain = ConnectionConfig.RetainMessages;
            // Sparkplug forces retain on; otherwise the connection's RetainMessages setting
            // applies.
            if (ConnectionConfig.IsSparkplugEnabled)
                retain = true;
            byte[] payload = ValueProcessing.CreateMqttMessage(messageData);

            var appMessage = new MqttApplicationMessageBuilder()
                .WithPayload(payload)
                .WithQualityOfServiceLevel(qos)
                .WithRetainFlag(retain)
                .WithTopic(topic).Build();
            return appMessage;
        }

        /// <summary>
        /// Second of the day of the most recent publish, and the number of publishes made within
        /// that second. PublishTopic uses both to pace output.
        /// </summary>
        long PublicationSecond = 0;
        int PublicationsPerSecond = 0;
        /// <summary>
        /// Seconds since midnight, from 0 to 86399. For example, 01:02:03 gives 3723. The same
        /// clock time on different days gives the same value.
        /// </summary>
        private long CurrentSecond(DateTime now)
        {
            return now.Hour * 3600 + now.Minute * 60 + now.Second;
        }
        /// <summary>
        /// Publishes one formatted payload after checking topic length and message length against
        /// the broker limits, pacing publishes to MaxPublishPerSecond. It returns true only when
        /// the client accepted the message; a timeout marks the connection blocked, and an
        /// exception disconnects the client.
        /// </summary>
        private bool PublishTopic(string topic, string formattedValue, bool? retain)
        {
            bool isOk = false;

            try
            {
                // With Azure, every publish goes to the configured event topic, whatever topic was
                // derived from the point.
                if (ConnectionConfig.IsAzureEnabled)
                    topic = ConnectionConfig.AzureConfig.EventTopic;
                if (ConnectionConfig.BrokerLimits.IsTopicNameOk(topic))
                {
                    byte[] payload = ValueProcessing.CreateMqttMessage(formattedValue);
                    var message = new MqttApplicationMessageBuilder()
                        .WithPayload(payload)
                        .WithQualityOfServiceLevel(ConnectionQos)
                        .WithRetainFlag(retain ?? ConnectionConfig.RetainMessages)
                        .WithTopic(topic).Build();

                    if (ConnectionConfig.BrokerLimits.IsMessageLengthOk(message.Payload.Length))
                    {
                        if (Client != null)
                        {
                            // A MaxPublishPerSecond of 0 turns pacing off.
                            if (ConnectionConfig.BrokerLimits.MaxPublishPerSecond != 0)
                            {
                                DateTime now = DateTime.Now;
                                var publicationSecond = CurrentSecond(now);
                                int pauseMs = 1000;

                                // Example with a limit of 10: an earlier publish in the same
                                // second, the clock at 400 ms and a count of 4 give pauseMs = 600.
                                // If the count had reached 10, the method waits the 600 ms into
                                // the next second and the count restarts at 0.
                                if (publicationSecond == PublicationSecond)
                                {
                                    pauseMs = 1000 - now.Millisecond;
                                    if (PublicationsPerSecond >= ConnectionConfig.BrokerLimits.MaxPublishPerSecond)
                                    {
                                        ActiveSleep(pauseMs);
                                        publicationSecond = CurrentSecond(DateTime.Now);
                                        PublicationsPerSecond = 0;
                                    }
                                }
                                else
                                    PublicationsPerSecond = 0;

                                // Spreads the rest of the second over the remaining allowance: 600
                                // / (10 − 4) = 100 ms. In a fresh second with a count of 0, the
                                // wait is 1000 / 10 = 100 ms.
                                int suggestedPauseMs = pauseMs / (ConnectionConfig.BrokerLimits.MaxPublishPerSecond - PublicationsPerSecond);
                                if (suggestedPauseMs > 0)
                                    ActiveSleep(suggestedPauseMs);

                                PublicationSecond = publicationSecond;
                                PublicationsPerSecond++;

                            }
                            var status = Client.Publish(message);

                            // A timeout marks the connection blocked and returns false. Any other
                            // status returned by Publish counts as success.
                            if (status == MosqErrTimeout)
                                IsBlockedOnInternalClient = true;
                            else
                                isOk = true;
                        }
                    }
                    else
                        Log(Valrotia.LogLevel.Error, "Message length exceeds broker limit: {0} supported, {1} requested", ConnectionConfig.BrokerLimits.MaxMessageLength, message.Payload.Length);
                }
                else
                    Log(Valrotia.LogLevel.Error, "Topic name length exceeds broker limit: {0} supported, {1} requested: {2}", ConnectionConfig.BrokerLimits.MaxTopicNameLength, topic.Length, topic);
            }
            catch (Exception ex)
            {
                // Any exception disconnects the client, which the main loop then disposes so that
                // the retry timer can reconnect.
                Log(LogLevel.Error, "Error while publishing {0}: {1}", topic, GetExceptionMessage(ex));
                Client.Disconnect(MosqErrno.MOSQ_ERR_UNKNOWN);
            }

            return isOk;
        }
        /// <summary>
        /// Publishes from the front of the given queue until it is empty or a publish fails. Unsent
        /// points are left at the front in their original order. It returns false when not
        /// connected or when a publish failed.
        /// </summary>
        private bool PublishPoints(Valrotia.DequeNET.ConcurrentDeque<MqttVqt> points, MqttMessageParser parser)
        {
            bool result = false;
            if (IsConnected)
            {
                // Batch path: the parser packs as many points as fit in one message up to the
                // broker's maximum length. The topic comes from OneTopic or from the first point
                // in the queue.
                if ((!ConnectionConfig.UseAdvancedParser) && parser.AcceptsMultiplePoints)
                {

                    result = true;
                    while (points.Count > 0)
                    {
                        // Find the longest formattable sequence of points
                        string topic;
                        MqttVqt last = null;
                        if (ConnectionConfig.SendToOneTopic && !string.IsNullOrEmpty(ConnectionConfig.OneTopic))
                            topic = ConnectionConfig.OneTopic;
                        else if (points.TryPeekLeft(out last))
                            topic = parser.NameProcessing.PointNameToTopic(last.Name);
                        else
                            topic = "unknown/point";

                        // The queue is copied before formatting so that the points consumed by a
                        // failed message can be restored.
                        List<MqttVqt> pendingbefore = new List<MqttVqt>(points);
                        var formattedString = parser.MqttFormattedString(points, ConnectionConfig.BrokerLimits.MaxMessageLength, out int count);
                        if (!PublishTopic(topic, formattedString, null))
                        {
                            // Restore any points that were not sent because of the downstream failure.
                            result = false;
                            // Example: with [A, B, C, D] queued and count 3, [A, B, C] are taken
                            // and reversed, then pushed left as C, B, A, which restores A, B, C at
                            // the front.
                            pendingbefore = pendingbefore.Take(count).ToList();
                            pendingbefore.Reverse();
                            foreach (var point in pendingbefore)
                                points.PushLeft(point);
                            break;
                        }
                    }

                }
                else
                {
                    // Single-point path: each point is popped and formatted on its own. The
                    // advanced parser may turn one point into several publish requests, each with
                    // its own topic and retain setting.
                    result = true;
                    Stopwatch dequeWatch = new Stopwatch();
                    Stopwatch formatWatch = new Stopwatch();
                    Stopwatch mqttWatch = new Stopwatch();
                    dequeWatch.Start();
                    MqttVqt point = null;
                    while (points.TryPopLeft(out point))
                    {
                        string messageData;
                        string topic = null;
                        List<MqttPublishRequest> formatRequests = new List<MqttPublishRequest>();

                        mqttWatch.Start();
                        if (ConnectionConfig.UseAdvancedParser)
                        {
                            // The sender id is stamped so that echoes of this publish can be
                            // recognised when they come back on a subscription.
                            point.SenderId = SenderId;
                            formatRequests = FormatManager.MqttFormattedString(point, ConnectionConfig.BrokerLimits.MaxMessageLength, out int formattedCount);
                        }
                        else
                        {
                            if (ConnectionConfig.SendToOneTopic && !string.IsNullOrEmpty(ConnectionConfig.OneTopic))
                                topic = ConnectionConfig.OneTopic;
                            else
                                topic = parser.NameProcessing.PointNameToTopic(point.Name);
                            messageData = parser.MqttFormattedString(point, ConnectionConfig.BrokerLimits.MaxMessageLength, out int formattedCount);
                            formatRequests.Add(new MqttPublishRequest()
                            {
                                Payload = messageData,
                                Topic = topic
                            });
                        }
                        mqttWatch.Stop();
                        formatWatch.Start();
                        foreach (var request in formatRequests)
                        {
                            if (!PublishTopic(request.Topic, request.Payload, request.Retain))
                            {
                                result = false;
                                break;
                            }
                        }
                        formatWatch.Stop();
                        // The point whose publish failed goes back to the front and publishing
                        // stops, so later points keep their order behind it.
                        if (!result)
                        {
                            points.PushLeft(point);
                            break;
                        }
                    }
                    dequeWatch.Stop();

                }
            }
            return result;
        }

        /// <summary>
        /// Starts a publish that includes snapshots unless the previous one has not finished. The
        /// interlock is cleared at the end of MaybePublishPoints rather than here.
        /// </summary>
        private void CollectionTimerTick(object state)
        {
            if (Interlocked.Exchange(ref CollectionTimerInterlock, 1) == 0)
                RunInThread(() => MaybePublishPoints(true));
        }
        /// <summary>
        /// Publishes queued changes without snapshots, skipping the work while forwarding is
        /// enabled or a previous run is still going. Exceptions are swallowed, and the interlock is
        /// always released.
        /// </summary>
        void TransmissionTimerTick(object state)
        {
            if (!ConnectionConfig.EnableForwarding && Interlocked.Exchange(ref TransmissionTimerInterlock, 1) == 0)
                RunInThread(() =>
                {
                    try
                    {
                        MaybePublishPoints(false);
                    }
                    catch { }
                    finally
                    {
                        Interlocked.Exchange(ref TransmissionTimerInterlock, 0);
                    }
                });
        }
        /// <summary>
        /// When a reset point is configured, asks the historian plugin to move the forwarding
        /// checkpoint there. On "success" the reset point is cleared locally and on the main
        /// thread. The result is true when nothing needed resetting or the reset succeeded.
        /// </summary>
        private bool MaybeResetForwardingPoint()
        {
            bool success = true;
            if (!string.IsNullOrEmpty(ConnectionConfig.ForwardingResetPoint))
            {
                
                var strategy = Valrotia.Historian.ForwardingManager.GetForwardingStrategy(ConnectionConfig.ForwarderLabel);
                var result = CallPluginThread(strategy.ProviderPluginName, strategy.HistoryLabel, "ResetForwardingCheckpoint", new[] { ConnectionConfig.ForwardingId, strategy.Label, ConnectionConfig.ForwardingResetPoint });
                if (result != null && result.Length > 0 && result[0] == "success")
                {
                    ConnectionConfig.ForwardingResetPoint = null;
                    PluginClassInstance.RunInMainlineAsync(() => (PluginClassInstance as MqttMainThread).ClearForwardingPoint(ConnectionConfig.Id));
                }
                else
                    success = false;
            }
            return success;
        }
        /// <summary>
        /// Publishes one round: first a chunk of forwarded history when forwarding is on, then
        /// local changes, optionally conditioned and completed into a full snapshot. The result
        /// reports whether the last publish attempted succeeded, and false when nothing was
        /// published.
        /// </summary>
        private bool MaybePublishPoints(bool includeSnapshots)
        {
            bool result = false;

            // Check to see if there is forwarding data to be read
            if (ConnectionConfig.EnableForwarding)
            {
                var strategy = ForwardingManager.GetForwardingStrategy(ConnectionConfig.ForwarderLabel);
                if (strategy != null)
                {
                    MaybeResetForwardingPoint();

                    // See if there is any forwarding data to send
                    var data = CallPluginThread(strategy.ProviderPluginName, strategy.HistoryLabel, "GetForwardingChunk", new[] { ConnectionConfig.ForwardingId, strategy.Label });
                    // resetCandidate is the position reported with the chunk; it is acknowledged
                    // back to the historian below, or replaced with the index of the first unsent
                    // point.
                    Valrotia.DequeNET.ConcurrentDeque<MqttVqt> ForwardedPoints = ParseForwardedData<MqttVqt>(data, out object resetCandidate);

                    // If conditioning is enabled, pre-process any forwarded points and 
                    // start a manual conditioning process.
                    if (Conditioner.IsEnabled)
                    {
                        // Forwarded points are fed into the conditioner. Unless the conditioner is
                        // manual, the chunk is replaced by the values it reports as ready.
                        Conditioner.Add(ForwardedPoints);
                        if (!Conditioner.IsManual)
                        {
                            ForwardedPoints.Clear();
                            Conditioner.GetReadyValues(false).ForEach(x => ForwardedPoints.PushRight(x as MqttVqt));
                        }
                    }

                    if (ForwardedPoints.Count > 0)
                    {
                        // A historian that maps names cannot be forwarded from. The chunk is
                        // discarded, result is set to true, and no acknowledgement is sent.
                        if (HistorianThread.GetThreadByLabel(strategy.HistoryLabel)?.IsNameMapping ?? false)
                        {
                            Log(LogLevel.Error, "Cannot forward historical data when name modification is configured in the historian");
                            ForwardedPoints.Clear();
                            result = true;
                        }
                        else
                        {
                            MqttVqt first = null, last = null;
                            ForwardedPoints.TryPeekLeft(out first);
                            ForwardedPoints.TryPeekRight(out last);
                            Log(LogLevel.Diagnostic, "Publishing {0} items from {1} - {2}", ForwardedPoints.Count, first.Index, last.Index);
                            if (ConnectionConfig.IsSparkplugEnabled)
                                result = PublishSparkplugHistory(ForwardedPoints);
                            else
                                result = PublishPoints(ForwardedPoints, IsReader ? ReaderMessageParser : WriterMessageParser);

                            MqttVqt nextPoint = null;
                            // After a partial failure, the acknowledgement carries the index of
                            // the first unsent point, so the next chunk starts from there.
                            if (!result && ForwardedPoints.TryPeekLeft(out nextPoint))
                            {
                                resetCandidate = nextPoint.Index;
                                Log(LogLevel.Verbose, "Failed to send some items. Rewinding to {0}", nextPoint.Index);
                            }

                            // Acknowledge the chunk upon success or failure
                            var status = CallPluginThread(strategy.ProviderPluginName, strategy.HistoryLabel, "AckForwardingChunk", new[] { ConnectionConfig.ForwardingId, ConnectionConfig.ForwarderLabel, resetCandidate.ToString() });
                            if (status == null || status[0] == "error")
                                Log(LogLevel.Error, "Failed to acknowledge forwarding operation. Some values will be transmitted more than once");
                        }
                    }
                }
            }

            // If there are points to be written from local, write them
            // Select all local points when no points are waiting and snapshots are enabled.
            if (QueuedPoints.Count > 0 || (includeSnapshots && ConnectionConfig.SendAllPoints))
            {
                // While blocked with conditioning and full snapshots on, no new snapshot is built;
                // the existing ConditionedPoints backlog is still published below.
                if (!Conditioner.IsEnabled || !ConnectionConfig.SendAllPoints || !IsBlockedOnInternalClient)
                {
                    if (Conditioner.IsEnabled)
                    {
                        // With SendAllPoints on, conditioning and snapshot building happen only on
                        // collection ticks. Transmission ticks only publish what is already
                        // conditioned.
                        if (includeSnapshots || !ConnectionConfig.SendAllPoints)
                        {
                            var queue = new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>();
                            // Move any point changes to the conditioned value queue
                            Conditioner.Add(QueuedPoints);
                            QueuedPoints.Clear();
                            // Pull any currently ready values from the conditioner
                            Conditioner.GetReadyValues(true).ForEach(x => queue.PushRight(x as MqttVqt));

                            // Complete the snapshot if required by picking up any points that didn't change 
                            // and converting their timestamp to now
                            if (ConnectionConfig.SendAllPoints)
                            {
                                // Keeps the latest update of each point. Example: a at 10, a at 30
                                // and b at 20 leave a at 30 and b at 20.
                                var groups = queue.GroupBy((x) => x.Name);   // Associate the updates for each point together by name 
                                List<MqttVqt> conditioned = new List<MqttVqt>();
                                foreach (var group in groups)
                                {
                                    // Group by point and put the most recent update per point out of the conditioner.
                                    var maxValueInGroup = group.Aggregate((MqttVqt x, MqttVqt y) => x.Timestamp > y.Timestamp ? x : y);
                                    conditioned.Add(maxValueInGroup);
                                }
                                // Only add the missing values to the snapshot if they are not in the snapshot as the result of ConditionedPoints
                                // or reads that are still pending
                                var missing = Registrar.RegisteredPointNames.Except(conditioned.Select((x) => x.Name));
                                // Registered points without an update in this round are filled in
                                // from their current model value. Names the model does not know
                                // are skipped.
                                foreach (var missingName in missing)
                                {
                                    var dataMissing = base.Model.LookupPoint(missingName);
                                    if (dataMissing != null)
                                    {
                                        var nextVqt = new MqttVqt(dataMissing);
                                        conditioned.Add(nextVqt);
                                    }
                                }

                                // if the TimestampSnapshot flag is set, use the current time
                                // as the timestamp for all snapshot elements.
                                if (ConnectionConfig.TimestampSnapshot)
                                {
                                    // With TimestampSnapshot on, every element gets the same
                                    // current UTC time as an OLE automation date.
                                    double now = DateTime.UtcNow.ToOADate();
                                    conditioned.ForEach(x => x.Timestamp = now);
                                }

                                queue.Clear();
                                conditioned.ForEach(x => queue.PushRight(x));
                            }
                            var list = queue.ToList();
                            // Sorting is ascending by timestamp. It is skipped for timestamped
                            // snapshots because all of their elements share one timestamp.
                            if (ConnectionConfig.SampleIsSorted)
                            {
                                // However, sort the combined list by timestamp if the flags are set.
                                if (!(ConnectionConfig.SendAllPoints && ConnectionConfig.TimestampSnapshot))  // The snapshot stuff will be sorted by name which is the ideal sort.
                                    list.Sort((x, y) => x.Timestamp > y.Timestamp ? 1 : x.Timestamp == y.Timestamp ? 0 : -1);
                            }
                            list.ForEach(x => ConditionedPoints.PushRight(x));
                        }
                    }
                }

                // In all cases, attempt to publish points ready for the wire, until one fails.
                if (Conditioner.IsEnabled)
                {
                    // Publishing always runs from ConditionedPoints when conditioning is on,
                    // including the backlog left over from an earlier failure.
                    result = PublishPoints(ConditionedPoints, IsReader ? ReaderMessageParser : WriterMessageParser);
                    // If its blocked, and there are no more queued points, unblock the send operation.
                    if (IsBlockedOnInternalClient && ConditionedPoints.IsEmpty)
                    {
                        BlockPointChanges(false);
                        IsBlockedOnInternalClient = false;
                    }
                }
                else
                {
                    // Send what we can
                    result = PublishPoints(QueuedPoints, IsReader ? ReaderMessageParser : WriterMessageParser);
                    // Once the queue drains after a timeout, point changes are unblocked and the
                    // blocked flag is cleared.
                    if (IsBlockedOnInternalClient && QueuedPoints.IsEmpty)
                    {
                        BlockPointChanges(false);
                        IsBlockedOnInternalClient = false;
                    }
                }
            }
            // Releases the collection interlock at the end of every run that completes, whichever
            // timer or event started it.
            Interlocked.Exchange(ref CollectionTimerInterlock, 0);
            return result;
        }

        /// <summary>
        /// Moves the changed points from the base class into QueuedPoints while connected. Replace
        /// changes are left to the Sparkplug path.
        /// </summary>
        private void MqttThread_OnPointTransmitReady(object sender, DataPointChangedEventArgs e)
        {
            if (IsConnected)
            {
                if (!e.Flags.HasFlag(ChangeFlags.Replace))  // Replaces are handled by sparkplug reading
                {
                    var changes = GetChangedPoints();
                    foreach (var dataPoint in changes)
                        QueuedPoints.PushRight(new MqttVqt(dataPoint));

                    // If there is no collection thread, push the data now.
                    if (CollectionTimer == null)
                        MaybePublishPoints(false);
                }
            }
        }

        /// <summary>
        /// Cuts a list into consecutive chunks of nSize items, with the last chunk holding the
        /// remainder. Example: 250 items with nSize 100 give 100, 100 and 50. An nSize of 0 is
        /// treated as 100.
        /// </summary>
        public static List<List<T>> SplitList<T>(List<T> fullList, int nSize)
        {
            var list = new List<List<T>>();
            if (nSize == 0)
                nSize = 100;  // There is no point in breaking the subscriptions into 0 element subscription blocks.

            for (int i = 0; i < fullList.Count; i += nSize)
            {
                list.Add(fullList.GetRange(i, Math.Min(nSize, fullList.Count - i)));
            }

            return list;
        }
        /// <summary>
        /// Runs after each successful connect: it renews the sender id, publishes an initial
        /// snapshot for writers when appropriate, subscribes to the topics for the role and mode,
        /// rebuilds the model, and sends Sparkplug births.
        /// </summary>
        private void Client_Connected(object sender, MqttClientConnectedEventArgs e)
        {
            SetStatus("Connecting");
            // A new sender id is generated on each connect and given to both parsers, so echoes
            // are matched against the current session.
            this.ConnectionConfig.ChangeSenderId();
            ReaderMessageParser.SetSenderId(ConnectionConfig.SenderId);
            WriterMessageParser.SetSenderId(ConnectionConfig.SenderId);
            if (IsWriter)
            {
                Registrar.Enable(RegistrarShouldBeEnabled);

                // Publish all values when sampling is not enabled.
                var allPointsArray = Registrar.RegisteredPointNames.ToArray();
                var topicsArray = allPointsArray.Select((x) => WriterNameProcessing.PointNameToTopic(x)).ToArray();
                var qosArray = topicsArray.Select((x) => (byte)1).ToArray();
                // Without sampling or Sparkplug, the current value of every registered point that
                // has a value is queued and published at once.
                if (!ConnectionConfig.SamplingEnabled && !ConnectionConfig.IsSparkplugEnabled)
                {
                    foreach (var vqt in new Valrotia.DequeNET.ConcurrentDeque<MqttVqt>(Registrar.RegisteredPointNames.Select((x) => new MqttVqt(LookupOrCreatePoint(x))).Where(x => x.Value != null)))
                        QueuedPoints.PushRight(vqt);
                    MaybePublishPoints(false);
                }

                // Subscribe to the appropriate topics when writing, but only if configured to accept data.
                try
                {
                    var subscriptions = new List<MQTTnet.TopicFilter>();
                    if (ConnectionConfig.IsSparkplugEnabled)
                    {
                        // Sparkplug subscriptions come from the processor for the current nodes
                        // and always use QoS 1.
                        var topicFilters = SparkplugHandler.GetSubscriptionTopics(SparkplugNodes.Values).Select((x) => new TopicFilter(x, MqttQualityOfServiceLevel.AtLeastOnce));
                        subscriptions.AddRange(topicFilters);
                    }
                    else
                    {
                        //  If the output is sent to a single topic, do not subscribe, as this could cause looping.

                        if (!ConnectionConfig.SendToOneTopic)
                        {
                            // With Azure, each of the event, device-bound and feedback topics is
                            // subscribed only when its own option is on.
                            if (this.ConnectionConfig.IsAzureEnabled)
                            {
                                if (ConnectionConfig.AzureConfig.SubscribeEvents)
                                    subscriptions.Add(new TopicFilter(
                                        ConnectionConfig.AzureConfig.EventTopic, ConnectionQos));
                                if (ConnectionConfig.AzureConfig.SubscribeDevicebound)
                                    subscriptions.Add(new TopicFilter(
                                        ConnectionConfig.AzureConfig.DeviceboundTopic, ConnectionQos));
                                if (ConnectionConfig.AzureConfig.SubscribeFeedback)
                                    subscriptions.Add(new TopicFilter(
                                        ConnectionConfig.AzureConfig.FeedbackTopic, ConnectionQos));
                            }
                            else
                            {
                                // Subscribing to the published topics echoes this connection's own
                                // messages back. ProcessMessagesFromServer drops points that carry
                                // the connection's sender id.
                                if (ConnectionConfig.SubscribePublishedTopics && allPointsArray.Length > 0)
                                {
                                    // Subscribe to all published tags, just in case some come back... we can ignore them easily.
                                    subscriptions.AddRange(topicsArray.Select((x) => new TopicFilter(x, ConnectionQos)));
                                }
                            }
                        }
                    }
                    if (subscriptions.Count > 0)
                    {
                        SubscribeFilters(subscriptions);
                    }
                }
                catch (Exception ex)
                {
                    Log(LogLevel.Error, "Error while subscribing topics: {0}", GetExceptionMessage(ex));
                }
            }
            else if (IsReader)
            {
                // Readers subscribe to exactly the configured topics, at the connection QoS.
                var subscriptions = ConnectionConfig.SubscribedTopics.Select((x) => new TopicFilter(x, ConnectionQos)).ToList();
                SubscribeFilters(subscriptions);
            }

            // With Sparkplug, every registered point is replayed through OnPointChange with no
            // flags so that data messages follow the new births. No flags means none of them
            // counts as a live update.
            if (Client.IsConnected)
            {
                UpdateModel();
                SendBirthMessages();

                Log(LogLevel.Verbose, "Connection succeeded");

                if (ConnectionConfig.IsSparkplugEnabled)
                {
                    // Trigger the registered points as changed, since the model is new and the NDATA/DDATA messages need to go out too.
                    foreach (var point in Registrar.RegisteredPointNames.Select((x) => LookupOrCreatePoint(x)))
                        OnPointChange(point, null, ChangeFlags.None);
                }
            }
            else
                Log(LogLevel.Error, "Connection failed");

            SetStatus(Client.IsConnected ? "Running" : "Disconnected");
        }

        /// <summary>
        /// Subscribes the filters in sets no larger than MaxSubscriptionsPerMessage, pausing
        /// between sets. If the total exceeds the broker's limit, nothing is subscribed. A
        /// MaxSubscriptions of 0 means no limit; with a limit of 50, a request for 60 filters fails
        /// as a whole.
        /// </summary>
        private void SubscribeFilters(List<TopicFilter> filters)
        {
            int maxSubscriptions = ConnectionConfig.BrokerLimits.MaxSubscriptions == 0 ? filters.Count : ConnectionConfig.BrokerLimits.MaxSubscriptions;
            if (maxSubscriptions < filters.Count)
            {
                SetStatus("Subscribe Failed");
                Log(Valrotia.LogLevel.Error, "Requested subscription count exceeds broker limit: {0} supported, {1} requested", maxSubscriptions, filters.Count);
            }
            else
            {
                SetStatus("Subscribing");
                var subscriptionSets = SplitList(filters, ConnectionConfig.BrokerLimits.MaxSubscriptionsPerMessage);
                foreach (var subscriptionSet in subscriptionSets)
                {
                    int pauseMs = ConnectionConfig.BrokerLimits.InterSubscriptionPauseMs;
                    if (ConnectionConfig.BrokerLimits.MaxSubscriptionsPerSecond > 0)
                    {
                        // Example: 10 subscriptions per second and a set of 5 gives 1000 * 5 / 10 = 500
                        // ms, used only if longer than the configured pause.
                        var suggestedPauseMs = (int)(1000.0 * subscriptionSet.Count / ConnectionConfig.BrokerLimits.MaxSubscriptionsPerSecond);
                        if (pauseMs < suggestedPauseMs)
                            pauseMs = suggestedPauseMs;
                    }
                    // A failed set is logged with its topic names, and the remaining sets are
                    // still tried.
                    try
                    {
                        Client.Subscribe(subscriptionSet);
                        ActiveSleep(pauseMs);
                    }
                    catch (Exception ex)
                    {
                        string topicNames = string.Join(", ", subscriptionSet.Select((x) => x.Topic));
                        Log(LogLevel.Error, "Error while subscribing topics {0}: {1}", topicNames, GetExceptionMessage(ex));
                    }
                }
            }
        }


        /// <summary>
        /// Sends the Sparkplug start or stop messages of this connection's nodes.
        /// </summary>
        private void SendStartStopMessages(LastWillMessage messageType)
        {
            if (SparkplugHandler != null)
                SparkplugHandler.SendMqttMessages(SparkplugHandler.BuildStartStopMessages(messageType, SparkplugNodes?.Values));
        }

        /// <summary>
        /// The flag is cleared before sending, which also restarts its 250 ms window.
        /// </summary>
        private void SendBirthMessages()
        {
            if (ConnectionConfig.IsSparkplugEnabled)
            {
                this.SparkplugRequiresBirthMessage = false;
                SparkplugHandler.SendBirthMessage();
            }
        }

        /// <summary>
        /// Queues every forwarded point as a Sparkplug data change and sends them in one build. It
        /// returns true unconditionally, so the caller treats each Sparkplug chunk as fully sent.
        /// </summary>
        private bool PublishSparkplugHistory(Valrotia.DequeNET.ConcurrentDeque<MqttVqt> forwardedPoints)
        {
            foreach (var point in forwardedPoints)
            {
                var dataPoint = new DataPoint(point.Name);
                dataPoint.Value = point.Value;
                dataPoint.Quality = point.Quality;
                dataPoint.Timestamp = point.Timestamp;
                SparkplugHandler.AddPendingDataChange(dataPoint);
            }
            // Setting the second parameter to true forces the processor to publish all registered points, whether in the
            // model or not.  When not set, only points with metric indexes will be published.
            var messages = SparkplugHandler.BuildDataChangeMessages(SparkplugHandler.MySparkplugNode, true);
            SparkplugHandler.SendMqttMessages(messages);

            return true;
        }

        /// <summary>
        /// The domain is the text before the first ':'. Example: "plant:tank.level" and
        /// "plant:pump" give the single domain "plant". Names without ':' are logged and skipped.
        /// </summary>
        private List<string> GetDomainsFromPoints(IEnumerable<string> pointNames)
        {
            var domains = new HashSet<string>();
            foreach (var fullName in pointNames)
            {
                if (fullName.IndexOf(':') > -1)
                {
                    var domain = fullName.Substring(0, fullName.IndexOf(':'));
                    if (!domains.Contains(domain))
                        domains.Add(domain);
                }
                else
                    Log(LogLevel.Error, "Point name {0} does not contain a domain name", fullName);
            }
            return domains.ToList();
        }

        /// <summary>
        /// Ignored during termination. Otherwise the handling is moved onto the thread, and only a
        /// disconnect from the current client triggers cleanup, so late events from replaced
        /// clients have no effect.
        /// </summary>
        private void Client_Disconnected(object sender, MqttClientDisconnectedEventArgs e)
        {
            if (!IsTerminated && !TerminateRequested)
            {
                var client = sender as IMqttClient;
                RunInThreadAsync(() =>
                {
                    Log(LogLevel.Verbose, $"Closed: {(e.Exception == null ? "close requested" : GetExceptionMessage(e.Exception))}");
                    if (client == Client)
                    {
                        DisconnectCleanup();
                        SetStatus("Closed");
                    }
                    else
                        client = null;
                });
            }
        }
        /// <summary>
        /// Readers set the quality of the points in every domain they received data for and drop
        /// the Sparkplug node points. The registrar is cleared in every role.
        /// </summary>
        private void DisconnectCleanup()
        {
            if (IsReader)
            {
                var domains = GetDomainsFromPoints(ReceivedPoints);
                foreach (var domain in domains)
                {
                    ResetAllQualities(domain, PointQuality.PluginLicenseError, true, true);
                }
                if (SparkplugHandler != null)
                    SparkplugHandler.DropAllNodePoints();
            }
            Registrar.Clear();
        }

        /// <summary>
        /// Runs a model update once 250 ms have passed since the last pending name. If names were
        /// added or a birth is due, EON devices resend their birth message. The interlock is
        /// released as soon as RunInThread returns.
        /// </summary>
        private void PendingModelTick(object state)
        {
            if (Interlocked.Exchange(ref PendingModelLock, 1) == 0)
            {
                if (DateTime.Now > LastModelUpdate + TimeSpan.FromMilliseconds(250))
                {
                    RunInThread(() =>
                    {
                        try
                        {
                            if (UpdateModel() || SparkplugRequiresBirthMessage)
                            {
                                if (ConnectionConfig.SparkplugConfig.IsEonDevice)
                                    SendBirthMessages();
                            }
                        }
                        catch { }
                    });
                }
                Interlocked.Exchange(ref PendingModelLock, 0);
            }
        }

        int PendingModelLock = 0;

        /// <summary>
        /// Tries to connect on each tick while no earlier tick is still in progress. Exceptions are
        /// swallowed, and AttemptConnection does nothing while connected, connecting or
        /// terminating.
        /// </summary>
        private void RetryTimerTick(object state)
        {
            if (Interlocked.Exchange(ref RetryLock, 1) == 0)
            {
                RunInThread(() =>
                {
                    try
                    {
                        AttemptConnection();
                    }
                    catch { }
                });

                Interlocked.Exchange(ref RetryLock, 0);
            }
        }

        int RetryLock = 0;
        /// <summary>
        /// Moves the pending names into the data model and emits each affected domain. With
        /// Sparkplug on, it rebuilds the node map and hands it to the client. It returns true only
        /// when there were pending names.
        /// </summary>
        private bool UpdateModel()
        {
            var hasUpdates = false;
            List<string> points;
            lock (PendingModelPoints)
            {
                points = new List<string>(PendingModelPoints);
                PendingModelPoints.Clear();
            }
            if (points.Count > 0)
            {
                hasUpdates = true;
                foreach (string pointName in points)
                    Model.AddToDataModel(pointName, '.', PointFlags.Automatic | PointFlags.NoDelete);
                foreach (string domain in GetDomainsFromPoints(points))
                    Model.Emit(domain);

                // Make sure name changes are propagated to sparkplug, as the sparkplug index
                // is built here from the hierarchy string.
                if (ConnectionConfig.IsSparkplugEnabled)
                {
                    var sparkNodes = SparkplugHandler.GetNodesFromModel(Model, Registrar);
                    if (sparkNodes != null)
                    {
                        this.SparkplugNodes = sparkNodes;
                        if (Client != null)
                            Client.SparkplugNodes = this.SparkplugNodes;
                    }
                }

            }
            else if (ConnectionConfig.IsSparkplugEnabled && SparkplugNodes == null)
            {
                // This is the case where the point model is updated 
                // before the node model is created for pending changes,
                // because the changes are pended first, and reader client 
                // is created second.
                var sparkNodes = SparkplugHandler.GetNodesFromModel(Model, Registrar);
                // A missing map defaults to an empty dictionary, so this branch runs only once
                // even when the model has no nodes yet.
                sparkNodes = sparkNodes ?? new Dictionary<string, SparkplugNode>();
                SparkplugNodes = sparkNodes;
                if (Client != null)
                    Client.SparkplugNodes = this.SparkplugNodes;
            }

            return hasUpdates;
        }

        /// <summary>
        /// Messages handed over by the client's receive event, guarded by locking the list itself
        /// until ProcessMessagesFromServer takes them.
        /// </summary>
        List<MQTTnet.MqttApplicationMessageReceivedEventArgs> WaitingServerMessages = new List<MqttApplicationMessageReceivedEventArgs>();

        /// <summary>
        /// Takes every waiting message at once and handles each: Sparkplug topics go to the
        /// Sparkplug processor, and other messages are decoded and parsed into points. Points that
        /// did not come from this connection are written through the write buffer, and names seen
        /// for the first time are recorded and possibly pended for the model.
        /// </summary>
        private void ProcessMessagesFromServer()
        {
            List<MqttApplicationMessageReceivedEventArgs> waiting = null;
            lock (WaitingServerMessages)
            {
                if (WaitingServerMessages.Count > 0)
                {
                    waiting = new List<MqttApplicationMessageReceivedEventArgs>(WaitingServerMessages);
                    WaitingServerMessages.Clear();
                }
            }
            if (waiting != null)
            {
                foreach (var arg in waiting)
                {
                    // Topics starting with "spBv1.0/" or "STATE/" go to the Sparkplug processor
                    // and skip the ordinary parsing below.
                    if (!string.IsNullOrEmpty(arg.ApplicationMessage.Topic) && (SparkplugHandler != null))
                    {
                        // Sparkplug messages go to the node modules
                        if (arg.ApplicationMessage.Topic.StartsWith("spBv1.0/") || arg.ApplicationMessage.Topic.StartsWith("STATE/"))
                        {
                            SparkplugHandler.ProcessSparkplugMessage(Client, arg.ApplicationMessage);
                            continue;
                        }
                    }

                    if (arg.ApplicationMessage.Payload != null && arg.ApplicationMessage.Topic != null)
                    {

                        var messageText = ValueProcessing.DecodeMqttMessage(arg.ApplicationMessage.Payload);
                        var topic = arg.ApplicationMessage.Topic;

                        MqttMessageParser parser = IsReader ? ReaderMessageParser : WriterMessageParser;

                        MqttVqt[] points;

                        var useAdvancedParser = ConnectionConfig.UseAdvancedParser;
                        bool disposeParser = false;

                        // check for azure topics
                        if (ConnectionConfig.IsAzureEnabled)
                        {
                            // Azure topics get a temporary parser built from the device-bound
                            // parser settings, and the topic is cut after the matched keyword. For
                            // example, "devices/d1/messages/events/a=b" becomes
                            // "devices/d1/messages/events". The advanced parser is bypassed for
                            // these topics.
                            if (Regex.IsMatch(topic, $"^devices/[^/]+/messages/devicebound"))
                            {
                                parser = new MqttMessageParser(
                                ConnectionConfig.AzureConfig.DeviceboundParser, ConnectionConfig.NameProcessing,
                                ConnectionConfig.SenderId, ConnectionConfig.ClientId);
                                topic = topic.Substring(0, topic.IndexOf("devicebound") + "devicebound".Length);
                                useAdvancedParser = false;
                                disposeParser = true;
                            }
                            else if (Regex.IsMatch(topic, $"devicebound/feedback"))
                            {
                                parser = new MqttMessageParser(
                                ConnectionConfig.AzureConfig.DeviceboundParser, ConnectionConfig.NameProcessing,
                                ConnectionConfig.SenderId, ConnectionConfig.ClientId);
                                topic = topic.Substring(0, topic.IndexOf("feedback") + "feedback".Length);
                                useAdvancedParser = false;
                                disposeParser = true;
                            }
                            else if (Regex.IsMatch(topic, $"^devices/[^/]+/messages/events"))
                            {
                                parser = new MqttMessageParser(
                                ConnectionConfig.AzureConfig.DeviceboundParser, ConnectionConfig.NameProcessing,
                                ConnectionConfig.SenderId, ConnectionConfig.ClientId);
                                topic = topic.Substring(0, topic.IndexOf("events") + "events".Length);
                                useAdvancedParser = false;
                                disposeParser = true;
                            }
                        }
                        if (useAdvancedParser)
                        {
                            points = FormatManager.ParseStringUsingJson(topic, messageText);
                        }
                        else
                        {
                            points = parser.ParseStringUsingJson(topic, messageText);
                        }

                        foreach (var point in points)
                        {
                            // ReceivedPoints feeds DisconnectCleanup. New names are pended for the
                            // model only when auto-created hierarchy is on.
                            if (!ReceivedPoints.Contains(point.Name))
                            {
                                var nameProcessing = IsReader ? ConnectionConfig.ReaderNameProcessing : ConnectionConfig.WriterNameProcessing;
                                ReceivedPoints.Add(point.Name);
                                if (nameProcessing.AutoCreateHierarchy)
                                    AddPendingModelPoint(point.Name);
                            }
                            // Points carrying this connection's sender id, or with empty names,
                            // are not written. A reader with PublishSubscribedTopics also
                            // registers each written point it has not registered yet.
                            if (point.SenderId != SenderId && !string.IsNullOrEmpty(point.Name))
                            {
                                WriteBuffer.WritePoint(point);
                                if (IsReader && ConnectionConfig.PublishSubscribedTopics && !Registrar.HasPoint(point.Name))
                                    Registrar.RegisterPoint(point.Name, true);
                            }
                        }
                        // Only the temporary Azure parsers are disposed here; the shared reader
                        // and writer parsers are kept.
                        if (disposeParser)
                            parser?.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Queues the message under the lock and asks the thread to drain the queue. A drain may
        /// find the list already emptied by an earlier one and then does nothing.
        /// </summary>
        private void Client_ApplicationMessageReceived(object sender, MqttApplicationMessageReceivedEventArgs e)
        {
            lock (WaitingServerMessages)
                WaitingServerMessages.Add(e);
            RunInThreadAsync(() => ProcessMessagesFromServer());
        }

        /// <summary>
        /// Stops the timers first so no tick starts new work, then sends the Sparkplug STOP
        /// messages. It disconnects and pumps until the client reports Disconnected or events
        /// report Terminating, then disposes the client, the buffer, the processor and the parsers.
        /// </summary>
        public override void OnTerminate()
        {
            SetStatus("Terminated");
            TerminateRequested = true;
            if (ModelUpdateTimer != null)
            {
                // Change(-1, -1) stops the timer from firing before it is disposed.
                ModelUpdateTimer.Change(-1, -1);
                ModelUpdateTimer.Dispose();
                ModelUpdateTimer = null;
            }
            if (ConnectionRetryTimer != null)
            {
                ConnectionRetryTimer.Change(-1, -1);
                ConnectionRetryTimer.Dispose();
                ConnectionRetryTimer = null;
            }
            if (CollectionTimer != null)
            {
                CollectionTimer.Change(-1, -1);
                CollectionTimer.Dispose();
                CollectionTimer = null;
            }
            if (TransmissionTimer != null)
            {
                TransmissionTimer.Change(-1, -1);
                TransmissionTimer.Dispose();
                TransmissionTimer = null;
            }

            try
            {
                SendStartStopMessages(LastWillMessage.STOP);
            }
            catch (Exception ex)
            {
                Log(LogLevel.Error, "Could not send stop message: {0}", ex.Message);
            }


            if (Client != null)
            {
                bool disconnectOk = false;
                // The disconnect is requested with a success code, and pumping without thread
                // events continues until the client is no longer connected.
                Client.Disconnect(MosqErrno.MOSQ_ERR_SUCCESS);
                while (!disconnectOk)
                {
                    var winStatus = PumpMessages(false);
                    switch (winStatus)
                    {
                        case MessagePumpResult.Disconnected: disconnectOk = true; break;
                        case MessagePumpResult.Terminating: disconnectOk = true; break;
                        case MessagePumpResult.Ok: break;
                    }
                }
                try
                {
                    Client.Dispose();
                    Client = null;
                }
                catch { }
            }

            // The cleanup runs here as well because Client_Disconnected ignores disconnects once
            // termination has been requested.
            DisconnectCleanup();
            WriteBuffer.Dispose();
            if (SparkplugHandler != null)
                SparkplugHandler.Dispose();
            if (ReaderMessageParser != null)
                ReaderMessageParser.Dispose();
            if (WriterMessageParser != null)
                WriterMessageParser.Dispose();
            base.OnTerminate();
        }
    }
}
