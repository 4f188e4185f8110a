/*
 * Runs an MQTT broker as a DataHub plugin thread on the Mosquitto broker library and bridges MQTT
 * topics and DataHub points in both directions. Incoming client messages are decoded as plain
 * text, binary, JSON data points, advanced-parser output or Sparkplug, then written to points
 * through a buffered writer; new point names are batched and sent to the DataHub model every five
 * seconds. Client subscriptions become per-point reference counts, and point changes reaching
 * OnPointChange are published back to MQTT for subscribed points. Connect, subscribe, unsubscribe
 * and disconnect events are marshalled onto the plugin thread with RunInThread before they touch
 * the client and subscription tables.
 */
using Valrotia;
using Valrotia.DequeNET;
using Valrotia.Sparkplug;
using MQTTnet;
using MQTTnet.Server;
using Plugin_Mqtt;
using Plugin_Mqtt.Mosquitto;
using Plugin_Mqtt.Sparkplug;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Plugin_MqttBroker
{

  //--------------------------------------------------------------------------------
  //   MqttBrokerThread
  //--------------------------------------------------------------------------------

  public class MqttBrokerThread : ThreadWithModel<DataPoint>
  {
    /// <summary>
    /// Starts at -1 and is set to 0 in Run, so a description is only shown once the broker thread
    /// has started.
    /// </summary>
    int _ConnectionCount = -1;
    /// <summary>
    /// Connected clients keyed by MQTT client id; filled by AddClient and emptied by RemoveClient.
    /// </summary>
    Dictionary<string, MqttServerClient> ConnectedClients = new Dictionary<string, MqttServerClient>();
    /// <summary>
    /// Reference count of client subscriptions per point full name. A key's presence is what marks
    /// a point as wanted for publishing; the key is removed when the count drops back to zero.
    /// </summary>
    Dictionary<string, int> SubscribedPointCounts = new Dictionary<string, int>();
    /// <summary>
    /// Point names waiting for the next model update tick. Guarded by locking the set itself,
    /// because AddPointToModel and the timer-driven SendPointModel both use it.
    /// </summary>
    HashSet<string> ModelPointsNeedingUpdate = new HashSet<string>();
    /// <summary>
    /// Every name ever queued for the model. It is never cleared, so each point name is queued at
    /// most once for the life of the thread.
    /// </summary>
    HashSet<string> ModelPointsAlreadySubmitted = new HashSet<string>();
    System.Threading.Timer ModelUpdateTimer = null;
    MqttPointWriteBuffer WriteBuffer = null;
    /// <summary>
    /// Domains already registered for subscription, so SubscribeDomain registers each domain only
    /// once.
    /// </summary>
    HashSet<string> SubscribedDomains = new HashSet<string>();
    /// <summary>
    /// Accumulation time in milliseconds handed to the point write buffer when it is created in
    /// Run.
    /// </summary>
    int WriteBufferAccumulationMs = 100;

    public MqttBrokerConfig Config = null;
    private IMqttServer Server = null;

    MqttMessageParser MessageParser = null;
    MqttValueProcessing ValueProcessing = null;
    Dictionary<string, MqttServerClient> SparkplugClients = new Dictionary<string, MqttServerClient>();
    private ISparkplugProcessor SparkplugHandler = null;
    /// <summary>
    /// Null whenever the Sparkplug handler is absent or is not a SparkplugAppProcessor.
    /// </summary>
    public string SparkplugPointPrefix => (SparkplugHandler as SparkplugAppProcessor)?.SparkplugPointPrefix;

    /// <summary>
    /// Topics the broker treats as holding a retained message. Added on every publish and on
    /// retained incoming messages, and removed when a non-retained message arrives on the topic.
    /// </summary>
    private HashSet<string> PublishedTopics = new HashSet<string>();

    /// <summary>
    /// A topic paired with a detached copy of a point's value, quality and timestamp, taken when
    /// the change was seen so later changes don't alter what gets published.
    /// </summary>
    class PendingPoint
    {
      public string Topic;
      public DataPoint FakePoint;
    }
    /// <summary>
    /// Snapshots collected by OnPointChange; they are flushed and cleared on the first change that
    /// does not carry the FromModel flag.
    /// </summary>
    List<PendingPoint> PendingPublishedPoints = new List<PendingPoint>();
    private MqttAdvancedFormatManager ParserManager = null;
    private bool IsTerminationInProgress = false;
    private bool UsingMosquitto;

    private MqttServerConfig ServerConfig => Config.Server;
    /// <summary>
    /// Setting the count also refreshes the thread description, e.g. 3 gives "MQTT Broker: 3
    /// clients".
    /// </summary>
    private int ConnectionCount
    {
      get { return _ConnectionCount; }
      set
      {
        _ConnectionCount = value;
        SetDescription($"MQTT Broker: {_ConnectionCount} clients");
      }
    }

    /// <summary>
    /// Setup order matters: the model hook, write buffer, parser and timer are created before any
    /// listener starts, so events arriving from the broker find them in place. If no listener is
    /// enabled, or the Mosquitto library file is missing, the thread terminates itself and Server
    /// stays null.
    /// </summary>
    public override void Run()
    {
      base.Run();

      Config = Argument as MqttBrokerConfig;

      // Flags the shared name-processing settings as belonging to the server side before any topic
      // or point name is converted.
      ServerConfig.NameProcessing.IsServer = true;

      SetTypeName("MQTT Broker");

      ConnectionCount = 0;

      // Binary mode picks the binary codec; every other mode, including data-point and
      // advanced-parser modes, uses the text codec for encoding and decoding payloads.
      if (ServerConfig.MessagesAreBinary)
      {
        ValueProcessing = new MqttBinaryValueProcessing();
      }
      else
      {
        ValueProcessing = new MqttTextValueProcessing();
      }

      // Every point created in the model is checked against the clients' wildcard filters, so
      // points that appear after a wildcard subscription are still picked up.
      Model.OnPointCreated += Model_OnPointCreated;

      WriteBuffer = new MqttPointWriteBuffer(this, WriteBufferAccumulationMs);

      MessageParser = new MqttMessageParser(ServerConfig.ParserConfiguration, ServerConfig.NameProcessing);

      // First tick after five seconds, then every five seconds; each tick pushes any batched point
      // names to the DataHub model.
      ModelUpdateTimer = new System.Threading.Timer(ModelUpdateTimerTick, null, 5000, 5000);

      //
      //  Mosquitto server?

      string path = System.IO.Path.Combine(PluginClassInstance.m_InstallDir, "mosquitto_broker.dll");

      // The broker runs only when this library sits in the plugin install directory; otherwise the
      // thread terminates at the end of Run.
      if (File.Exists(path))
      {
        UsingMosquitto = true;
      }

      Callbacks.SetPointQueueDepth(10);

      //
      //  Sparkplug?

      if (Config.Server.IsSparkplugEnabled)
      {
        var sparkplugHandler = new SparkplugAppProcessor(this);
        sparkplugHandler.NameProcessing = Config.Server.NameProcessing;
        sparkplugHandler.ClientIsAuthoritative = Config.Server.ClientIsAuthoritative;
        sparkplugHandler.TopicPrefix = Config.Server.SparkplugPrefix;

        sparkplugHandler.OnEventPublish += SparkplugHandler_OnEventPublish;

        // The Sparkplug prefix is handed to the handler only when a non-empty prefix domain is in
        // use; otherwise it is cleared to null.
        if (Config.Server.NameProcessing.UsePrefixDomain && !string.IsNullOrEmpty(Config.Server.NameProcessing.PrefixDomain))
        {
          sparkplugHandler.SparkplugPrefix = Config.Server.SparkplugPrefix;
        }
        else
        {
          sparkplugHandler.SparkplugPrefix = null;
        }
        sparkplugHandler.IsReadOnly = Config.Server.SparkplugIsReadOnly;
        sparkplugHandler.ApplicationId = Config.Server.SparkplugApplicationId;
        sparkplugHandler.IsEonDevice = false;
        sparkplugHandler.IsNonPrimaryApplication = Config.Server.IsSparkplugNonPrimaryApplication;
        sparkplugHandler.IsPrimaryApplication = Config.Server.IsSparkplugPrimaryApplication;
        sparkplugHandler.IsSmartBroker = true;
        sparkplugHandler.DetectFailedWrites = Config.Server.SparkplugDetectFailedWrites;
        sparkplugHandler.SendBirthMessages = Config.Server.SparkplugSendBirthMessages;
        sparkplugHandler.WriteTimeout = Config.Server.SparkplugWriteTimeout;
        sparkplugHandler.DetectOutOfOrder = Config.Server.SparkplugDetectOutOfOrder;

        SparkplugHandler = sparkplugHandler;

        // Registers the handler's Sparkplug domain as a normal, non-speculative subscription.
        SubscribeDomain(sparkplugHandler.SparkplugDomain, false);
      }

      //
      //  Advanced Parser

      if (Config.Server.UseAdvancedParser)
      {
        // The runtime data tells the advanced parser it is running live in a broker, with the
        // configured prefix domain as its default domain.
        ParserManager = new MqttAdvancedFormatManager(Config.Server.AdvancedParser, this, new ScriptRuntimeData
        {
          IsTesting = false,
          IsBroker = true,
          DefaultDomain = Config.Server.NameProcessing?.PrefixDomain,
          UseDefaultDomain = Config.Server.NameProcessing.UsePrefixDomain
        });
        ParserManager.PublishRequested += ParserManager_PublishRequested;
        ParserManager.PointRegisterRequested += ParserManager_PointRegisterRequested;
      }

      // Firewall ports are opened before the listener check, and OnTerminate closes them again.
      AdjustFirewalls(true);

      if (ServerConfig.UsePlainTcp == false && ServerConfig.UseSslTcp == false)
      {
        Log(LogLevel.Minor, "No listener configured. Please enable plain text or SSL connections.");
        SelfTerminate();
        return;
      }

      // All broker events are wired before Start so that Started, connects and subscriptions
      // raised during start-up reach their handlers.
      if (UsingMosquitto)
      {
        var server = new MosquittoBroker(this);
        Server = server;

        server.ApplicationMessageReceived += Server_ApplicationMessageReceived;
        server.ClientConnected += Server_ClientConnected;
        server.ClientDisconnected += Server_ClientDisconnected;
        server.ClientSubscribedTopic += Server_ClientSubscribedTopic;
        server.ClientUnsubscribedTopic += Server_ClientUnsubscribedTopic;
        server.Started += Server_Started;
        Server.Stopped += Server_Stopped;

        server.Start(null);
      }
      else
      {
        Log(LogLevel.Minor, "Could not locate mosquitto_broker.dll.  Broker is terminating.");
        SelfTerminate();
      }
    }

    /// <summary>
    /// Registers the point the advanced parser asked for and attaches a change handler that
    /// captures the request, so its topic and path are still known when the point changes later.
    /// </summary>
    private void ParserManager_PointRegisterRequested(object sender, PointRegisterRequestedArgs e)
    {
      var point = RegisterPoint(e.PointName);
      if (point != null)
      {
        point.OnChanged += (x, y, z) => ParserManager_Point_OnChanged(x, y, z, e);
      }
    }

    /// <summary>
    /// Publishes changes from other sources only for points that no client subscription already
    /// covers, because subscribed points go out through OnPointChange. Topic "plant/line1" with
    /// path "temp" gives "plant/line1/temp"; an empty path uses the topic alone.
    /// </summary>
    private void ParserManager_Point_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags, PointRegisterRequestedArgs e)
    {
      if (!flags.HasFlag(ChangeFlags.FromMyself) && !SubscribedPointCounts.ContainsKey(point.FullName))
      {
        var pending = new PendingPoint { Topic = e.Topic + (string.IsNullOrEmpty(e.Path) ? "" : "/" + e.Path), FakePoint = new DataPoint(point.FullName) { Value = point.Value, Quality = point.Quality, Timestamp = point.Timestamp } };
        PublishPoints(pending.Topic, new PendingPoint[] { pending });
      }
    }

    private void ParserManager_PublishRequested(object sender, PublishRequestArgs e)
    {
      Publish(e.Topic, e.Message, e.Retain);
    }

    /// <summary>
    /// Sparkplug messages built by the handler go to the broker unchanged.
    /// </summary>
    private void SparkplugHandler_OnEventPublish(object sender, MqttApplicationMessage e)
    {
      Server.Publish(e);
    }

    /// <summary>
    /// Opens each configured listener port when enabled is true and closes it when false; the
    /// executable path returned by the calls is not used.
    /// </summary>
    private void AdjustFirewalls(bool enabled)
    {
      //
      //  Update the Windows firewall 
      //  NOTE exceptions are specific to one executable
      //       if port is allocated to newer version, firewall must be updated

      if (ServerConfig.UsePlainTcp)
      {
        if (enabled)
        {
          PluginClassInstance.OpenFirewallPort(ServerConfig.PlainTcpPort, "MQTT broker starting", out string path);
        }
        else
        {
          PluginClassInstance.CloseFirewallPort(ServerConfig.PlainTcpPort, "MQTT broker stopping", out string path);
        }
      }

      //
      //  Same for additional, if configured.

      if (ServerConfig.UseSslTcp)
      {
        if (enabled)
        {
          PluginClassInstance.OpenFirewallPort(ServerConfig.SslTcpPort, "MQTT broker starting", out string path);
        }
        else
        {
          PluginClassInstance.CloseFirewallPort(ServerConfig.SslTcpPort, "MQTT broker stopping", out string path);
        }
      }
    }

    /// <summary>
    /// The flag is set first so Server_ApplicationMessageReceived ignores messages during shutdown.
    /// Clients are removed from a copied list because RemoveClient deletes entries from
    /// ConnectedClients while it runs. The timer is stopped and disposed so no later tick schedules
    /// SendPointModel.
    /// </summary>
    public override void OnTerminate()
    {
      IsTerminationInProgress = true;

      //  Kill license holders

      foreach (var client in ConnectedClients.Values.ToList())
      {
        RemoveClient(client.ClientId);
      }

      MessageParser.Dispose();

      Server?.Stop();

      if (WriteBuffer != null)
      {
        WriteBuffer.Dispose();
        WriteBuffer = null;
      }

      if (ModelUpdateTimer != null)
      {
        // -1 for both due time and period means Timeout.Infinite, which stops further callbacks
        // before the timer is disposed.
        ModelUpdateTimer.Change(-1, -1);
        ModelUpdateTimer.Dispose();
        ModelUpdateTimer = null;
      }

      AdjustFirewalls(false);

      base.OnTerminate();
    }

    /// <summary>
    /// The "[MQTT Broker]" prefix is added before string.Format fills {0}-style placeholders from
    /// args, so a literal brace in a message must be doubled.
    /// </summary>
    public void Log(LogLevel level, string format, params object[] args)
    {
      format = $"[MQTT Broker] {format}";
      string msg = string.Format(format, args);
      DataHubLog(LogFacility.User, level, msg);
    }

    public bool ServerHasTopic(string topic)
    {
      return PublishedTopics.Contains(topic);
    }

    /// <summary>
    ///  Remember that we published a retained message
    /// </summary>
    /// <param name="topic"></param>
    public void SetServerHasTopic(string topic)
    {
      if (!PublishedTopics.Contains(topic))
      {
        PublishedTopics.Add(topic);
      }
    }

    /// <summary>
    /// The text codec turns the string into payload bytes; a null result means nothing is
    /// published.
    /// </summary>
    private void Publish(string topic, string message, bool retain)
    {
      byte[] bytes = ValueProcessing.CreateMqttMessage(message);
      if (bytes != null)
      {
        Publish(topic, bytes, retain);
      }
    }

    /// <summary>
    /// Records the topic in PublishedTopics and hands the message to the broker.
    /// </summary>
    private void Publish(string topic, byte[] message, bool retain)
    {
      var applicationMessage = new MqttApplicationMessage
      {
        Payload = message,
        Retain = retain,
        Topic = topic,
      };

      //  tell MQTTNet that we published a retained message
      //  it does not track this for us, so PublishIfChanged can't use it, but keep library in sync
      SetServerHasTopic(topic);

      Server.Publish(applicationMessage);
    }

    /// <summary>
    /// Encodes the string with the active codec and does nothing when the codec returns null.
    /// </summary>
    private void PublishIfChanged(string topic, string message, bool retain)
    {
      byte[] bytes = ValueProcessing.CreateMqttMessage(message);
      if (bytes != null)
      {
        PublishIfChanged(topic, bytes, retain);
      }
    }

    /// <summary>
    /// The body matches Publish: it records the topic in PublishedTopics and passes the message to
    /// the broker with the given retain flag.
    /// </summary>
    private void PublishIfChanged(string topic, byte[] message, bool retain)
    {
      var applicationMessage = new MqttApplicationMessage
      {
        Payload = message,
        Retain = retain,
        Topic = topic,
      };

      //  tell MQTTNet that we published a retained message
      //  it does not track this for us, so PublishIfChanged can't use it, but keep library in sync
      SetServerHasTopic(topic);

      Server.Publish(applicationMessage);
    }

    public override void OnDomainCreated(string domainName)
    {
      Server?.OnDomainCreated(domainName);
    }

    /// <summary>
    /// Returns Busy once the thread is terminated. Otherwise, for a subscribed point, a snapshot is
    /// queued unless the change came from this thread, except Sparkplug-prefixed points. Sparkplug
    /// data-change messages go out for outside value changes, and the queued snapshots are
    /// published once a change arrives without FromModel. The result is always Allow after
    /// termination has been ruled out.
    /// </summary>
    public override PointChangeStatus OnPointChange(DataPoint point, PointVQT previous, ChangeFlags flags)
    {
      if (IsTerminated) 
        return PointChangeStatus.Busy;

      base.OnPointChange(point, previous, flags);

      string topic = ServerConfig.NameProcessing.PointNameToTopic(point.FullName);

      //  Is this point subscribed to, if not, do subscriptions now

      if (!SubscribedPointCounts.ContainsKey(point.FullName))
      {
        // A point may already match a wildcard filter before its create event reaches this thread,
        // so matching is tried again here.
        MaybeSubscribePoint(point);
      }

      //  If this point is wanted (subscribed), process it

      if (SubscribedPointCounts.ContainsKey(point.FullName))
      {
        //  Don't try to publish assemblies before they have ever received a value.

        if (!point.IsAssembly || point.HasValue)
        {
          //  Avoid feedback loop from other sources
          //  Sparkplug allows us to talk to ourselves
          if (!flags.HasFlag(ChangeFlags.FromMyself) || (ServerConfig.IsSparkplugEnabled && point.FullName.StartsWith(SparkplugPointPrefix)))
          {
            PendingPublishedPoints.Add(new PendingPoint
            {
              Topic = topic,
              FakePoint = new DataPoint(point.FullName)
              {
                Value = point.Value,
                Quality = point.Quality,
                Timestamp = point.Timestamp
              }
            });
          }
        }
      }

      //  Sparkplug App spec says we have to publish everything.

      if (Config.Server.IsSparkplugEnabled && !Config.Server.SparkplugIsReadOnly && !flags.HasFlag(ChangeFlags.FromMyself) && !flags.HasFlag(ChangeFlags.FromWrite) && !object.Equals(point.Value, previous.Value))
      {
        var messages = SparkplugHandler.BuildDataChangeMessages(null, new DataPoint[] { point });
        SparkplugHandler.SendMqttMessages(messages);
      }

      //  send parsed advanced strings now

      if (!flags.HasFlag(ChangeFlags.FromModel) && PendingPublishedPoints.Count > 0)
      {
        // A parser that accepts multiple points gets the whole batch in one call; otherwise each
        // snapshot is published on its own topic. PublishPoints still recomputes the topic from
        // the head of the queue.
        if (MessageParser.AcceptsMultiplePoints)
        {
          PublishPoints(topic, PendingPublishedPoints);
        }
        else
        {
          foreach (var pendingPub in PendingPublishedPoints)
          {
            PublishPoints(pendingPub.Topic, new PendingPoint[] { pendingPub });
          }
        }

        PendingPublishedPoints.Clear();
      }

      return PointChangeStatus.Allow;
    }

    /// <summary>
    /// Drains a queue of point snapshots, choosing the encoding from the head point's topic and the
    /// server mode. Each pass pops at least one point or clears the queue, so the loop ends. Every
    /// published message is sent retained.
    /// </summary>
    private void PublishPoints(string topic, IEnumerable<PendingPoint> points)
    {
      ConcurrentDeque<MqttVqt> pointDeque = new ConcurrentDeque<MqttVqt>(points.Select(x => new MqttVqt(x.FakePoint)));

      int count = 0;

      while (pointDeque.Count > 0)
      {
        string payload = null;
        bool publishOnlyIfChanged = false;

        //  Inspect the next point to see if there's a "state change" message.
        MqttVqt peeker = null;
        if (pointDeque.TryPeekLeft(out peeker))
        {
          // The topic always comes from the point at the head of the queue; the topic argument is
          // used only if the peek fails.
          topic = ServerConfig.NameProcessing.PointNameToTopic(peeker.Name);
        }

        // STATE topics carry the point's string value as raw UTF-8, bypassing the codec.
        if (topic.StartsWith("STATE/"))
        {
          //  Should be guaranteed to be a string-of-length-one
          MqttVqt pp = null;
          if (pointDeque.TryPopLeft(out pp))
          {
            payload = pp.StrVal;
            count = 1;
            publishOnlyIfChanged = true;
          }
          else
          {
            count = 0;
          }
        }
        else if (ServerConfig.IgnoreMessages)
        {
          // Ignore mode counts and discards everything, leaving payload null, so nothing is
          // published.
          count = pointDeque.Count;
          pointDeque.Clear();
        }
        else if (ServerConfig.MessagesAreText || ServerConfig.MessagesAreBinary)
        {
          MqttVqt pp = null;
          if (pointDeque.TryPopLeft(out pp))
          {
            payload = pp.StrVal;
            count = 1;
          }
          else
          {
            count = 0;
          }
        }
        else if (ServerConfig.UseAdvancedParser)
        {
          //  Advanced parser doesn't chunk requests, but user can append and copy data as needed.
          foreach (MqttVqt item in pointDeque)
          {
            // Each queued point may produce several publish requests; a request with no retain
            // setting is published as retained.
            foreach (MqttPublishRequest mqttPublish in ParserManager.MqttFormattedString(item, ServerConfig.MaxMessageLength, out count))
            {
              Publish(mqttPublish.Topic, Encoding.UTF8.GetBytes(mqttPublish.Payload), mqttPublish.Retain ?? true);
            }
          }
          //  Note whatever transform we don't care about it ourselves, clear queue and continue
          count = pointDeque.Count;
          pointDeque.Clear();
        }
        else
        {
          // Default data-point formatting: the head point is wrapped in a one-element queue and
          // formatted alone.
          ConcurrentDeque<MqttVqt> pointDequeProtoTopic = new ConcurrentDeque<MqttVqt>();
          count = 0;
          MqttVqt singlePoint = null;
          if (pointDeque.TryPeekLeft(out singlePoint))
          {
            pointDequeProtoTopic.PushLeft(singlePoint);
            // Only one point is handed to the formatter at a time. It leaves the deque only once
            // formatted; if the formatted result exceeds MaxMessageLength, count comes back as
            // zero and the point, still at the head, is handled as too long below.
            payload = MessageParser.MqttFormattedString(pointDequeProtoTopic, ServerConfig.MaxMessageLength, out count);
            if (count > 0)
              pointDeque.TryPopLeft(out singlePoint);
          }
        }

        // A zero count means the head point could not be formatted within MaxMessageLength; it is
        // removed and logged so the loop can continue.
        if (count == 0)
        {
          MqttVqt inspector = null;
          if (pointDeque.TryPopLeft(out inspector))
          {
            Log(LogLevel.Minor, "Point {0} message is larger than maximum length: {1} bytes.  Message dropped.", inspector.Name, ServerConfig.MaxMessageLength);
          }
          else if (pointDeque.Count > 0)
          {
            Log(LogLevel.Minor, "Unrecoverable error: outgoing message length exceeded.  Dropping {0} point messages.", pointDeque.Count);
            pointDeque.Clear();
          }
        }
        else if (payload != null)
        {
          if (publishOnlyIfChanged)
          {
            // Raw bytes, used only for STATE payloads.
            PublishIfChanged(topic, Encoding.UTF8.GetBytes(payload), true);
          }
          else
          {
            // The string overload runs the payload through the codec first.
            PublishIfChanged(topic, payload, true);
          }
        }
      }
    }

    /// <summary>
    /// Does nothing for an unknown id. The license thread is ended on the mainline asynchronously
    /// using the captured client object. While the thread is running, the client's subscriptions
    /// are unwound point by point so the reference counts fall correctly. The client's received
    /// points are then marked not connected and its Sparkplug node points dropped before it is
    /// removed and its events detached.
    /// </summary>
    private void RemoveClient(string clientId)
    {
      if (ConnectedClients.ContainsKey(clientId))
      {
        var client = ConnectedClients[clientId];

        PluginClassInstance.RunInMainlineAsync(() =>
        {
          if (client.LicenseThread != null)
          {
            ThreadClass thread = client.LicenseThread;
            client.LicenseThread = null;

            PluginClassInstance.TerminateThread(thread);
          }
        });

        if (!IsTerminated)
        {
          //  We should have been given unsubscribe messages, but this gets
          //  reference counts correct regardless.
          foreach (var subscription in new List<MqttSubscribedTopic>(client.SubscribedTopics.Values))
          {
            foreach (var pointName in new List<string>(subscription.SubscribedPoints))
            {
              UnsubscribePoint(client, subscription.TopicFilter, pointName);
            }
            client.RemoveSubscription(subscription.TopicFilter);
          }
        }

        SetNotConnected(client);

        SparkplugHandler?.DropAllNodePoints(client.SparkplugNodes.Values);

        ConnectedClients.Remove(clientId);

        ConnectionCount = ConnectedClients.Count;

        client.DisconnectRequested -= Client_DisconnectRequested;
        client.ModelPointChanged -= Client_ModelPointChanged;

        Log(LogLevel.Full, "Client {0} disconnected", clientId);
      }
    }

    /// <summary>
    /// Drops the points and then forces them to NotConnected whatever the ClientIsAuthoritative
    /// setting.
    /// </summary>
    private void DropAndResetPoints(IEnumerable<string> pointNames)
    {
      var pointNamesArray = pointNames.ToArray();
      DropPoints(pointNamesArray);
      SetNotConnected(pointNamesArray, true);
    }

    private void SetNotConnected(MqttServerClient client)
    {
      SetNotConnected(client.PointsReceived, false);
    }

    /// <summary>
    /// Runs only when the client is authoritative or force is true. The write buffer is flushed
    /// first so values already buffered cannot land after the NotConnected marks. An empty name
    /// list writes nothing, and failures are logged rather than thrown.
    /// </summary>
    private void SetNotConnected(IEnumerable<string> pointNames, bool force)
    {
      if (ServerConfig.ClientIsAuthoritative | force)
      {
        try
        {
          //  For wildcard subscriptions, client can create points dynamically.
          var pointsToMarkNotConnected = pointNames.Select(x => new PointVQT
          {
            Name = x,
            Quality = PointQuality.NotConnected,
            Flags = PointVQTFlags.FromModel
          }).ToArray();

          if (pointsToMarkNotConnected.Length > 0)
          {
            WriteBuffer.Flush();
            WritePoints(pointsToMarkNotConnected);
          }
        }
        catch (Exception ex)
        {
          Log(LogLevel.Normal, "Could not mark points as Not Connected: {0}", ex.Message);
        }
      }
    }

    /// <summary>
    ///  Mark all points received from every connected client as not-connected
    /// </summary>
    private void SetAllNotConnected()
    {
      foreach (var client in ConnectedClients.Values)
      {
        SetNotConnected(client);
      }
    }

    /// <summary>
    /// A repeated id keeps the existing client object and its handlers; the count is refreshed
    /// either way.
    /// </summary>
    void AddClient(string clientId, MosquittoClientInfo info)
    {
      if (!ConnectedClients.ContainsKey(clientId))
      {
        var client = new MqttServerClient(clientId, info);

        client.DisconnectRequested += Client_DisconnectRequested;
        client.ModelPointChanged += Client_ModelPointChanged;

        ConnectedClients.Add(clientId, client);

        Log(LogLevel.Full, "Client {0} connected", clientId);
      }

      ConnectionCount = ConnectedClients.Count;
    }

    /// <summary>
    /// A client's new point name is queued for the batched model update.
    /// </summary>
    private void Client_ModelPointChanged(object sender, ModelPointChangedEventArgs e)
    {
      AddPointToModel(e.PointName, false);
    }

    /// <summary>
    /// Disconnects are carried out only when the broker is Mosquitto; the reason code from the
    /// event is passed through.
    /// </summary>
    private void Client_DisconnectRequested(object sender, DisconnectEventArgs e)
    {
      var client = sender as MqttServerClient;

      if (Server is MosquittoBroker)
      {
        (Server as MosquittoBroker).DisconnectClient(client.ClientId, e.Rc);
      }
    }

    /// <summary>
    /// Called when a client's license holder thread ends. It clears the client's back-reference,
    /// logs when no license was obtained, then looks up the client's session and waits for its
    /// disconnect to finish. Any exception is swallowed.
    /// </summary>
    private void LicenseThread_IsTerminating(ThreadClass sender)
    {
      MqttLicenseHolderThread thread = sender as MqttLicenseHolderThread;

      try
      {
        //
        //  If still connected, go ahead and kick the client out.

        if (thread.Client != null)
        {
          thread.Client.LicenseThread = null;
        }

        if (!thread.IsLicensed)
        {
          Log(LogLevel.Minor, "Could not acquire license {0} for incoming client connection", thread.LicenseType);
        }

        //  This closes the client connection

        var status = Server.GetClientSessionsStatus().FirstOrDefault(c => c.ClientId == thread.Client.ClientId);
        if (status != null)
        {
          status.DisconnectAsync().Wait();
        }
      }
      catch
      {
        //  Mainline might be gone.
      }
    }

    /// <summary>
    /// Returns null for an unknown client id; callers check for null.
    /// </summary>
    private MqttServerClient FindClient(string clientId)
    {
      if (ConnectedClients.ContainsKey(clientId))
      {
        return ConnectedClients[clientId];
      }
      return null;
    }

    /// <summary>
    /// Does nothing unless the client reports a new point-to-filter link. On a point's first
    /// subscription the current point is read, a count entry is made, a source-only point is
    /// registered unless messages are ignored, and the name is queued for the model when the read
    /// returned null or bit 30 of its Flags is set. Every new link then adds one, so two clients on
    /// the same point give a count of 2.
    /// </summary>
    private void SubscribePoint(MqttServerClient client, string topicFilter, string pointName)
    {
      if (client.SubscribePointToTopic(topicFilter, pointName))
      {
        if (!SubscribedPointCounts.ContainsKey(pointName))
        {
          //  First publication of this point
          var points = ReadPoints(new string[] { pointName });
          var point = points[0];

          SubscribedPointCounts.Add(pointName, 0);

          if (!ServerConfig.IgnoreMessages)
          {
            //  Create source-only point
            RegisterPoint(pointName);
          }

          if (point == null || ((int)point.Flags & (1 << 30)) != 0)
          {
            AddPointToModel(pointName, true);
          }
        }

        SubscribedPointCounts[pointName]++;
      }
    }

    /// <summary>
    /// Decrements only when the client dropped the link and the point is tracked. At zero the point
    /// is unregistered and forgotten, so the next subscriber is treated as the first again. The
    /// client's result is returned.
    /// </summary>
    private bool UnsubscribePoint(MqttServerClient client, string topicFilter, string pointName)
    {
      bool success = client.UnsubscribePointFromTopic(topicFilter, pointName);

      if (success && SubscribedPointCounts.ContainsKey(pointName))
      {
        var count = --SubscribedPointCounts[pointName];
        if (count == 0)
        {
          if (!ServerConfig.IgnoreMessages)
          {
            UnregisterPoint(pointName);
          }

          //  Note not removed from DataHub -- stays there, NotConnected
          SubscribedPointCounts.Remove(pointName);
        }

        success = true;
      }

      return success;
    }

    /// <summary>
    /// Runs on the timer's thread; the model work is queued onto the plugin thread.
    /// </summary>
    private void ModelUpdateTimerTick(object state)
    {
      RunInThreadAsync(() =>
      {
        SendPointModel();
      });
    }

    //
    //  Batch up point creation messages instead of spamming DataHub

    private void AddPointToModel(string pointName, bool force)
    {
      if (ServerConfig.NameProcessing.AutoCreateHierarchy)
      {
        if (!string.IsNullOrEmpty(pointName))
        {
          if (!ModelPointsAlreadySubmitted.Contains(pointName))
          {
            lock (ModelPointsNeedingUpdate)
            {
              if (!ModelPointsNeedingUpdate.Contains(pointName))
              {
                ModelPointsNeedingUpdate.Add(pointName);
                ModelPointsAlreadySubmitted.Add(pointName);
              }
            }
          }
        }
        else
        {
          Log(LogLevel.Minor, "Data point name is not defined");
        }
      }
    }

    /// <summary>
    /// Returns the text before the first colon, e.g. "Plant:line1.temp" gives "Plant"; a name
    /// without a colon is returned whole.
    /// </summary>
    private string domainOf(string name)
    {
      int offset = name.IndexOf(':');

      if (offset >= 0)
      {
        name = name.Substring(0, offset);
      }

      return name;
    }

    /// <summary>
    /// The pending names are swapped out under the lock so new names can queue while the model is
    /// built. Each name is added to the model with '.' as separator, then commands are built and
    /// sent once per distinct domain. "A:x.y", "A:z" and "B:q" give two builds, one for A and one
    /// for B.
    /// </summary>
    private void SendPointModel()
    {
      List<string> deleteItems;

      lock (ModelPointsNeedingUpdate)
      {
        deleteItems = new List<string>(ModelPointsNeedingUpdate);
        ModelPointsNeedingUpdate.Clear();
      }

      if (deleteItems.Count > 0)
      {
        List<string> affectedDomains = deleteItems.Select(x => domainOf(x)).Distinct().ToList();

        foreach (var name in deleteItems)
        {
          Model.AddToDataModel(name, '.', PointFlags.Default);
        }

        foreach (var domain in affectedDomains)
        {
          string[] commands = Model.BuildDataHubModel(domain);

          foreach (var command in commands)
          {
            DataHubCommand(command);
          }
        }
      }
    }

    /// <summary>
    /// For each message a throwaway model creates and emits the topic's point. The payload is then
    /// written as a UTF-8 string with Good quality and the current UTC time as an OLE date, and the
    /// buffer is flushed after every message.
    /// </summary>
    void WriteBirthMessagePoints(IEnumerable<MqttApplicationMessage> messages)
    {
      foreach (var message in messages)
      {
        DataModel<DataPoint> dynamicPointsModel = new DataModel<DataPoint>(this);
        MqttVqt point = new MqttVqt
        {
          Name = ServerConfig.NameProcessing.TopicToPointName(message.Topic),
          Quality = PointQuality.Good,
          Timestamp = DateTime.UtcNow.ToOADate(),
          Value = Encoding.UTF8.GetString(message.Payload)
        };

        DataPointBase.unqualifyName(point.Name, out string pointName);

        //  Create 
        dynamicPointsModel.AddToDataModel(point.Name, '.', PointFlags.Default);
        dynamicPointsModel.Emit(pointName);
        dynamicPointsModel.Dispose();

        //  Write value
        WriteBuffer.WritePoint(point);
        WriteBuffer.Flush();
      }
    }

    /// <summary>
    /// Only a primary Sparkplug application announces its birth messages when the broker starts;
    /// the same messages are also written to DataHub points.
    /// </summary>
    private void Server_Started(object sender, EventArgs e)
    {
      if (Config.Server.IsSparkplugEnabled && Config.Server.IsSparkplugPrimaryApplication)
      {
        var messages = SparkplugHandler.BuildBirthMessages();
        SparkplugHandler.SendMqttMessages(messages);
        WriteBirthMessagePoints(messages);
      }
    }

    /// <summary>
    /// The broker-down messages are written to points here but not published. Each client Mosquitto
    /// still lists is then removed.
    /// </summary>
    private void Server_Stopped(object sender, EventArgs e)
    {
      if (SparkplugHandler != null)
      {
        var messages = SparkplugHandler.BuildStartStopMessages(LastWillMessage.BrokerDown);
        WriteBirthMessagePoints(messages);
      }

      if (Server is MosquittoBroker mosquitto)
      {
        foreach (var id in mosquitto.ClientIds)
        {
          RemoveClient(id);
        }
      }
    }

    /// <summary>
    /// Runs on the plugin thread. Every point linked through the filter is unsubscribed from a
    /// copied list, and RemoveSubscription is called even when the filter was unknown.
    /// </summary>
    private void Server_ClientUnsubscribedTopic(object sender, MqttClientUnsubscribedTopicEventArgs e)
    {
      RunInThread(() =>
      {
        var client = FindClient(e.ClientId);
        if (client != null && !IsTerminated)
        {
          if (client.SubscribedTopics.ContainsKey(e.TopicFilter))
          {
            foreach (var pointName in new List<string>(client.SubscribedTopics[e.TopicFilter].SubscribedPoints))
            {
              UnsubscribePoint(client, e.TopicFilter, pointName);
            }
          }

          client.RemoveSubscription(e.TopicFilter);
        }
      });
    }

    /// <summary>
    /// When messages are ignored nothing is registered and nothing is recorded. A speculative
    /// subscription adds the Explicit and Speculative flags to Added and Subscribe.
    /// </summary>
    private void SubscribeDomain(string domainName, bool isSpeculative)
    {
      if (!ServerConfig.IgnoreMessages && !SubscribedDomains.Contains(domainName))
      {
        RegisterDomain(domainName, DomainRegister.Added | DomainRegister.Subscribe | (isSpeculative ? DomainRegister.Explicit | DomainRegister.Speculative : DomainRegister.None));
        SubscribedDomains.Add(domainName);
      }
    }

    /// <summary>
    /// Sends only a Removed registration; SubscribedDomains keeps the name, so a later
    /// SubscribeDomain for it registers nothing.
    /// </summary>
    private void UnsubscribeDomain(string domainName)
    {
      //  If we've created broker points, then remove signal to unsubscribe
      if (!ServerConfig.IgnoreMessages)
      {
        RegisterDomain(domainName, DomainRegister.Removed);
      }
    }

    private void Model_OnPointCreated(DataPoint point)
    {
      //  Model has the bulk of the content to be matched against subscription topics
      MaybeSubscribePoint(point);
    }

    /// <summary>
    ///  Develop a topic from the point, then match the topic against client wildcard 
    ///  filters.  If subscribed, take steps to ensure publication.
    /// 
    ///  Because we don't know something hasn't been subscribed in advance, we have to check subscriptions
    ///  on every point create.
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    private bool MaybeSubscribePoint(DataPoint point)
    {
      string topic = ServerConfig.NameProcessing.PointNameToTopic(point.FullName);

      bool subscribe = false;

      foreach (var client in ConnectedClients.Values)
      {
        foreach (var topicFilter in client.WildcardSubscriptions)
        {
          if (MqttTopicFilterComparer.IsMatch(topic, topicFilter))
          {
            SubscribePoint(client, topicFilter, point.FullName);
            subscribe = true;
          }
        }
      }

      return subscribe;
    }

    /// <summary>
    /// True for "#", "/#" and filters whose first level is "+", such as "+/x" or "/+/x"; "a/#" is
    /// false.
    /// </summary>
    private bool IsWildcardAtRoot(string topic)
    {
      return topic == "#" || topic.StartsWith("+/") || topic == "/#" || topic.StartsWith("/+/");
    }

    /// <summary>
    /// Only "#" and "/#" match every domain.
    /// </summary>
    private bool IsFullDomainWildcard(string topic)
    {
      return topic == "#" || topic == "/#";
    }

    /// <summary>
    ///  Prepare model domains for evaluating wildcard topics
    ///
    ///  These are incomplete models, so we'll need to pass updates to parents along to
    ///  keep hierarchies complete.
    /// </summary>
    /// <param name="topic"></param>
    /// <returns></returns>
    private List<DataPoint> AddWildcardTopic(MqttServerClient client, string topic)
    {
      List<string> domains = new List<string>();
      string datahubpoint = ServerConfig.NameProcessing.TopicToPointName(topic);
      bool hasWildcardAtRoot = IsWildcardAtRoot(topic);

      if (!client.WildcardSubscriptions.Contains(topic))
      {
        client.WildcardSubscriptions.Add(topic);
      }

      //  Get the model that the cond MQTT topic(s) likely refer to
      //  They might not exist, we're trying to load them from DataHub at any rate

      if (ServerConfig.NameProcessing.UsePrefixDomain)
      {
        domains.Add(ServerConfig.NameProcessing.PrefixDomain);
      }
      else if (hasWildcardAtRoot)
      {
        //  We don't know what domains could be present now or in the future
        domains.AddRange(GetDomains("*").Select(x => x.Name));
      }
      else
      {
        string[] parts = topic.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        domains.Add(parts[0]);
      }

      // Position of the first '#' or '+'; the text before it is the fixed part of the filter.
      int offset = topic.IndexOfAny(new char[] { '#', '+' });
      List<DataPoint> pointsToSendInitially = new List<DataPoint>();

      foreach (var possibleDomain in domains)
      {
        string safeName = ServerConfig.NameProcessing.TopicToPointName(possibleDomain);
        // Qualified names are reduced to their unqualified part before the model is loaded.
        if (safeName.Contains(':'))
        {
          DataPoint.unqualifyName(safeName, out safeName);
        }

        Model.LoadDataModelFromDataHub(safeName);
        SubscribeDomain(safeName, true);
        pointsToSendInitially.AddRange(Model.Points.Where(x => x.DomainName == safeName));
      }

      if (offset >= 0)
      {
        string prefixPart = topic.Substring(0, offset);
        string prefixFixedUp = ServerConfig.NameProcessing.TopicToPointName(prefixPart);

        // An empty fixed part means the wildcard sits at the first level, so every root point in
        // every chosen domain is a candidate.
        if (string.IsNullOrEmpty(prefixPart))
        {
          foreach (string name in domains)
          {
            var domain = Model.LookupDomain(name);
            if (domain != null)
            {
              foreach (DataPoint point in domain.Points.Values)
              {
                AddCollectedChild(point, pointsToSendInitially);
                CollectChildren(point, pointsToSendInitially);
              }
            }
          }
        }
        else
        {
          string domain = domains[0];    //  There can only be one if we're wildcarding at anywhere but first part of topic
          var domainObj = Model.LookupDomain(domain);
          if (domainObj != null)
          {
            // A fixed part that names only the domain is treated as a trailing wildcard at the
            // domain root.
            if (string.IsNullOrEmpty(DataPoint.unqualifyName(prefixFixedUp)))
            {
              //  Just a trailing wildcard -- add all points from domain root
              foreach (DataPoint point in domainObj.Points.Values)
              {
                AddCollectedChild(point, pointsToSendInitially);
                CollectChildren(point, pointsToSendInitially);
              }
            }
            else
            {
              var point = Model.LookupPoint(prefixFixedUp);
              CollectChildren(point, pointsToSendInitially);
            }
          }
        }

        //  Remove anything not matching the topic filter wildcard
        //  When evaluating matches, always use the full name (reflects original topic without separators)
        pointsToSendInitially = pointsToSendInitially.Where(x => MqttTopicFilterComparer.IsMatch(ServerConfig.NameProcessing.PointNameToTopic(x.FullName), topic)).ToList();
      }

      return pointsToSendInitially;
    }

    /// <summary>
    /// Accepts attributes, properties and points that hold a value; null and empty assemblies are
    /// left out.
    /// </summary>
    private bool AddCollectedChild(DataPoint child, List<DataPoint> points)
    {
      bool added = false;

      if (child != null)
      {
        if (child.IsAttribute || child.IsProperty || child.HasValue)
        {
          points.Add(child);
          added = true;
        }
      }

      return added;
    }

    /// <summary>
    ///  Collect children, both assemblies and points, iterating through all properties of assemblies
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="points"></param>
    private void CollectChildren(DataPoint parent, List<DataPoint> points)
    {
      if (parent?.Children != null)
      {
        foreach (DataPoint child in parent.Children.Values)
        {
          AddCollectedChild(child, points);
          CollectChildren(child, points);
        }
      }
    }

    /// <summary>
    /// Handles one subscription on the plugin thread. A non-wildcard topic must survive the round
    /// trip to a point name and back unchanged; otherwise a suggestion is logged and nothing is
    /// subscribed. Non-Sparkplug topics get their points subscribed and retained messages seeded;
    /// Sparkplug topics get birth messages.
    /// </summary>
    private void ClientSubscribeTopic(MqttServerClient client, string topic)
    {
      int count = 0;

      if (client != null && !IsTerminated)
      {
        //  Check for wildcard subscription, which does not map to point names directly.

        string datahubpoint = ServerConfig.NameProcessing.TopicToPointName(topic);
        string fixedUp = ServerConfig.NameProcessing.PointNameToTopic(datahubpoint);
        bool rootWasSparkplug = topic.StartsWith("spBv1.0/") || topic.StartsWith("/spBv1.0/");
        bool isSparkplugTopic = Config.Server.IsSparkplugEnabled && rootWasSparkplug;

        if (MqttTopicFilterComparer.IsWildcardTopic(topic) == false && topic != fixedUp)
        {
          // Suggestion example: "a:b.c" becomes "a/b:c" then "a/b/c" when ConvertSlashToDot is on;
          // otherwise "a/b.c".
          string suggestion = topic.Replace(':', '/');

          if (ServerConfig.NameProcessing.ConvertSlashToDot)
          {
            suggestion = suggestion.Replace('.', '/');
          }

          Log(LogLevel.Normal, _("Subscribed topic {0} does not match broker topic {1}"), topic, fixedUp);
          Log(LogLevel.Normal, "    " + _("Valid formats are like a/b/c, a/+/c, a/#"), topic);
          Log(LogLevel.Normal, "    " + _("Try using this topic instead: {0}"), suggestion);
          return;
        }

        //  If not sparkplug, we can publish immediately.  If sparkplug, we have to wait for the NBIRTH
        //  and DBIRTH to publish so we can cross-reference metrics.
        if (!(!isSparkplugTopic && rootWasSparkplug))
        {
          IEnumerable<DataPoint> pointsToSendInitially;

          if (!isSparkplugTopic)
          {
            if (MqttTopicFilterComparer.IsWildcardTopic(topic))
            {
              pointsToSendInitially = AddWildcardTopic(client, topic);
            }
            else
            {
              //  Easy, single topic subscription.  Make sure point is found, created.  
              //  It will get supplied initial values below.
              //  LookupOrCreatePoint won't subscribe if domain is already known.
              var dynamicallyCreatedPoint = LookupOrCreatePoint(datahubpoint);
              pointsToSendInitially = new List<DataPoint> { dynamicallyCreatedPoint };
            }

            if (pointsToSendInitially != null)
            {
              // Buffered writes are flushed first so the values read next include everything
              // already received.
              WriteBuffer.Flush();

              var points = ReadPoints(pointsToSendInitially.Select(p => { return p.FullName; }).ToArray(), true);

              foreach (var point in points)
              {
                // Taken before SubscribePoint, which creates the count entry.
                bool isFirstSubscriber = !SubscribedPointCounts.ContainsKey(point.Name);

                SubscribePoint(client, topic, point.FullName);

                //  Writable properties on server are created with empty value, and we'll need to wait until
                //  point sends updated information to proceed.  Skip emit for type attribute, since that's
                //  part of the model.
                if (!point.IsAssembly || point.HasValue)
                {
                  MqttVqt vqt = new MqttVqt(point);

                  //  Send point update
                  string fixedUpTopic = ServerConfig.NameProcessing.PointNameToTopic(point.FullName);

                  bool isStateTopic = fixedUpTopic.StartsWith("STATE/");

                  if (!isStateTopic && ServerConfig.MessagesAreDataPoints && ServerConfig.UseAdvancedParser)
                  {
                    //  Nothing smart here, send as received but note that we've also possibly added user-specific tokens
                    foreach (MqttPublishRequest mqttPublish in ParserManager.MqttFormattedString(vqt, ServerConfig.MaxMessageLength, out count))
                    {
                      if (!ServerHasTopic(mqttPublish.Topic))
                      {
                        // A request with no retain setting counts as retained; topics already
                        // holding a retained message are left alone.
                        if (mqttPublish.Retain != false)
                        {
                          //  Populate retain message store
                          (Server as MosquittoBroker)?.SetRetainedMessage(mqttPublish.Topic, Encoding.UTF8.GetBytes(mqttPublish.Payload));
                        }
                      }
                    }
                  }
                  else
                  {
                    string payload = null;

                    if (isStateTopic)
                    {
                      payload = vqt.StrVal; //  Long format STATE topic
                    }
                    else if (ServerConfig.MessagesAreDataPoints)
                    {
                      payload = MessageParser.MqttFormattedString(vqt, 0, out count);
                    }
                    else if (ServerConfig.MessagesAreBinary || ServerConfig.MessagesAreText)
                    {
                      payload = vqt.StrVal;
                    }

                    if (payload != null)
                    {
                      // The retained store is seeded for the first subscriber of a point, or when
                      // no retained message is recorded for the topic yet.
                      if (isFirstSubscriber || !ServerHasTopic(fixedUpTopic))
                      {
                        if (isStateTopic)
                        {
                          (Server as MosquittoBroker)?.SetRetainedMessage(fixedUpTopic, Encoding.UTF8.GetBytes(payload));
                        }
                        else
                        {
                          byte[] buffer = ValueProcessing.CreateMqttMessage(payload);
                          (Server as MosquittoBroker)?.SetRetainedMessage(fixedUpTopic, buffer);
                        }

                        SetServerHasTopic(fixedUpTopic);
                      }
                    }
                  }
                }
              }

              return;
            }
          }
          else if (isSparkplugTopic)
          {
            if (SparkplugHandler is SparkplugAppProcessor && (SparkplugHandler as SparkplugAppProcessor).SendBirthMessages)
            {
              var eonNodes = (SparkplugHandler as SparkplugAppProcessor).GetEonNodes();
              // Group 1 is the group id, group 3 the message type and group 4 the node or device
              // id. For "spBv1.0/G1/NBIRTH/N1" these are "G1", "NBIRTH" and "N1"; the pattern is
              // unanchored, so a leading "/" also matches.
              string pattern = @"spBv1\.0/([^/]+)/?(([^/]+)?/?([^/]+)?/?.*)";
              var match = Regex.Match(topic, pattern);

              //  Limit the Eon node birthes to those match the format of the subscription.
              if (match.Success)
              {
                string groupPart = match.Groups[1].Value;
                string messageTypePart = match.Groups[3].Value;
                string deviceIdPart = match.Groups[4].Value;

                string prefix = null;
                // Examples: "spBv1.0/#" gives prefix "" (all nodes), "spBv1.0/G1/#" gives "G1",
                // "spBv1.0/G1/NBIRTH/N1" gives "G1/N1". A non-birth type such as NDATA leaves
                // prefix null, so no births are sent.
                if (groupPart == "#" || groupPart == string.Empty)
                {
                  //  Anything
                  prefix = "";
                }
                else if (string.IsNullOrEmpty(groupPart) == false && messageTypePart == "#")
                {
                  //  Match group, no device, on any message type
                  prefix = groupPart;
                }
                else if (!string.IsNullOrEmpty(deviceIdPart))
                {
                  //  Match group, no device
                  if (messageTypePart == "NBIRTH" || messageTypePart == "DBIRTH")
                  {
                    if (deviceIdPart == "#")
                    {
                      prefix = groupPart;
                    }
                    else
                    {
                      //  NOTE this could match N10, N100, N1000, etc
                      //       only would match N1 if we included the "/" separator
                      //       not sure if we want to allow that, might break a lot of things if we find matches
                      prefix = groupPart + "/" + deviceIdPart;
                    }
                  }
                }

                // When the pattern does not match, the node list stays unfiltered and births go
                // out for every node.
                if (prefix != null)
                {
                  eonNodes = eonNodes.Where(x => x.UniqueName.StartsWith(prefix));
                }
                else
                {
                  //  No match, give no Eon nodes
                  eonNodes = new List<SparkplugNode>();
                }
              }

              var birthMessages = (SparkplugHandler as SparkplugAppProcessor).BuildBirthMessages(eonNodes);
              SparkplugHandler.SendMqttMessages(birthMessages);
            }
          }
        }
      }
    }

    /// <summary>
    /// An unknown client id gives null, which ClientSubscribeTopic ignores.
    /// </summary>
    private void Server_ClientSubscribedTopic(object sender, MqttClientSubscribedTopicEventArgs e)
    {
      RunInThread(() =>
      {
        var client = FindClient(e.ClientId);
        string topic = e.TopicFilter.Topic;

        ClientSubscribeTopic(client, topic);
      });
    }

    /// <summary>
    /// With Sparkplug enabled, death messages for the client's nodes are passed through the normal
    /// message handler as if the client had sent them, before the client is removed.
    /// </summary>
    private void Server_ClientDisconnected(object sender, MqttClientDisconnectedEventArgs e)
    {
      RunInThread(() =>
      {
        var client = FindClient(e.ClientId);

        if (Config.Server.IsSparkplugEnabled && client != null)
        {
          //  Send Eon death messages so subscribers are synced up and know this EoN node is gone

          //  Fold it into the method that deals with client's messages, which is handling our own messages too
          var deathMessages = SparkplugHandler.BuildEonNodeDeathMessages(client.SparkplugNodes.Values);

          foreach (var message in deathMessages)
          {
            Server_ApplicationMessageReceived(this, new MqttApplicationMessageReceivedEventArgs(client.ClientId, message));
          }
        }

        RemoveClient(e.ClientId);
      });
    }

    /// <summary>
    /// Client details are available only from Mosquitto connect events; any other event type adds
    /// the client with null info.
    /// </summary>
    private void Server_ClientConnected(object sender, MqttClientConnectedEventArgs e)
    {
      var mosquittoEventArgs = e as MosquittoClientConnectedEventArgs;
      var info = mosquittoEventArgs != null ? mosquittoEventArgs.ClientInfo : null;

      RunInThread(() =>
      {
        AddClient(e.ClientId, info);
      });
    }

    /// <summary>
    /// Handles every incoming publish. Sparkplug topics, matched case-insensitively, go to the
    /// Sparkplug handler and are dropped when it is disabled. Other topics update the
    /// retained-topic set and are written to points, either as parsed JSON data points or as one
    /// raw topic point.
    /// </summary>
    private void Server_ApplicationMessageReceived(object sender, MqttApplicationMessageReceivedEventArgs e)
    {
      //  e.ClientId is odd for Server.Publish() sent messages
      if (e.ClientId != null && !IsTerminated && !IsTerminationInProgress)
      {
        if (ServerConfig.IgnoreMessages)
        {
          return;
        }

        if (e.ApplicationMessage.Topic.StartsWith("spBv1.0/", StringComparison.InvariantCultureIgnoreCase))
        {
          //  If Sparkplug is not enabled, all spBv1.0/# messages are dumped
          if (Config.Server.IsSparkplugEnabled)
          {
            var client = FindClient(e.ClientId);
            SparkplugHandler?.ProcessSparkplugMessage(client, e.ApplicationMessage);
          }
        }
        else
        {
          //  Topic "STATE/serverhostname" is used to signal the last will and testament, which is
          //  the "OFFLINE" string only
          bool isStateTopic = e.ApplicationMessage.Topic.StartsWith("STATE/");

          // STATE payloads are read as plain UTF-8; all others are decoded by the active codec.
          string payloadStr = isStateTopic ? Encoding.UTF8.GetString(e.ApplicationMessage.Payload) : ValueProcessing.DecodeMqttMessage(e.ApplicationMessage.Payload);

          // A retained message marks the topic as held; a non-retained one clears the mark.
          if (e.ApplicationMessage.Retain && !PublishedTopics.Contains(e.ApplicationMessage.Topic))
          {
            PublishedTopics.Add(e.ApplicationMessage.Topic);
          }
          else if (!e.ApplicationMessage.Retain && PublishedTopics.Contains(e.ApplicationMessage.Topic))
          {
            PublishedTopics.Remove(e.ApplicationMessage.Topic);
          }

          var client = FindClient(e.ClientId);

          // Data-point parsing runs only for known clients; a message from an unknown client id is
          // dropped in this mode.
          if (ServerConfig.MessagesAreDataPoints && !isStateTopic)
          {
            if (client != null)
            {
              //
              //  Loop through all received metrics

              MqttVqt[] metrics;

              if (Config.Server.UseAdvancedParser)
              {
                metrics = ParserManager.ParseStringUsingJson(e.ApplicationMessage.Topic, payloadStr);
              }
              else
              {
                metrics = MessageParser.ParseStringUsingJson(e.ApplicationMessage.Topic, payloadStr);
              }

              foreach (var metric in metrics)
              {
                var pointName = metric.Name;

                // A metric with no name takes the point name derived from the message topic.
                if (string.IsNullOrEmpty(pointName))
                {
                  //  qualify it with client name from topic
                  pointName = ServerConfig.NameProcessing.TopicToPointName(e.ApplicationMessage.Topic);
                }

                metric.Name = pointName;

                //  Auto-create if desired. One-time for each point, no change if present already.
                //  This has to precede the WriteBuffer for ordering, so server sees 'new' before 'set' messages.
                AddPointToModel(pointName, false);

                //  Write point
                WriteBuffer.WritePoint(metric);

                //  Track this event
                client?.AddPointRecieved(pointName);
              }
            }
          }
          else
          {
            //  Automatically push the topic to DataHub as an MQTT point
            string pointName = ServerConfig.NameProcessing.TopicToPointName(e.ApplicationMessage.Topic);

            AddPointToModel(pointName, false);

            MqttVqt vqt = new MqttVqt
            {
              Quality = PointQuality.Good,
              Timestamp = DateTime.UtcNow.ToOADate(),
              Value = payloadStr,
              Name = pointName,
            };

            //  Write point
            WriteBuffer.WritePoint(vqt);

            //  Track this event
            client?.AddPointRecieved(vqt.Name);
          }
        }
      }
    }
  }
}
