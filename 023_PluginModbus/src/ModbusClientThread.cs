/*
 * Runs a Modbus TCP master on one worker thread that can serve several connection specifications
 * sharing a single socket to the same host and port. Each added spec has its points sorted,
 * registered and published as a data model, and gets a timer that posts a poll to the thread; a
 * poll sends pending writes first and then reads contiguous address runs in blocks. Requests go
 * into each spec's transaction queue, replies arrive on a socket callback, are matched to their
 * spec by transaction id through a locked map, and their handling is posted back to the thread.
 * Connect, disconnect and failure events from the shared socket fan out to every spec, and
 * removing the last spec ends the thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Cet.IO;
using Cet.IO.Protocols;

using Valrotia;

namespace Plugin_Modbus
{
  /// <summary>
  /// One instance owns one socket; CanAcceptClient decides whether another spec may join it.
  /// </summary>
  public class ModbusClientThread : ThreadClass
  {
    private const int C_STATUS_EXCEPTION = 2;
    private const int C_STATUS_SUCCESS = 3;

    /// <summary>
    /// Keyed by spec Id. ClientSpecList is a copy of its values, rebuilt after every add and
    /// remove, which gives the stable order used for round-robin scheduling and for logging.
    /// </summary>
    private Dictionary<Guid, ModbusClientSpec> ClientSpecs;
    private List<ModbusClientSpec> ClientSpecList;
    /// <summary>
    /// Round-robin position in ClientSpecList for TriggerNextTransaction; it is wrapped to zero
    /// there whenever the list has shrunk below it.
    /// </summary>
    private int NextClientIndex;
    public string Host;
    public int Port;
    public int ClientCount { get { return ClientSpecs.Count; } }
    public bool IsRunning = false;
    /// <summary>
    /// Taken from the first spec added; reset to true once the last spec leaves.
    /// </summary>
    public bool IsSharable = true;
    /// <summary>
    /// Set by OnTerminate so that RemoveClientSpec, called for each spec during shutdown, does not
    /// call SelfTerminate again.
    /// </summary>
    private bool ThreadIsTerminating = false;
    private string _Status;

    /// <summary>
    /// Specs that gained pending output in point_OnChanged since the last flush of writes.
    /// </summary>
    private HashSet<ModbusClientSpec> AffectedSpecs = new HashSet<ModbusClientSpec>();

    /// <summary>
    /// Created with the first spec and reused by all later ones; every spec's TcpSocket, Driver and
    /// Medium refer to these shared objects.
    /// </summary>
    private ModbusSharedSocket SharedSocket;
    private ModbusClient SharedDriver;
    /// <summary>
    /// Time of the last successful read or socket connect. A failed read that comes more than
    /// SocketFailureTimeout after this forces a disconnect.
    /// </summary>
    private DateTime LastSuccess = DateTime.Now;
    public bool SocketSerializeTransactions;
    /// <summary>
    /// Starts at 60 seconds; UpdateReconnectTimeout replaces it with five times the longest
    /// response timeout.
    /// </summary>
    private TimeSpan SocketFailureTimeout = new TimeSpan(0, 0, 60);
    private static bool GarbageCollectOnRun = false;

    public string GetStatus() { return _Status; }

    public ModbusClientThread()
      : base()
    {
      ClientSpecs = new Dictionary<Guid, ModbusClientSpec>();
    }

    /// <summary>
    /// Full names of the points this thread registered, so unregistering only touches points it
    /// owns.
    /// </summary>
    HashSet<string> RegisteredPoints = new HashSet<string>();

    /// <summary>
    /// Maps a transaction id to the spec that sent it while a reply is awaited. The socket callback
    /// and the worker thread both use it, so every access takes a lock on it.
    /// </summary>
    private Dictionary<int, ModbusClientSpec> TransactionsInProgress = new Dictionary<int, ModbusClientSpec>();

    /// <summary>
    /// Argument holds the first spec until AddClientSpec has stored it. CanAcceptClient and
    /// GetRunningClient read Argument under the same lock, so the spec stays findable in the window
    /// before it reaches ClientSpecs.
    /// </summary>
    public override void Run()
    {
      base.Run();

      if (GarbageCollectOnRun)
      {
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
      }

      IsRunning = true;

      // Argument must be a ModbusClientSpec. It is cleared only after AddClientSpec, so
      // GetRunningClient always finds the spec in one place or the other.
      ModbusClientSpec spec = (Argument as ModbusClientSpec);
      spec.Thread = this;
      spec.Model.m_Thread = this;

      SetTypeName(_("Modbus Master"));
      SetDescription(string.Format(_("Modbus outbound to {0}:{1}"), spec.Host, spec.Port));
      SetStatus(_("Running"));

      AddClientSpec(spec);

      lock (this)
      {
        Argument = null;
      }

      RunWaitingAsyncMessages();
    }

    public string _(string english)
    {
      return base.@_(english);
    }

    public void Log(LogLevel level, string message)
    {
      // Prefixes every message with at most three connection names via PartialJoin. It reads
      // ClientSpecList, which the first AddClientSpec sets.
      string connid = PartialJoin(", ", 3, ClientSpecList.Select(x => x.Name).ToArray());

      DataHubLog(LogFacility.PlugInThreadManager, level, string.Format("[Modbus: {0}] {1}", connid, message));
    }

    private void UpdateDescription()
    {
      // All specs share one host and port, so the first spec supplies them; the names of every
      // spec follow.
      ModbusClientSpec host = ClientSpecs.Values.FirstOrDefault();

      if (host != null)
      {
        // use plain IP address / port
        SetDescription(string.Format(_("Modbus outbound: {0}:{1}: {2}"), host.Host, host.Port,
          PartialJoin(",", 3, ClientSpecs.Select(x => x.Value.Name).ToArray())));
      }
      else
      {
        // use just connection name
        SetDescription(string.Format(_("Modbus outbound: {0}"),
          PartialJoin(",", 3, ClientSpecs.Select(x => x.Value.Name).ToArray())));
      }
    }

    /// <summary>
    /// Attaches a spec to this thread. The order of steps matters: the shared socket must exist
    /// before StartSocketClient and UpdateReconnectTimeout, and points must be sorted before runs
    /// are computed and registered before the data model is built.
    /// </summary>
    public void AddClientSpec(ModbusClientSpec spec, bool replace = false)
    {
      // The first spec fixes host, port and sharing for the whole thread and creates the one
      // driver and socket that later specs reuse.
      if (ClientSpecs.Count == 0)
      {
        IsSharable = spec.IsShared;
        Host = spec.Host;
        Port = spec.Port;

        SharedDriver = new ModbusClient(new ModbusTcpCodec());
        SharedSocket = new ModbusSharedSocket(this, Host, Port, SharedDriver);
        SharedSocket.onConnected += TcpSocket_onConnected;
        SharedSocket.onDisconnected += TcpSocket_onDisconnected;
        SharedSocket.onConnecting += SharedSocket_onConnecting;
        SharedSocket.onConnectFail += SharedSocket_onConnectFail;
      }

      // A single spec asking for serialization makes the whole socket serialize; only
      // DetachClientSpec recomputes the flag downward.
      if (spec.SerializeTransactions)
      {
        SocketSerializeTransactions = true;
      }

      // A repeated Id always replaces the stored spec; the warning is skipped only when replace is
      // true, as UpdateClient passes.
      if (ClientSpecs.ContainsKey(spec.Id))
      {
        if (!replace)
        {
          Log(LogLevel.Warning, string.Format(_("Client specification added more than once to same thread: {0}"), spec.Name));
        }

        ClientSpecs[spec.Id] = spec;
      }
      else
      {
        ClientSpecs.Add(spec.Id, spec);
      }

      ClientSpecList = ClientSpecs.Values.ToList();

      // Sorting by block type, then address, then name places same-type neighbouring addresses
      // next to each other, which ReadAllInputs needs to build read runs.
      SortPoints(spec);
      spec.ComputeRangePoints();
      spec.ReparentPoints();
      spec.Thread = this;

      // Registration must come before BuildDataModel: it attaches each PointMap to its point, and
      // BuildDataModel only types and adds points whose PointMap is already set.
      RegisterAllPoints(spec, true);
      BuildDataModel(spec);
      SetStatus(spec, _("Starting"));
      StartSocketClient(spec);
      // Needs ClientSpecList and SharedSocket, both set above.
      UpdateReconnectTimeout();

      spec.IsPolling = false;
      // The first tick comes after one second and then every PollingRateMs. TickHandler runs on a
      // timer thread with this spec as its state.
      spec.PollTimer = new Timer(TickHandler, spec, 1000, spec.PollingRateMs);

      UpdateDescription();
    }

    /// <summary>
    /// Before Run has consumed Argument, the thread's sharing, host and port are taken from the
    /// pending spec. Joining needs both sides shared, a case-insensitive host match and the same
    /// port.
    /// </summary>
    public bool CanAcceptClient(ModbusClientSpec spec)
    {
      lock (this)
      {
        if (ClientSpecs.Count == 0 && Argument != null)
        {
          ModbusClientSpec m = Argument as ModbusClientSpec;

          IsSharable = m.IsShared;
          Host = m.Host;
          Port = m.Port;
        }

        if (IsSharable && spec.IsShared
          && spec.Host.Equals(Host, StringComparison.InvariantCultureIgnoreCase)
          && spec.Port == Port)
        {
          // share this thread
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks the spec still waiting in Argument first, then ClientSpecs; returns null when the id
    /// is in neither.
    /// </summary>
    public ModbusClientSpec GetRunningClient(Guid id)
    {
      lock (this)
      {
        if (Argument != null && (Argument as ModbusClientSpec).Id == id)
        {
          return Argument as ModbusClientSpec;
        }

        return ClientSpecs.ContainsKey(id) ? ClientSpecs[id] : null;
      }
    }

    /// <summary>
    /// Stops the poll timer, reports every point as Comm_Failure, drops the spec's socket binding
    /// and in-flight transactions, and recomputes serialization from the other specs. The spec
    /// stays in ClientSpecs; RemoveClientSpec and UpdateClient decide what happens to it.
    /// </summary>
    public void DetachClientSpec(ModbusClientSpec spec)
    {
      if (spec.PollTimer != null)
      {
        spec.PollTimer.Change(Timeout.Infinite, Timeout.Infinite);
        spec.PollTimer.Dispose();
      }
      SetAllQualities(spec, PointQuality.Comm_Failure);
      CloseSocketClient(spec);

      bool serialize = false;

      // Serialization stays on only if another spec wants it; with A serializing and B not,
      // detaching A leaves false and detaching B leaves true.
      ForAllClients(x =>
      {
        serialize = serialize || (x != spec && x.SerializeTransactions);
      });

      SocketSerializeTransactions = serialize;
    }

    /// <summary>
    /// Detaches the spec, forgets it, and refreshes the timeouts and description from the remaining
    /// specs.
    /// </summary>
    public void RemoveClientSpec(ModbusClientSpec spec)
    {
      DetachClientSpec(spec);

      SetStatus(spec, _("Terminated"));

      ClientSpecs.Remove(spec.Id);
      ClientSpecList = ClientSpecs.Values.ToList();

      UpdateReconnectTimeout();
      UpdateDescription();

      // The last spec leaving ends the thread, unless OnTerminate is the caller, which is already
      // ending it.
      if (ClientSpecs.Count == 0)
      {
        IsSharable = true;

        if (!ThreadIsTerminating)
        {
          SelfTerminate();
        }
      }
    }

    /// <summary>
    /// Returns the largest ResponseTimeoutMs, never below 1000 ms; for example 800 and 3000 give
    /// 3000, and an empty list gives 1000.
    /// </summary>
    public int GetLongestResponseTimeout()
    {
      int maxResponse = 1000;

      if (ClientSpecList.Count > 0)
      {
        maxResponse = ClientSpecList.Max(x => x.ResponseTimeoutMs);
      }

      return Math.Max(maxResponse, 1000);
    }

    /// <summary>
    /// The reconnect delay is the smallest ConnectionRetryMs; for example retries of 0, 2000 and
    /// 7000 give 2000.
    /// </summary>
    public void UpdateReconnectTimeout()
    {
      int minTimeout = 5000;

      if (ClientSpecList.Any(x => x.ConnectionRetryMs > 0))
      {
        // Only positive retry values count. If none are positive, the default is kept.
        minTimeout = ClientSpecList.Where(x => x.ConnectionRetryMs > 0).Min(x => x.ConnectionRetryMs);
      }

      SharedSocket.SetReconnectTimeout(minTimeout);
      // Five times the longest response timeout; a 3000 ms timeout gives a 15-second failure
      // window.
      SocketFailureTimeout = new System.TimeSpan(0, 0, 0, 0, GetLongestResponseTimeout() * 5);
    }

    public void RemoveClientSpecById(Guid id)
    {
      if (ClientSpecs.ContainsKey(id))
      {
        ModbusClientSpec spec = ClientSpecs[id];

        RemoveClientSpec(spec);
      }
    }

    /// <summary>
    /// Detaches the object currently stored under the same Id, then adds the new one with replace
    /// so no duplicate warning is logged; an Id not yet present is simply added.
    /// </summary>
    public void UpdateClient(ModbusClientSpec spec)
    {
      ModbusClientSpec prev = ClientSpecs.ContainsKey(spec.Id) ? ClientSpecs[spec.Id] : null;

      if (prev != null)
      {
        DetachClientSpec(prev);
      }

      AddClientSpec(spec, true);
    }

    /// <summary>
    /// Iterates over a copy, so the action may remove specs from ClientSpecs, as OnTerminate does.
    /// </summary>
    public void ForAllClients(Action<ModbusClientSpec> applyFunction)
    {
      foreach (ModbusClientSpec spec in ClientSpecs.Values.ToList())
      {
        applyFunction(spec);
      }
    }

    /// <summary>
    /// The thread-level status always shows the latest status set for any spec. The per-spec status
    /// is sent to the main plugin asynchronously, and PluginClassInstance must be a ModbusMain.
    /// </summary>
    public void SetStatus(ModbusClientSpec spec, string status)
    {
      _Status = status;
      spec.Status = status;
      SetStatus(status);

      ModbusMain mainline = PluginClassInstance as ModbusMain;

      mainline.RunInMainlineAsync
      (
        new PluginClass.lambdaExpression
        (
          () => { mainline.SetClientStatus(spec.Id, status); }
        )
      );
    }

    /// <summary>
    /// Runs its body only once. It removes each spec while ThreadIsTerminating suppresses
    /// SelfTerminate, then disposes the shared socket.
    /// </summary>
    public override void OnTerminate()
    {
      if (!ThreadIsTerminating)
      {
        ThreadIsTerminating = true;

        ForAllClients(spec =>
        {
          RemoveClientSpec(spec);
        });

        if (SharedSocket != null)
        {
          SharedSocket.Dispose();
        }

        SharedSocket = null;

        SetStatus(_("Terminated"));

        base.OnTerminate();
      }
    }
    /// <summary>
    /// Looks only in the model of the spec chosen by domain; returns null when no spec is attached.
    /// </summary>
    public override DataPoint LookupExistingPoint(string name)
    {
      ModbusClientSpec spec = GetClientForPoint(name);
      DataPoint point = null;

      if (spec != null)
      {
        point = spec.Model.LookupPoint(name);
      }

      return point;
    }

    /// <summary>
    /// A name such as "plant:a.b" picks the first spec whose DataDomain is "plant". A name without
    /// a colon, or with an unknown domain, falls back to the first spec; null is returned only when
    /// there are no specs.
    /// </summary>
    private ModbusClientSpec GetClientForPoint(string name)
    {
      // overridden to allow multiple connections per thread
      string[] parts = name.Split(':');
      string domain = null;

      ModbusClientSpec spec = null;

      if (parts.Length > 1)
      {
        domain = parts[0];
      }

      foreach (ModbusClientSpec cspec in ClientSpecs.Values)
      {
        if (domain == null || domain == cspec.DataDomain)
        {
          spec = cspec;
          break;
        }
      }

      if (spec == null)
      {
        // use first spec by default
        spec = ClientSpecs.Values.FirstOrDefault();
      }

      return spec;
    }

    /// <summary>
    /// A missing point is created only when its name has a colon, that is a domain prefix;
    /// otherwise only existing points are returned.
    /// </summary>
    public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
    {
      DataPoint point = null;
      ModbusClientSpec spec = GetClientForPoint(name);

      if (spec == null)
      {
        Log(LogLevel.Warning, string.Format(_("Could not look up data point {0}"), name));
      }
      else
      {
        // overridden to allow multiple connections per thread
        point = spec.Model.LookupPoint(name);

        if (point == null && name.IndexOf(':') >= 0)
        {
          point = spec.Model.LookupOrCreatePoint(name, referencePoints);
        }
      }

      return point;
    }

    /// <summary>
    /// Orders point maps by IoBlockType, then Address, then PointName, so equal addresses get a
    /// stable order.
    /// </summary>
    private class PointComparer : IComparer<ModbusPointOrRangeMap>
    {
      public int Compare(ModbusPointOrRangeMap x, ModbusPointOrRangeMap y)
      {
        // group them by IoBlockType.
        int typeCompare = (int)x.DataType.IoBlockType - (int)y.DataType.IoBlockType;

        // and then address
        if (typeCompare == 0)
        {
          typeCompare = x.Address - y.Address;
        }

        // then by name if they have the same address
        if (typeCompare == 0)
        {
          typeCompare = string.Compare(x.PointName, y.PointName);
        }

        return typeCompare;
      }
    }

    private void SortPoints(ModbusClientSpec spec)
    {
      spec.Points.Sort(new PointComparer());
    }

    /// <summary>
    /// Registers or unregisters every point map of the spec.
    /// </summary>
    private void RegisterAllPoints(ModbusClientSpec spec, bool register)
    {
      RegisterAllPoints(spec.AllPoints, register);
    }

    /// <summary>
    /// Maps without a DataType are skipped in both directions. Unregistering only touches names in
    /// RegisteredPoints.
    /// </summary>
    private void RegisterAllPoints(IEnumerable<ModbusPointMap> points, bool register)
    {
      ModbusPoint p = null;

      foreach (ModbusPointMap pointMap in points)
      {
        if (pointMap.DataType != null)
        {
          if (register)
          {
            p = RegisterPoint(pointMap.FullName) as ModbusPoint;

            if (p != null)
            {
              // Removing the handler before adding it keeps one subscription when a spec is added
              // again or replaced.
              p.OnChanged -= point_OnChanged;
              p.OnChanged += point_OnChanged;
              p.PointMap = pointMap;
              if (!RegisteredPoints.Contains(pointMap.FullName))
              {
                RegisteredPoints.Add(pointMap.FullName);
              }
            }
            else
            {
              Log(LogLevel.Warning, string.Format(_("Could not register point: {0}"), pointMap.FullName));
            }
          }
          else if (RegisteredPoints.Contains(pointMap.FullName))
          {
            p = UnregisterPoint(pointMap.FullName) as ModbusPoint;

            if (p != null)
            {
              p.OnChanged -= point_OnChanged;
            }

            RegisteredPoints.Remove(pointMap.FullName);
          }
        }
      }
    }

    /// <summary>
    /// Turns value changes into Modbus writes. Only changes without the OriginLocal flag and with a
    /// point map count.
    /// </summary>
    void point_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags)
    {
      ModbusPoint p = point as ModbusPoint;

      if (p.PointMap != null && ((flags & ChangeFlags.OriginLocal) == 0))
      {
        // local change
        ModbusPointOrRangeMap map = p.PointMap;

        // Writable points queue their spec and themselves, each only once. For read-only points,
        // clearing LastValue makes the next read compare unequal, so the device value is published
        // again over the change.
        if (map.DataType.IsWritable(map))
        {
          ModbusClientSpec spec = map.Connection as ModbusClientSpec;

          if (!AffectedSpecs.Contains(spec))
          {
            AffectedSpecs.Add(spec);
          }

          if (spec != null && !spec.PendingOutput.Contains(p))
          {
            spec.PendingOutput.Add(p);
          }
        }
        else
        {
          // sent or unsent, no matter
          p.PointMap.LastValue = null;
        }
      }
      // Writes go out at once unless the change carries NonVolatileAttributes; in that case
      // AffectedSpecs keeps its entries until a later change without that flag flushes them.
      if ((flags & ChangeFlags.NonVolatileAttributes) == 0)
      {
        foreach (ModbusClientSpec spec in AffectedSpecs)
        {
          WriteAllOutputs(spec);
        }

        AffectedSpecs.Clear();
      }
    }

    /// <summary>
    /// Builds the point tree for one spec. A FullName "plant:a.b.c" yields branches "plant:a" and
    /// "plant:a.b" and the leaf "plant:a.b.c".
    /// </summary>
    private void BuildDataModel(ModbusClientSpec spec)
    {
      foreach (ModbusPointMap map in spec.AllPoints)
      {
        string[] path = map.FullName.Split(':');
        // The domain is always rebuilt from spec.DataDomain below, so any domain in the map path
        // is dropped here.
        int index = path.Length > 1 ? 1 : 0; // remove domain if in map path
        path = path[index].Split('.');

        ModbusPoint parent = null;
        ModbusPoint point;

        string ppath = "";

        // first build the tree containing nodes
        for (int level = 0; level < path.Length - 1; level++)
        {
          // Only the first level gets the domain prefix; deeper levels append ".name".
          ppath = ppath + (ppath == "" ? spec.DataDomain + ":" : ".") + path[level];

          // The branch path always holds a colon, so LookupOrCreatePoint creates it when missing.
          // Branches are readable but never writable.
          point = LookupOrCreatePoint(ppath, null) as ModbusPoint;
          point.Flags |= PointFlags.Readable;
          point.Flags &= ~PointFlags.Writable; // make sure it isn't flagged as writable.

          spec.Model.AddBranch(point, parent);
          parent = point;
        }

        // now build the file/endpoint node
        ModbusDataType dt = map.DataType;

        // The leaf is writable only when the data type allows writing for this map.
        point = LookupOrCreatePoint(map.FullName, null) as ModbusPoint;
        point.Flags |= PointFlags.Readable;

        if (dt.IsWritable(map))
        {
          point.Flags |= PointFlags.Writable;
        }
        else
        {
          point.Flags &= ~PointFlags.Writable;
        }

        // PointMap is set only on points registered by RegisterAllPoints.
        if (point.PointMap != null)
        {
          // Type choice in order: the transform's type when it converts, bool for a single bit,
          // the smallest unsigned type for bit fields, else the data type's own type.
          if (point.PointMap.Transform != null && point.PointMap.Transform.ConvertType)
          {
            point.VariantTypeName = point.PointMap.Transform.PointTypeString;
          }
          else if (map.IsSingleBit)
          {
            point.VariantTypeName = "bool";
          }
          else if (map.IsBitField)
          {
            // for bit fields, find the smallest int type to contain the bit range 
            int nBits = map.BitEnd - map.BitStart + 1;

            if (nBits <= 8)
            {
              point.VariantTypeName = "ui1";
            }
            else if (nBits <= 16)
            {
              point.VariantTypeName = "ui2";
            }
            else if (nBits <= 32)
            {
              point.VariantTypeName = "ui4";
            }
            else
            {
              point.VariantTypeName = "ui8";
            }
          }
          else if (point.PointMap.Transform == null || !point.PointMap.Transform.ConvertType)
          {
            point.VariantTypeName = dt.VariantTypeName;
          }

          // Arrays get an " array" suffix, except strings and discrete bit fields.
          if (map.IsArray && !map.IsString)
          {
            // bit fields don't get array type
            if (!dt.IsDiscrete || !map.IsBitField)
            {
              point.VariantTypeName += " array";
            }
          }

          spec.Model.AddAttribute(point, parent);
        }
        else
        {
          Log(LogLevel.Warning, string.Format(_("could not add point to hierarchy: {0}"), point.FullName));
        }
      }

      // The model is turned into hub commands for this spec's domain and sent one by one.
      string[] modelCommands = spec.Model.BuildDataHubModel(spec.DataDomain);

      foreach (string modelCommand in modelCommands)
      {
        DataHubCommand(modelCommand);
      }
    }

    /// <summary>
    /// Clears the in-flight flags so that after a reconnect no point stays skipped: ReadRun leaves
    /// out IsReading points and WriteAllOutputs holds back IsWriting ones.
    /// </summary>
    private void ResetPoints(ModbusClientSpec spec)
    {
      foreach (ModbusPointMap map in spec.AllPoints)
      {
        map.IsWriting = false;
        map.IsReading = false;
      }
    }

    /// <summary>
    /// Publishes each point's last value with the given quality and ForceChange. The updates are
    /// built before LastValue is cleared, and clearing it makes the first read after recovery
    /// publish every point again.
    /// </summary>
    private void SetAllQualities(ModbusClientSpec spec, PointQuality quality)
    {
      double now = DateTime.Now.ToOADate();

      PointVQT[] vqts = spec.AllPoints.Select(x =>
        new PointVQT(x.FullName, x.LastValue, quality, now, PointVQTFlags.ForceChange)).ToArray();

      foreach (ModbusPointMap pointMap in spec.AllPoints)
      {
        pointMap.LastValue = null;
      }

      WritePoints(vqts);
    }

    /// <summary>
    /// Removing the handler before adding it keeps one subscription even though StartSocketClient
    /// runs for each spec and on every connect.
    /// </summary>
    void AttachModbusMessageCallback(ICommClient commClient)
    {
      (commClient as AsyncIpClient).onResponse -= ipClient_onResponse;
      (commClient as AsyncIpClient).onResponse += ipClient_onResponse;
    }

    /// <summary>
    /// Runs on the socket's callback thread. An exception status leads to a disconnect; otherwise
    /// the reply is matched by its TransId and the work is posted to the worker thread.
    /// </summary>
    void ipClient_onResponse(object sender, GeneralEventArgs<CommResponse> e)
    {
      if (e.Payload.Status == C_STATUS_EXCEPTION)
      {
        RunInThreadAsync(() => { FatalSocketError(e.Payload); });
      }
      else
      {
        CommResponse cr = e.Payload;
        ModbusCommand modbusResponse = cr.Data.UserData as ModbusCommand;
        int transid = modbusResponse.TransId;

        lock (TransactionsInProgress)
        {
          ModbusClientSpec spec = TransactionsInProgress.ContainsKey(transid) ? TransactionsInProgress[transid] : null;

          if (spec != null)
          {
            // Removing the id inside the lock ensures a reply is handled at most once, even if
            // CancelTransaction or CloseSocketClient races with it.
            TransactionsInProgress.Remove(transid);

            RunInThreadAsync(() =>
            {
              Log(LogLevel.Detailed, string.Format("Remove and execute transaction {0} to client {1}", transid, spec.Id));
              ExecuteNextTransaction(spec, transid, cr);
            });
          }
          else
          {
            RunInThreadAsync(() =>
            {
              Log(LogLevel.Normal, string.Format(_("Transaction {0} arrived but not expected"), transid));
            });
          }
        }
      }
    }

    /// <summary>
    /// Logs the socket error and drops the shared socket, which affects every spec using it.
    /// </summary>
    private void FatalSocketError(CommResponse cr)
    {
      Log(LogLevel.Warning, cr.Description);

      if (SharedSocket != null)
      {
        SharedSocket.Disconnect(true);
      }
    }

    private void NonFatalModbusError(CommResponse cr)
    {
      // this shouldn't happen
      Log(LogLevel.Warning, cr.Description);
    }

    /// <summary>
    /// Runs the callback queued with the transaction, such as ReadRunResponseHandler, then lets
    /// another serialized transaction start.
    /// </summary>
    private void ExecuteNextTransaction(ModbusClientSpec spec, int transid, CommResponse commResponse)
    {
      // execute callback to original caller
      spec.TransactionQueue.Execute(transid, commResponse);

      TriggerNextTransaction();
    }

    /// <summary>
    /// Acts only while serializing, when nothing is in flight and at least one spec exists. With
    /// three specs and NextClientIndex 1, an empty spec 1 and a spec 2 that starts give spec 2, and
    /// the index moves on to 0. The loop stops after one full lap.
    /// </summary>
    private void TriggerNextTransaction()
    {
      if (SocketSerializeTransactions && TransactionsInProgress.Count == 0 && ClientSpecList.Count > 0)
      {
        if (NextClientIndex >= ClientSpecList.Count)
        {
          NextClientIndex = 0;
        }

        int start = NextClientIndex;
        ModbusClientSpec spec = null;

        // round robin across socket clients until we find one with an eligible transaction
        do
        {
          if (!ClientSpecList[NextClientIndex].TransactionQueue.IsEmpty)
          {
            spec = ClientSpecList[NextClientIndex];

            if (!spec.TransactionQueue.Start())
            {
              spec = null;
            }
          }

          NextClientIndex = (NextClientIndex + 1) % ClientSpecList.Count;
        }
        while (NextClientIndex != start && spec == null);
      }
    }

    /// <summary>
    /// Forgets a pending transaction and, when it was known, lets the next serialized one start.
    /// </summary>
    public void CancelTransaction(int transid)
    {
      lock (TransactionsInProgress)
      {
        if (TransactionsInProgress.ContainsKey(transid))
        {
          Log(LogLevel.Detailed, string.Format("Cancel transaction {0}", transid));
          TransactionsInProgress.Remove(transid);
          TriggerNextTransaction();
        }
      }
    }

    /// <summary>
    /// Dictionary.Add throws if the id is already pending.
    /// </summary>
    public void RegisterTransaction(ModbusClientSpec spec, int transid)
    {
      lock (TransactionsInProgress)
      {
        Log(LogLevel.Detailed, string.Format("Adding transaction {0} to client {1}", transid, spec.Id));
        TransactionsInProgress.Add(transid, spec);
      }
    }

    /// <summary>
    /// Marks the spec's points as Comm_Failure if it was bound, then unbinds it, discards its
    /// in-flight and queued transactions, clears read and write flags, and forgets last values.
    /// </summary>
    private void CloseSocketClient(ModbusClientSpec spec)
    {
      if (spec.TcpSocket != null)
      {
        SetStatus(spec, _("Disconnecting"));
        Log(LogLevel.Detailed, string.Format("Closing socket on connection: {0}", spec.Name));
        SetAllQualities(spec, PointQuality.Comm_Failure);
        SetStatus(spec, _("Disconnected"));
      }

      spec.TcpSocket = null;

      lock (TransactionsInProgress)
      {
        // The keys are copied to a list first, so entries can be removed from the dictionary
        // during the loop.
        foreach (int key in TransactionsInProgress.Select(x => (x.Value == spec) ? x.Key : 0).ToList().Where(x => x != 0))
        {
          TransactionsInProgress.Remove(key);
        }
      }

      spec.TransactionQueue.Clear();

      ResetPoints(spec);

      foreach (ModbusPointMap p in spec.AllPoints)
      {
        p.LastValue = null;
      }
    }

    /// <summary>
    /// Binds the spec to the shared driver and socket and uses the response timeout as the medium
    /// latency. Status becomes Running only if the socket is already connected;
    /// TcpSocket_onConnected calls this again later. Returns false and sets "Connect Fail" on an
    /// exception.
    /// </summary>
    private bool StartSocketClient(ModbusClientSpec spec)
    {
      bool ret = false;

      SetStatus(spec, _("Connecting"));

      try
      {
        spec.Driver = SharedDriver;
        spec.TcpSocket = SharedSocket;
        spec.Medium = spec.TcpSocket.GetClient();
        spec.Medium.Latency = spec.ResponseTimeoutMs;

        if (spec.TcpSocket.IsConnected)
        {
          SetStatus(spec, _("Running"));
        }

        AttachModbusMessageCallback(spec.Medium);
        ret = true;
      }
      catch (Exception ex)
      {
        Log(LogLevel.Warning, string.Format(_("Modbus socket failure: {0}"), ex.Message));
        SetStatus(spec, _("Connect Fail"));
      }

      return ret;
    }

    /// <summary>
    /// A disconnect ends all clients: their points become Comm_Failure and in-flight work is
    /// dropped.
    /// </summary>
    void TcpSocket_onDisconnected(object sender, EventArgs e)
    {
      ForAllClients((client) =>
      {
        CloseSocketClient(client);
      });
    }

    /// <summary>
    /// Stamping LastSuccess makes the failure window count from the connect, not from the last
    /// reply before an outage. Every spec is then bound again.
    /// </summary>
    void TcpSocket_onConnected(object sender, EventArgs e)
    {
      LastSuccess = DateTime.Now;
      SharedSocket.SetSendTimeout(5000);

      Log(LogLevel.Normal, string.Format(_("Socket connected to {0}:{1}"), Host, Port));

      ForAllClients((client) =>
      {
        StartSocketClient(client);
      });
    }

    /// <summary>
    /// The reason is logged only when the event carries a string payload; every spec's status
    /// becomes "Connect Fail".
    /// </summary>
    void SharedSocket_onConnectFail(object sender, EventArgs e)
    {
      GeneralEventArgs<string> ea = e as GeneralEventArgs<string>;

      if (ea != null)
      {
        Log(LogLevel.Normal, string.Format(_("Socket failed to {0}:{1}: {2}"), Host, Port, ea.Payload));
      }
      else
      {
        Log(LogLevel.Normal, string.Format(_("Socket failed to {0}:{1}"), Host, Port));
      }

      ForAllClients((client) =>
      {
        SetStatus(client, _("Connect Fail"));
      });
    }

    void SharedSocket_onConnecting(object sender, EventArgs e)
    {
      ForAllClients((client) =>
      {
        SetStatus(client, _("Connecting"));
      });
    }

    /// <summary>
    /// Runs on a timer thread and only posts work, skipping ticks while a poll is still running.
    /// </summary>
    private void TickHandler(object vClient)
    {
      ModbusClientSpec spec = (ModbusClientSpec)vClient;

      if (!spec.IsPolling)
      {
        RunInThreadAsync(() => { UpdateAll(spec); });
      }
    }

    /// <summary>
    /// Writes go out before reads. IsPolling blocks overlapping polls, and the finally block clears
    /// it so an exception does not stop later polls.
    /// </summary>
    private void UpdateAll(ModbusClientSpec spec)
    {
      WriteAllOutputs(spec);

      if (!spec.IsPolling)
      {
        try
        {
          spec.IsPolling = true;

          if (spec.TcpSocket != null && spec.TcpSocket.IsConnected)
          {
            ReadAllInputs(spec, spec.AllPoints);
          }
        }
        catch (Exception ex)
        {
          Log(LogLevel.Warning, string.Format(_("Error during Modbus master poll: {0}"), ex.Message));
        }
        finally
        {
          spec.IsPolling = false;
        }
      }
    }

    /// <summary>
    /// Sends pending writes for one spec. Points with good or manual quality that are not mid-write
    /// are sent; points still mid-write stay queued.
    /// </summary>
    private void WriteAllOutputs(ModbusClientSpec spec)
    {
      List<ModbusPoint> notSent = new List<ModbusPoint>();

      if (spec.TcpSocket != null && spec.TcpSocket.IsConnected)
      {
        // Copying Value to OutputValue fixes the value being sent, so a later change cannot alter
        // it.
        ModbusPointMap[] map = spec.PendingOutput.Where(x => (x.Quality & PointQuality.GoodOrManualMask) != 0 && x.PointMap.IsWriting == false)
          .Select(x =>
          {
            // protect from modification
            x.PointMap.OutputValue = x.Value;
            return x.PointMap;
          }).ToArray();

        // Points still waiting for an earlier write are put back after the clear below;
        // bad-quality points that are not mid-write are dropped.
        notSent = spec.PendingOutput.Where(x => x.PointMap.IsWriting == true).ToList();

        for (int i = 0; i < map.Length; i++)
        {
          // Clearing LastValue makes the next read publish the device value even if it equals the
          // old one.
          map[i].LastValue = null;

          if (map[i].IsBitField)
          {
            WriteBitField(spec, map[i]);
          }
          else
          {
            // Each point is written on its own, as a run of one.
            WriteRun(spec, map, i, 1);
          }
        }
      }

      // When the socket is down, every pending write is dropped.
      spec.PendingOutput.Clear();

      foreach (ModbusPoint o in notSent)
      {
        if (!spec.PendingOutput.Contains(o))
        {
          spec.PendingOutput.Add(o);
        }
      }
    }

    private void WriteAllOutputs_NotWorking(ModbusClientSpec spec)
    {
      int start = -1;
      int runLength = 0;

      if (spec.TcpSocket != null && spec.TcpSocket.IsConnected)
      {
        ModbusPointMap[] map = spec.PendingOutput.Where(x => (x.Quality & PointQuality.GoodOrManualMask) != 0)
          .Select(x =>
        {
          // protect from modification
          x.PointMap.OutputValue = x.Value;
          return x.PointMap;
        }).ToArray();

        for (int p = 0; p < map.Length; p++)
        {
          ModbusPointMap pnt = map[p];

          // check if too long
          if (pnt.GetSingleItemAddrCount() > spec.MaxMessageLength - spec.MessageProtocolBytes)
          {
            Log(LogLevel.Warning, string.Format(_("Data value of {0} bytes will not fit in payload of {1} bytes"), 
              pnt.GetSingleItemAddrCount(), spec.MaxMessageLength - spec.MessageProtocolBytes));
            start = -1;
            runLength = 0;
          }
          else
          {
            bool breakParent = true;

            breakParent = breakParent && (runLength < 1);
            breakParent = breakParent || (pnt.DataType.IoBlockType != map[start].DataType.IoBlockType);
            breakParent = breakParent || (map[p - 1].Address + map[p - 1].GetSingleItemAddrCount() < map[p].Address);
            breakParent = breakParent || (pnt.IsBitField);

            if (breakParent)
            {
              if (runLength > 0)
              {
                WriteRun(spec, map, start, runLength);
              }

              if (pnt.IsBitField)
              {
                pnt.LastValue = null;
                WriteBitField(spec, pnt);
              }
              else
              {
                start = p;
                runLength = 1;
              }
            }
            else
            {
              runLength++;
            }
          }
        }

        if (runLength > 0)
        {
          WriteRun(spec, map, start, runLength);
        }
      }

      spec.PendingOutput.Clear();
    }

    /// <summary>
    /// Splits the sorted point list into runs of one block type with no address gap and reads each
    /// run. For holding registers at 10 (two registers), 12 and 15, points 10 and 12 form one run
    /// and 15 starts a new one.
    /// </summary>
    private void ReadAllInputs(ModbusClientSpec spec, List<ModbusPointMap> inputMap)
    {
      int start = -1;          // request run beginning
      int runLength = 0;       // request run length

      // A stalled queue is restarted and this poll reads nothing.
      if (spec.TransactionQueue.IsStalled)
      {
        spec.TransactionQueue.AutoStart();
        return;
      }

      for (int p = 0; p < inputMap.Count; p++)
      {
        ModbusPointOrRangeMap pnt = inputMap[p];

        bool breakParent = true;

        // On the first point runLength is 0, so breakParent stays true and the || operators skip
        // their right sides; inputMap[-1] is never read.
        breakParent = breakParent && (runLength < 1);
        breakParent = breakParent || (pnt.DataType.IoBlockType != inputMap[start].DataType.IoBlockType);
        // A run breaks only on a gap; the previous point's end equal to or past this address keeps
        // the run going.
        breakParent = breakParent || (inputMap[p - 1].Address + inputMap[p - 1].GetSingleItemAddrCount() < inputMap[p].Address);

        if (breakParent)
        {
          if (runLength > 0)
          {
            ReadRun(spec, inputMap, start, runLength);
          }

          start = p;
          runLength = 1;
        }
        else
        {
          runLength++;
        }
      }

      // make sure we didn't end in the middle of a run
      if (runLength > 0)
      {
        ReadRun(spec, inputMap, start, runLength);
      }
    }

    /// <summary>
    /// Tells whether a new read value counts as unchanged from the last published one.
    /// </summary>
    private bool AreEqual(ModbusPointMap map, object v1, object v2)
    {
      double d = Math.Abs(map.Deadband);

      if (object.Equals(v1, v2))
      {
        return true;
      }
      else if (ModbusUtilities.IsNumber(v1) && ModbusUtilities.IsNumber(v2))
      {
        // Different boxed types are never equal, so an int 5 and a long 5 count as changed.
        if (v1.GetType() != v2.GetType())
        {
          return false;
        }

        if (ModbusUtilities.IsInt(v1) && ModbusUtilities.IsInt(v2))
        {
          // Integers compare by their unsigned difference against Deadband; with Deadband 2, 10
          // and 12 are equal but 10 and 13 are not.
          ulong u1 = ConvertUnion.ToUInt64(v1);
          ulong u2 = ConvertUnion.ToUInt64(v2);

          if (u1 == u2)
          {
            return true;
          }
          else if (u1 > u2 && u1 - u2 <= map.Deadband)
          {
            return true;
          }
          else if (u1 < u2 && u2 - u1 <= map.Deadband)
          {
            return true;
          }
        }
        else
        {
          // Other numbers use the absolute deadband; with 0.5, 10.2 and 10.6 differ by 0.4 and
          // count as equal.
          double dd1 = Convert.ToDouble(v1);
          double dd2 = Convert.ToDouble(v2);

          if (Math.Abs(dd1 - dd2) <= d)
          {
            return true;
          }
        }
      }
      else if (v1 is Array && v2 is Array)
      {
        // Arrays need equal bounds and exactly equal elements; no deadband applies.
        Array a1 = v1 as Array;
        Array a2 = v2 as Array;

        if (a1.GetUpperBound(0) == a2.GetUpperBound(0) && a1.GetLowerBound(0) == a2.GetLowerBound(0))
        {
          for (int i = a2.GetLowerBound(0); i <= a2.GetUpperBound(0); i++)
          {
            if (!object.Equals(a1.GetValue(i), a2.GetValue(i)))
            {
              return false;
            }
          }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Only the last transaction gets the response handler; earlier ones keep whatever callback
    /// they already have. Transactions that already hold a response run their callback at once
    /// instead of being queued.
    /// </summary>
    private void QueueAllTransactions(ModbusClientSpec spec, List<ModbusAsyncTransaction> transactions, Action<ModbusCommandResponse> responseHandler)
    {
      for (int i = 0; i < transactions.Count; i ++)
      {
        ModbusAsyncTransaction tx = transactions[i];

        if (i == transactions.Count - 1)
        {
          tx.ResponseCallback = responseHandler;
        }

        if (tx.CommandResponse != null && tx.CommandResponse.Response != null)
        {
          // handle cache response immediately
          if (tx.ResponseCallback != null)
          {
            tx.ResponseCallback(tx.CommandResponse);
          }
        }
        else
        {
          QueueForResponse(spec, tx);
        }
      }
    }

    /// <summary>
    /// Reads one run, split into requests that each fit the message size. If a point cannot fit
    /// even on its own, it is logged and skipped.
    /// </summary>
    private void ReadRun(ModbusClientSpec spec, List<ModbusPointMap> inputMap, int startIndex, int runLength)
    {
      ModbusPointMap map0 = inputMap[startIndex];

      try
      {
        do
        {
          // split the run into multiple QueuedTransactions depending on message size
          List<ModbusPointMap> inputSlice;

          int startAddress = inputMap[startIndex].Address;
          // Registers per request: MaxMessageLength 256 minus 8 protocol bytes is 248 bytes, so
          // 124 registers.
          int maxArrayRegs = (spec.MaxMessageLength - spec.MessageProtocolBytes) / 2;

          if (map0.DataType.IsDiscrete)
          {
            // Discrete reads count bits: 124 becomes 1984, minus the start offset within a byte; a
            // start at 13 gives 1979.
            maxArrayRegs = maxArrayRegs * 16 - (startAddress % 8);
          }

          int nPoints = runLength;
          int nextAddress = 0;

          for (int i = 0; i < runLength; i++)
          {
            // nPoints becomes the count of leading points whose end fits within the limit, and
            // nextAddress the furthest address they reach.
            if (inputMap[startIndex + i].Address + inputMap[startIndex + i].GetSingleItemAddrCount() > inputMap[startIndex].Address + maxArrayRegs)
            {
              nPoints = i;
              break;
            }

            nextAddress = Math.Max(inputMap[startIndex + i].GetNextAddress(), nextAddress);
          }

          if (nPoints < 1)
          {
            ModbusPointMap map = inputMap[startIndex];

            Log(LogLevel.Error, string.Format(
              _("Could not read point {0}: value is longer than maximum message length.  Skipping this point."), map.PointName));
            startIndex++;
            runLength--;
          }
          else
          {
            inputSlice = new List<ModbusPointMap>();

            // Points already being read are left out of the slice but stay marked.
            for (int i = startIndex; i < startIndex + nPoints; i++)
            {
              if (!inputMap[i].IsReading)
              {
                inputSlice.Add(inputMap[i]);
              }

              inputMap[i].IsReading = true;
            }

            if (inputSlice.Count > 0)
            {
              ModbusPointOrRangeMap map00 = inputSlice[0];
              // The request spans from the first point in the slice to the furthest next address
              // among the fitted points.
              int nRegister = nextAddress - map00.Address;
              List<ModbusAsyncTransaction> txs = map00.DataType.ReadRawBuffer(spec.Driver, spec.Medium, (byte)spec.UnitNumber, map00.Address, nRegister);

              // The handler closes over this slice, so the reply is mapped onto exactly the points
              // requested.
              QueueAllTransactions(spec, txs, (_cr) =>
              {
                ReadRunResponseHandler(spec, _cr, inputSlice.Count, inputSlice);
              });
            }

            startIndex = startIndex + nPoints;
            runLength -= nPoints;
          }
        }
        while (runLength > 0);
      }
      catch (Exception ex)
      {
        Log(LogLevel.Warning, string.Format("Error while requesting data: {0}", ex.Message));
      }
    }

    /// <summary>
    /// Joins up to count strings; with more, only the first is named. Four names with count 3 give
    /// "a + 3 others", and three give "a, b, c" with the separator.
    /// </summary>
    private string PartialJoin(string separator, int count, string[] strings)
    {
      string ret;

      if (strings.Length > count)
      {
        ret = strings[0] + " + " + (strings.Length - 1) + _(" others");
      }
      else
      {
        ret = string.Join(separator, strings);
      }

      return ret;
    }

    /// <summary>
    /// Maps one block reply onto its points, publishing only values that changed. inputMap here is
    /// the requested slice, so its first point sets the base address.
    /// </summary>
    private void ReadRunResponseHandler(ModbusClientSpec spec, ModbusCommandResponse cr, int nPoints, List<ModbusPointMap> inputMap)
    {
      int startIndex = 0;
      ModbusPointMap map0 = inputMap[startIndex];
      List<ModbusPointMap> pointChanges = new List<ModbusPointMap>();
      ModbusCommand response = (cr != null && cr.Response != null && cr.Response.Data != null) ? cr.Response.Data.UserData as ModbusCommand : null;
      int startAddress = map0.Address;

      try
      {
        // The read flags are cleared first, whatever the outcome, so the next poll can request
        // these points again.
        for (int i = 0; i < nPoints; i ++)
        {
          inputMap[i + startIndex].IsReading = false;
        }

        if (cr == null)
        {
          Log(LogLevel.Warning, _("Modbus read failed with a null response"));
        }
        else if (spec.TcpSocket != null && spec.TcpSocket.IsConnected)
        {
          if (cr.Response.Status != C_STATUS_SUCCESS)
          {
            string exceptionCode = "internal";
            string[] pointNames = new string[nPoints];

            for (int i = 0; i < nPoints; i++)
            {
              pointNames[i] = inputMap[startIndex + i].PointName;
            }

            try
            {
              if (response != null)
              {
                // Converting the code to its enum name may throw; the code then stays "internal".
                exceptionCode = ((ModbusExceptionCodes)response.ExceptionCode).ToString();
              }
            }
            catch { }

            string msg = string.Format(_("Modbus read of {0} failed with exception code {1}"), PartialJoin(", ", 3, pointNames), exceptionCode);

            if (cr.Response.Description != null)
            {
              msg = msg + ": " + cr.Response.Description;
            }

            Log(LogLevel.Error, msg);

            // With a 15-second window, a failure more than 15 seconds after the last success drops
            // the socket.
            if ((DateTime.Now - LastSuccess) > SocketFailureTimeout)
            {
              Log(LogLevel.Warning, string.Format(_("Modbus socket has failed.  No successful transaction for {0} seconds."), SocketFailureTimeout.TotalSeconds));

              if (spec.TcpSocket != null && spec.TcpSocket.IsConnected)
              {
                spec.TcpSocket.Disconnect(true);
              }
            }
          }
          else if (cr.Response.Status == C_STATUS_SUCCESS)
          {
            LastSuccess = DateTime.Now;

            if (!map0.DataType.IsDiscrete)
            {
              // not discrete, i.e. numerical
              // first, convert the buffer to a byte array
              byte[] ba = new byte[response.Data.Length * 2];

              int index = 0;
              int index2 = 0;

              while (index < response.Data.Length)
              {
                ba[index2++] = (byte)(response.Data[index] >> 8);
                ba[index2++] = (byte)(response.Data[index] & 0xff);

                index++;
              }

              // then map each item within the buffer
              for (int j = 0; j < nPoints; j ++)
              {
                ModbusPointMap map = inputMap[j + startIndex];
                ModbusAddress ma = new ModbusAddress(map.Address, map.ArrayLength, map.BitStart, map.BitEnd, spec.BitOrderReversed, map.Transform);
                object tempValue = null;

                if (!map.IsArray)
                {
                  // single value
                  tempValue = map.DataType.GetValue(ba, (ma.Address - startAddress) * 2, ma);
                  tempValue = map.DataType.PostReadValueConverter(tempValue, ma);
                  tempValue = map.Transform.ToPointValue(tempValue);
                }
                else if (map.IsString)
                {
                  // string
                  int sidx = (ma.Address - startAddress) * 2;
                  object press = map.DataType.GetValue(ba, sidx, ma);
                  tempValue = map.DataType.PostReadArrayConverter(press, ma);
                }
                else
                {
                  // general array
                  object[] aValue = new object[map.ArrayLength];

                  for (int i = 0; i < map.ArrayLength; i ++)
                  {
                    // Element i starts NAddrs registers further on for each step, so each element
                    // is read from its own offset.
                    int sidx = (ma.Address - startAddress + map.DataType.NAddrs * i) * 2;
                    object press = map.DataType.GetValue(ba, sidx, ma);
                    press = map.Transform.ToPointValue(press);
                    aValue[i] = press;
                  }

                  tempValue = map.DataType.PostReadArrayConverter(aValue, ma);
                }

                // The numeric path does not publish while a write to the point is still pending.
                if (!AreEqual(map, tempValue, map.LastValue) && !map.IsWriting)
                {
                  map.LastValue = tempValue;
                  pointChanges.Add(map);
                }
              }
            }
            else
            {
              // discrete
              int ib = inputMap[startIndex].Address;

              for (int j = 0; j < nPoints; j++)
              {
                ModbusPointMap map = inputMap[j + startIndex];
                ModbusAddress ma = new ModbusAddress(map.Address, map.ArrayLength, map.BitStart, map.BitEnd, spec.BitOrderReversed, map.Transform);
                object val;

                if (!map.IsArray)
                {
                  // single value
                  val = response.Data[map.Address - ib] == 0 ? 0 : 1;
                  val = map.DataType.PostReadValueConverter(val, ma);
                }
                else
                {
                  // array of coils
                  int n = map.ArrayLength;
                  int[] nValue = new int[n];

                  for (int i = 0; i < n; i ++)
                  {
                    nValue[i] = response.Data[map.Address - ib + i] == 0 ? 0 : 1;
                  }

                  val = map.DataType.PostReadArrayConverter(nValue, ma);
                }

                val = map.Transform.ToPointValue(val);

                if (!AreEqual(map, val, map.LastValue))
                {
                  map.LastValue = val;
                  pointChanges.Add(map);
                }
              }
            }
          }
        }

        if (pointChanges.Count > 0)
        {
          // Timestamps use UTC as an OLE Automation date.
          double now = DateTime.Now.ToUniversalTime().ToOADate();

          PointVQT[] vqts = pointChanges.Select(x =>
            new PointVQT(x.FullName, x.LastValue, PointQuality.GoodOrManualMask, now)).ToArray();

          WritePoints(vqts);
        }
      }
      catch (Exception ex)
      {
        Log(LogLevel.Warning, string.Format("Error while processing incoming data: {0}", ex.Message));
      }
    }

    /// <summary>
    /// Clears the write flag. On failure it logs the description, or the exception code name when
    /// there is none, and clears LastValue so the next read publishes the device value again.
    /// </summary>
    private void WriteSingleValueResponseHandler(ModbusClientSpec spec, ModbusCommandResponse cr, ModbusPointMap map)
    {
      try
      {
        map.IsWriting = false;

        if (cr.Response.Status != C_STATUS_SUCCESS)
        {
          string err = cr.Response.Description;

          if (string.IsNullOrEmpty(err))
          {
            if (cr.Command != null)
            {
              err = ((ModbusExceptionCodes)cr.Command.ExceptionCode).ToString();
            }
          }

          Log(LogLevel.Error, string.Format(_("Error writing point {0}: {1}"), map.PointName, err));
          map.LastValue = null;
        }
      }
      catch (Exception ex)
      {
        Log(LogLevel.Warning, string.Format("Error while writing data: {0}", ex.Message));
      }

    }

    /// <summary>
    /// The raw OutputValue is passed on with the bit range held in the address; no pre-write
    /// converter or transform is applied here, unlike in WriteRun.
    /// </summary>
    private void WriteBitField(ModbusClientSpec spec, ModbusPointMap map)
    {
      ModbusDataType dt = map.DataType;
      ModbusAddress ma = new ModbusAddress(map.Address, map.ArrayLength, map.BitStart, map.BitEnd, spec.BitOrderReversed, map.Transform);
      List<ModbusAsyncTransaction> txs = dt.WriteSingleValue(spec, spec.Driver, spec.Medium, map.OutputValue, ma);

      map.IsWriting = true;

      QueueAllTransactions(spec, txs, (_cr) =>
      {
        WriteSingleValueResponseHandler(spec, _cr, map);
      });
    }

    /// <summary>
    /// Converts and sends each point in the range as its own write; an exception only skips that
    /// one point.
    /// </summary>
    private void WriteRun(ModbusClientSpec spec, ModbusPointMap[] pointMap, int startIndex, int runLength)
    {
      for (int j = 0; j < runLength; j++)
      {
        ModbusPointMap map = pointMap[startIndex + j];
        ModbusDataType dt = map.DataType;

        try
        {
          ModbusAddress ma = new ModbusAddress(map.Address, map.ArrayLength, map.BitStart, map.BitEnd, spec.BitOrderReversed, map.Transform);
          object value = map.OutputValue;

          // Arrays go through the converter, then each element is transformed and changed back to
          // the array's element type in place.
          if (ma.IsArray)
          {
            value = dt.PreWriteArrayConverter(value, ma);

            Array sArray = value as Array;
            Type elementType = sArray.GetType().GetElementType();

            for (int i = 0; i < sArray.Length; i++)
            {
              object val = sArray.GetValue(i);
              val = map.Transform.ToModbusValue(val);
              val = Convert.ChangeType(val, elementType);
              sArray.SetValue(val, i);
            }
          }
          else
          {
            value = dt.PreWriteValueConverter(value, ma);
            value = map.Transform.ToModbusValue(value);
          }

          List<ModbusAsyncTransaction> txs = dt.WriteSingleValue(spec, spec.Driver, spec.Medium, value, ma);

          // The flag is set before queueing because a response the transaction already holds runs
          // the handler at once, which clears it again.
          map.IsWriting = true;

          QueueAllTransactions(spec, txs, (_cr) =>
          {
            WriteSingleValueResponseHandler(spec, _cr, map);
          });
        }
        catch (Exception ex)
        {
          Log(LogLevel.Error, string.Format(_("Exception writing point {0}: {1}"), map.PointName, ex.Message));
        }
      }
    }

    /// <summary>
    /// Wraps the transaction for the spec's queue and tries to start the next one under
    /// serialization.
    /// </summary>
    public void QueueForResponse(ModbusClientSpec spec, ModbusAsyncTransaction tx)
    {
      ModbusQueuedTransaction qtx = new ModbusQueuedTransaction(spec, tx);

      spec.TransactionQueue.Add(qtx);
      TriggerNextTransaction();
    }
  }
}
