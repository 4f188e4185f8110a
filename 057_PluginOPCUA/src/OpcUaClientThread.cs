/*
 * Moves OPC UA values from reads and subscription notifications into the data model through a
 * queued background writer, and builds points and monitored items by browsing the server. Read
 * results and data-change notifications become WaitingVqt arrays handed to InnerWritePoint, which
 * appends them to the shared WaitingPoints list under its lock and releases writeReadySemaphore.
 * One lazily started writer thread drains that list, collapses duplicates and writes values or
 * metadata. Browsing runs automatic and/or manual selection; the manual walk resolves each
 * configured node, creates its point, places it in the data model and adds a monitored item.
 * m_ClientHandleMap maps subscription id plus client handle back to the point so notifications can
 * be routed.
 */
using Valrotia;
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Plugin_OPCUA
{
  public partial class OpcUaClientThread : OpcUaThread
  {
    /// <summary>
    /// Turns a batch of read results into queued value updates. nodesToRead and results are matched
    /// by index, so results must hold at least as many entries, and each Handle is expected to be a
    /// ClientPoint.
    /// </summary>
    void WritePoints(ReadValueIdCollection nodesToRead, DataValueCollection results)
    {
      List<WaitingVqt> waitsList = new List<WaitingVqt>();
      for (int ix = 0; ix < nodesToRead.Count; ix++)
      {
        ClientPoint clientPoint = nodesToRead[ix].Handle as ClientPoint;
        string fullName = clientPoint.Name;
        BuiltInType builtinType = clientPoint.BuiltInType;
        int uaValueRanks = clientPoint.ValueRank;
        DateTime timestamp = results[ix].SourceTimestamp;
        // Conversion here uses the point's BuiltInType, while the notification path uses
        // BuiltInTypeMap.
        object value = ConvertValueToDataPoint(fullName, builtinType, uaValueRanks, results[ix], m_session, clientPoint);
        // For two-dimensional values (value rank 2) the raw Matrix is also kept on the point, next
        // to the converted value.
        if (uaValueRanks == 2 && results[ix] != null)
        {
          clientPoint.Matrix = results[ix].Value as Matrix;
        }

        // With NotReceiveNullValue set, a null conversion re-sends the point's current value, so
        // quality and timestamp still update but the value is not blanked.
        if (value == null && ConnectionConfig.NotReceiveNullValue)
        {
          value = clientPoint.Value;
        }

        // A default (unset) source timestamp converts to 0, which is passed on as NaN.
        var timestampd = timestamp.ToOADate();
        WaitingVqt vqt = new WaitingVqt(fullName, value,
          OpcUaUtils.StatusCodesToPointQuality(results[ix]),
          timestampd == 0 ? double.NaN : timestampd);
        waitsList.Add(vqt);
      }
      // The whole batch is queued together with the plain Value write flag.
      InnerWritePoint(waitsList.ToArray(), PointWrite.Value);
    }

    /// <summary>
    /// Starts a thread to copy vqts to multi-array points
    /// </summary>
    /// <param name="vqt"></param>
    /// <param name="writeflags"></param>
    internal void InnerWritePoint(WaitingVqt[] vqt, Valrotia.PointWrite writeflags)
    {
      // The writer thread is created on first use and clears this reference when it exits, so a
      // later call starts a new one.
      if (writePointsThread == null)
      {
        writePointsThread = new Thread(WritePointsThreadHandler);
        writePointsThread.Start();
      }
      lock (WaitingPoints)
      {
        WaitingPoints.Add(new WaitingPointArray(vqt, writeflags));
      }
      // Wakes the writer at once; it also polls every 1000 ms, so a queued batch is picked up even
      // without a release.
      writeReadySemaphore.Release();
    }

    /// <summary>
    /// Writer loop: runs while a session exists and the server reports Running (or
    /// IgnoreServerState is set), waking on the semaphore or after one second and draining the
    /// queue each time. When the loop ends it traces the state, disconnects through RunInThread,
    /// clears m_Attached and finally clears writePointsThread.
    /// </summary>
    void WritePointsThreadHandler()
    {
      while (Session != null && (Session.ServerState == ServerState.Running || ConnectionConfig.IgnoreServerState))
      {
        writeReadySemaphore.WaitOne(1000);
        WriteAllWaitingPoints();
      }
      try
      {
        // Session is copied into a local so a concurrent change to null between the check and the
        // trace call cannot fault; any exception from tracing is swallowed.
        Session theSession = Session;
        if (theSession != null)
          Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Server is not in running state: Server state is {0}: Disconnecting."), theSession.ServerState);
      }
      catch { }
      RunInThread(delegate()
      {
        Disconnect(ConnectionState.NotConnected);
        m_Attached = false;
      });
      writePointsThread = null;
    }

    /// <summary>
    /// Drains the queue, collapses repeated updates and writes what remains in arrival order. The
    /// queue is swapped out under the lock so producers are not blocked while writes run.
    /// </summary>
    internal void WriteAllWaitingPoints()
    {
      try
      {
        List<WaitingPointArray> processingPoints = new List<WaitingPointArray>();
        lock (WaitingPoints)
        {
          processingPoints.AddRange(WaitingPoints);
          WaitingPoints.Clear();
        }
        if (processingPoints.Count > 0)
        {
          // Each queued vqt gets an increasing sequence number; a later vqt with the same key
          // replaces the earlier one and takes the later number. Example: A=1, B=2, A=3 gives
          // entries B (sequence 1) and A=3 (sequence 2), written in the order B, A.
          int sequence = 0;
          // Remove duplicate values.
          Dictionary<string, WaitingPoint> pairs = new Dictionary<string, WaitingPoint>();
          foreach (var pairarray in processingPoints)
          {
            foreach (var vqt in pairarray.Points)
            {
              WaitingPoint pair;
              // The key includes the metadata ValidFlags, so a metadata update and a value update
              // for the same name are kept apart; value-only vqts all use the key "Name:".
              string key = vqt.Name + ":" + (vqt.Metadata?.ValidFlags.ToString());
              if (!pairs.ContainsKey(key))
              {
                pair = new WaitingPoint(vqt, pairarray.WriteFlags);
                pairs.Add(key, pair);
              }
              else
                pair = pairs[key];
              pair.sequence = sequence;
              pair.Point = vqt;
              pair.WriteFlags = pairarray.WriteFlags;
              sequence++;
            }
          }
          var pointlist = pairs.Values.ToList();
          // Sorting by the sequence of the last arrival keeps writes in the order their latest
          // updates came in.
          pointlist.Sort((WaitingPoint x, WaitingPoint y) => { return x.sequence - y.sequence; });
          List<PointVQT> writeList = new List<PointVQT>();
          PointWrite currentFlags = PointWrite.Value;
          foreach (var pair in pointlist)
          {
            // The pending batch is flushed whenever the write flags change or a metadata entry
            // comes up, so each WritePoints call uses a single flag set and metadata is applied
            // between value batches in order.
            if ((pair.WriteFlags != currentFlags && writeList.Count > 0) || pair.Point.Metadata != null)
            {
              if (writeList.Count != 0)
              {
                // When the connection is not Running the batch is cleared without being written.
                if (m_MyState == ConnectionState.Running)
                  WritePoints(writeList.ToArray(), currentFlags);
                writeList.Clear();
              }
            }
            if (pair.Point.Metadata != null)
            {
              var point = LookupOrCreatePoint(pair.Point.Name);
              WritePointMetadata(point, pair.Point.Metadata, pair.Point.Metadata.ValidFlags);
            }
            else
            {
              writeList.Add(pair.Point);
              currentFlags = pair.WriteFlags;
            }
          }
          // Adds the count of all vqts seen minus the entries in the final unflushed batch; for
          // the A, B, A example with one batch that is 3 - 2 = 1.
          IncomingPointValuesDropped += (sequence - writeList.Count);
          if (writeList.Count != 0)
          {
            if (m_MyState == ConnectionState.Running)
              WritePoints(writeList.ToArray(), currentFlags);
            writeList.Clear();
          }
        }
      }
      catch (Exception ex)
      {
        // Failures are only traced; the drained entries are already off the queue and are not
        // retried.
        ServiceResultException ex_opcua = ex as ServiceResultException;
        string errorMessage = ex.Message;
        if (ex_opcua != null)
        {
          errorMessage = OpcUaUtils.GetErrorMessage(ex_opcua.StatusCode, ex_opcua.Message);
        }
        Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Failed to write to data point: {0}"), errorMessage);
      }
    }

    // limited the monitored items count per subscription
    private bool CreateMonitoredItem(ClientPoint childpoint)
    {
      // Returns true without doing anything when reads are not subscription based, and false when
      // no subscription exists.
      bool result = false;
      if (ConnectionConfig.ReadBehaviorType != OpcUaReadBehaviorType.Subscription)
      {
        return result = true;
      }
      if (m_subscription == null)
      {
        WriteCancelMessageToTrace(childpoint);
        return result;
      }
      // With UseMultipleSubscriptions, a full subscription (MonitoredItemCount at or above
      // m_maxRequestItemCount) is replaced by a new one, which also goes into m_subscriptions. On
      // failure CreateSubscription sets the out value to null, so m_subscription becomes null and
      // later calls trace a cancel.
      if (ConnectionConfig.UseMultipleSubscriptions &&
      (m_subscription.MonitoredItemCount >= m_maxRequestItemCount))
      {
        if (CreateSubscription(out m_subscription))
        {
          m_subscriptions.Add(m_subscription);
        }
        else
        {
          WriteCancelMessageToTrace(childpoint);
          return result;
        }
      }

      // The expanded node id is resolved against the session's namespace table before the item is
      // created.
      NodeId nodeId = ExpandedNodeId.ToNodeId(childpoint.NodeId, m_session.NamespaceUris);
      MonitoredItem monitoredItem = CreateMonitoredItem(childpoint, nodeId, childpoint.Name);
      if (monitoredItem != null)
      {
        monitoredItem.Handle = childpoint;
        result = true;
      }
      return result;
    }

    // limited the monitored items count per subscription
    private MonitoredItem CreateMonitoredItem(ClientPoint point, NodeId itemNode, string displayName, MetadataFlags metadata = MetadataFlags.None)
    {
      // Returns the new item, or null in non-subscription mode or when no usable subscription
      // exists; repeats the same rollover rule as the overload above.
      MonitoredItem monitoredItem = null;
      if (ConnectionConfig.ReadBehaviorType != OpcUaReadBehaviorType.Subscription)
      {
        return null;
      }
      if (m_subscription == null)
      {
        WriteCancelMessageToTrace(point);
        return monitoredItem;
      }
      if (ConnectionConfig.UseMultipleSubscriptions &&
      (m_subscription.MonitoredItemCount >= m_maxRequestItemCount))
      {
        if (CreateSubscription(out m_subscription))
        {
          m_subscriptions.Add(m_subscription);
        }
        else
        {
          WriteCancelMessageToTrace(point);
          return monitoredItem;
        }
      }

      monitoredItem = new MonitoredItem();
      monitoredItem.StartNodeId = itemNode;
      monitoredItem.AttributeId = Attributes.Value;
      monitoredItem.DisplayName = displayName;
      // Sampling follows the subscription's publishing interval; the queue size comes from
      // configuration, and the oldest entry is discarded when it is full.
      monitoredItem.SamplingInterval = m_subscription.PublishingInterval;
      monitoredItem.QueueSize = ConnectionConfig.QueueSize;
      monitoredItem.DiscardOldest = true;
      monitoredItem.Handle = point;

      m_subscription.AddItem(monitoredItem);
      // The key "subscriptionId_clientHandle" is exactly what OnUASessionNotification builds to
      // find the point; TryAdd keeps any entry already under that key.
      m_ClientHandleMap.TryAdd(m_subscription.Id.ToString() + "_" + monitoredItem.ClientHandle.ToString(), new ClientPointMonitorInfo(point, metadata));
      return monitoredItem;
    }

    private void WriteCancelMessageToTrace(ClientPoint childpoint)
    {
      Utils.Trace(1, _("UA Client: Cancel CreateMonitoredItem because we failed to create a subscription. SessionId='{0}', Name='{1}'"), m_session.SessionId, childpoint.Name);
    }

    /// <summary>
    /// Creates and registers a subscription on the session, returning false and a null subscription
    /// on any error. It is named by its position in m_subscriptions and uses MaximumUpdateRate as
    /// the publishing interval.
    /// </summary>
    private bool CreateSubscription(out Subscription subscription)
    {
      bool result = false;
      subscription = new Subscription();
      try
      {
        subscription.DisplayName = "DataHub Points:" + (m_subscriptions.Count + 1).ToString();
        subscription.KeepAliveCount = 1;
        subscription.LifetimeCount = 1000;
        subscription.Priority = 255;
        subscription.PublishingEnabled = false;
        subscription.PublishingInterval = m_connectionConfig.MaximumUpdateRate;

        m_session.AddSubscription(subscription);
        // Removing before adding keeps a single Session_Notification handler on the session
        // however many subscriptions are created.
        m_session.Notification -= Session_Notification;
        m_session.Notification += Session_Notification;
        subscription.Create();

        // report a revised publishing interval
        if (subscription.CurrentPublishingInterval != m_connectionConfig.MaximumUpdateRate)
        {
          Utils.Trace(Utils.TraceMasks.Information, _("UA Client: Publishing interval was revised from '{0}' to '{1}', SessionId='{2}', SubscriptionId='{3}'"), m_connectionConfig.MaximumUpdateRate, subscription.CurrentPublishingInterval, m_session.SessionId, subscription.Id);
        }

        subscription.SetMonitoringMode(MonitoringMode.Reporting, new List<MonitoredItem>(subscription.MonitoredItems));
        Utils.Trace(Utils.TraceMasks.OperationDetail, _("UA Client: Created Subscription: Name='{0}', Endpoint='{1}', SubscriptionId={2}"), ConnectionConfig.ConnectionName, ConnectionConfig.EndpointURI, subscription.Id);
        result = true;
      }
      catch (Exception ex)
      {
        ServiceResultException ex_opcua = ex as ServiceResultException;
        string errorMessage = ex.Message;
        if (ex_opcua != null)
        {
          errorMessage = OpcUaUtils.GetErrorMessage(ex_opcua.StatusCode, ex_opcua.Message);
        }
        Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Create subscription error. Name={0}: {1}"), ConnectionConfig.ConnectionName, errorMessage);
        subscription = null;
        result = false;
      }
      return result;
    }

    // Handle notification event for the session.
    private void Session_Notification(Session session, NotificationEventArgs e)
    {
      // Every notification refreshes the last keep-alive time before its data is processed.
      OpcUaUtils.UpdateLastKeepAliveTime(m_session);
      OnUASessionNotification(session, e);
    }

    /// <summary>
    /// Routes each DataChangeNotification item to its point through m_ClientHandleMap, skipping
    /// unknown handles. Metadata items are merged per point FullName into one vqt whose quality and
    /// timestamp come from the first item seen; value items are converted like read results but
    /// with BuiltInTypeMap.
    /// </summary>
    private void OnUASessionNotification(Session session, NotificationEventArgs e)
    {
      List<WaitingVqt> waitsList = new List<WaitingVqt>();

      for (int ii = 0; ii < e.NotificationMessage.NotificationData.Count; ii++)
      {
        // get the data change notification.
        DataChangeNotification datachanged = e.NotificationMessage.NotificationData[ii].Body as DataChangeNotification;
        if (datachanged != null)
        {
          // Metadata merging is scoped to one notification data block.
          Dictionary<string, WaitingVqt> vqtPairs = new Dictionary<string, WaitingVqt>();

          for (int jj = 0; jj < datachanged.MonitoredItems.Count; jj++)
          {
            ClientPointMonitorInfo subInfo;
            if (!m_ClientHandleMap.TryGetValue(e.Subscription.Id.ToString() + "_" + datachanged.MonitoredItems[jj].ClientHandle.ToString(), out subInfo))
              continue;

            ClientPoint clientPoint = subInfo.Point;
            string fullName = clientPoint.Name;
            BuiltInType builtinType = clientPoint.BuiltInTypeMap;
            int uaValueRanks = clientPoint.ValueRank;
            DateTime timestamp = datachanged.MonitoredItems[jj].Value.SourceTimestamp;

            if (subInfo.Metadata != MetadataFlags.None)
            {
              var timestamp2 = timestamp.ToOADate();
              WaitingVqt vqt;
              if (!vqtPairs.TryGetValue(clientPoint.FullName, out vqt))
              {
                vqtPairs[clientPoint.FullName] = vqt = new WaitingVqt(clientPoint);
                vqt.Quality = OpcUaUtils.StatusCodesToPointQuality(datachanged.MonitoredItems[jj].Value);
                vqt.Timestamp = timestamp2 == 0 ? double.NaN : timestamp2;
                vqt.Metadata = new PointMetaInfo();
              }
              // we're about to write all the metadata for a named point, merge metadatae
              SetMetadata(vqt.Metadata, subInfo.Metadata, datachanged.MonitoredItems[jj].Value);
            }
            else
            {
              object value = ConvertValueToDataPoint(fullName, builtinType, uaValueRanks, datachanged.MonitoredItems[jj].Value, m_session, clientPoint);
              if (value == null && ConnectionConfig.NotReceiveNullValue)
              {
                value = clientPoint.Value;
              }
              if (uaValueRanks == 2 && datachanged.MonitoredItems[jj].Value != null)
              {
                clientPoint.Matrix = datachanged.MonitoredItems[jj].Value.Value as Matrix;
              }
              var timestampd = timestamp.ToOADate();
              var vqt = new WaitingVqt(fullName, value,
                OpcUaUtils.StatusCodesToPointQuality(datachanged.MonitoredItems[jj].Value),
                timestampd == 0 ? double.NaN : timestampd);
              waitsList.Add(vqt);
            }
          }
          // Write all the metadata
          foreach (var metadataName in vqtPairs.Keys)
          {
            // Make sure the point exists.
            LookupOrCreatePoint(metadataName);
            var newVQT = vqtPairs[metadataName];
            waitsList.Add(newVQT);
          }
        }
      }

      if (waitsList.Count > 0)
      {
        InnerWritePoint(waitsList.ToArray(), PointWrite.Value);
      }
    }

    /// <summary>
    /// Variant arrays (Variant with ValueRank above Scalar) are left out before registering.
    /// point_OnChanged is attached to each returned point except one whose BuiltInTypeMap is Null,
    /// has no value, is an assembly and has children.
    /// </summary>
    private void RegisterWritablePoints(IEnumerable<DataPoint> points)
    {
      string[] addedWritables = points.Where(point =>
      !(((ClientPoint)point).BuiltInType == BuiltInType.Variant && ((ClientPoint)point).ValueRank > Opc.Ua.ValueRanks.Scalar)).Select(x => x.FullName).ToArray();
      foreach (DataPoint point in RegisterPoints(addedWritables).Where(x => x != null))
      {
        if (((ClientPoint)point).BuiltInTypeMap != Opc.Ua.BuiltInType.Null || point.HasValue || !point.IsAssembly || point.Children == null || point.Children.Count == 0)
        {
          // Removing before adding keeps one handler per point when points are registered again.
          point.OnChanged -= point_OnChanged;
          point.OnChanged += point_OnChanged;
        }
      }
    }

    /// <summary>
    /// Returns true with no work when neither selection mode is on. Automatic browsing runs first,
    /// and manual selection runs only if it succeeded, reusing its tree (null when automatic mode
    /// is off). The node parameter cache is cleared before and, through finally, after.
    /// </summary>
    private bool BrowseEntireAddressSpace(Dictionary<string, ClientNodeId> addedNodes)
    {
      bool result = true;
      if (!m_connectionConfig.IsSelectAllVariableNodes && !m_connectionConfig.IsManuallySelectNodes)
      {
        Utils.Trace(Utils.TraceMasks.Information, _("There is no node to be selected. SessionName='{0}'"), m_connectionConfig.ConnectionName);
        return result;
      }
      try
      {
        BrowseTree tree = null;
        m_nodeIdNodeParameterPair.Clear();

        if (m_connectionConfig.IsSelectAllVariableNodes)
          result = BrowseAutomaticNodes(addedNodes, out tree);

        if (!result)
          return result;

        if (m_connectionConfig.IsManuallySelectNodes)
          result = BrowseManualNodes(addedNodes, tree);
      }
      finally
      {
        m_nodeIdNodeParameterPair.Clear();
      }
      return result;
    }

    /// <summary>
    /// Browses from the Objects folder up to c_nodeLimit, then reads node parameters and attaches
    /// items. m_connectCancelFlag is checked between phases; a cancel before attaching leaves the
    /// result false.
    /// </summary>
    private bool BrowseAutomaticNodes(Dictionary<string, ClientNodeId> addedNodes, out BrowseTree tree)
    {
      bool result = false;
      tree = BrowseHelper.BrowseFullTree(m_session, c_nodeLimit, (int)ConnectionConfig.MaxRequestItemCount, ObjectIds.ObjectsFolder, BrowseTreeCallback);

      if (tree.nodeLimitReached)
      {
        Utils.Trace(Utils.TraceMasks.Error, _("UA Client: Automatic browse node limit reached: {0}: Session {1} ({2})"), tree.nodeLimit, m_session.SessionName, m_session.SessionId);
      }
      if (!m_connectCancelFlag) // cancelable
      {
        OnUpdateStatus("Read Node Info");
        GetNodeParameters(tree, (int)ConnectionConfig.MaxRequestItemCount);
      }
      if (!m_connectCancelFlag) // cancelable
      {
        OnUpdateStatus("Attach Items");
        result = BrowseDescendants(null, addedNodes, tree);
      }
      if (!result)
        OnUpdateStatus("Failed to browse");
      else if (m_connectCancelFlag)
        OnUpdateStatus("Browse cancelled");
      return result;
    }

    /// <summary>
    /// Reports progress on the first child and at every multiple of 1000, and returns false once a
    /// cancel has been requested.
    /// </summary>
    private bool BrowseTreeCallback(BrowseTree tree)
    {
      if (tree.children.Count == 1 || tree.children.Count % 1000 == 0)
      {
        OnUpdateStatus(string.Format("Cache Tree: {0}", tree.children.Count));
      }
      if (m_connectCancelFlag)
        return false;
      return true;
    }

    /// <summary>
    /// Builds the configured node tree and a path-to-node map, prefetches parameters for every node
    /// with a known NodeId, then walks the tree from the top with no parent point.
    /// </summary>
    private bool BrowseManualNodes(Dictionary<string, ClientNodeId> addedNodes, BrowseTree tree)
    {
      OnUpdateStatus("Browse Manual Nodes");
      IList<OpcUaClientManuallySelectNode> nodes = new List<OpcUaClientManuallySelectNode>();
      Dictionary<string, OpcUaClientManuallySelectNode> pathNodeMap = new Dictionary<string, OpcUaClientManuallySelectNode>();

      OpcUaClientManuallySelectNode.BuildManuallySelectNodeTree(m_connectionConfig.ManuallySelectNodes, nodes, pathNodeMap);

      GetNodeParameters(pathNodeMap);

      var result = BrowseManualNodes(m_connectionConfig.DataDomain, nodes, addedNodes, null, tree);
      if (!result)
        OnUpdateStatus("Failed to browse");
      return result;
    }

    /// <summary>
    /// Null entries and null NodeIds are skipped; for repeated node ids the first parameters are
    /// kept.
    /// </summary>
    private void GetNodeParameters(IDictionary<string, OpcUaClientManuallySelectNode> flatNodes)
    {
      if (flatNodes == null || flatNodes.Count == 0)
      {
        return;
      }
      List<NodeId> totalNodeIds = new List<NodeId>();
      foreach (var item in flatNodes.Values)
      {
        if (item != null)
        {
          if (!NodeId.IsNull(item.NodeId))
          {
            totalNodeIds.Add(item.NodeId);
          }
        }
      }
      IList<NodeParameters> paras = GetNodeParameters(totalNodeIds, (int)ConnectionConfig.MaxRequestItemCount);
      foreach (NodeParameters para in paras)
      {
        if (para != null)
        {
          if (!m_nodeIdNodeParameterPair.ContainsKey(para.nodeId))
          {
            m_nodeIdNodeParameterPair.Add(para.nodeId, para);
          }
        }
      }
    }

    /// <summary>
    /// Returns the path unchanged, so addedNodes is keyed by the bare full path whatever the
    /// domain.
    /// </summary>
    static string fullNodePath(string domain, string uaNodePath)
    {
      return uaNodePath;
    }

    /// <summary>
    /// Recursive walk of one level of manually selected nodes under parentPoint. Returns true for
    /// an empty level or when at least one item ends successfully, and false when there is no
    /// session, on cancel, or as soon as a monitored item cannot be created, abandoning the
    /// remaining siblings.
    /// </summary>
    private bool BrowseManualNodes(string domainName, IList<OpcUaClientManuallySelectNode> manuallySelectNodes, Dictionary<string, ClientNodeId> addedNodes, ClientPoint parentPoint, BrowseTree tree)
    {
      bool result = false;
      if (m_session == null)
      {
        return result;
      }
      string sessionId = "";
      if (m_session.SessionId != null)
      {
        sessionId = m_session.SessionId.ToString();
      }

      IList<NodeParameters> paras;
      Dictionary<NodeId, NodeParameters> flatNodeItems;

      List<NodeId> totalNodeIds = new List<NodeId>();
      totalNodeIds.AddRange(manuallySelectNodes.Select(item => item.NodeId));

      paras = GetNodeParameters(totalNodeIds, (int)ConnectionConfig.MaxRequestItemCount);
      flatNodeItems = new Dictionary<NodeId, NodeParameters>();
      foreach (NodeParameters para in paras)
      {
        if (!flatNodeItems.ContainsKey(para.nodeId))
        {
          flatNodeItems.Add(para.nodeId, para);
        }
      }

      // An empty level counts as success, checked only after the parameter fetch.
      if (manuallySelectNodes.Count == 0)
      {
        result = true;
        return result;
      }

      foreach (OpcUaClientManuallySelectNode item in manuallySelectNodes)
      {
        if (item != null)
        {
          bool flag = true;
          string pointUIName = item.FullPath.Replace(':', '_');
          ClientPoint clientPoint = null;

          // A path already present in addedNodes is not created again; its point is only looked up
          // so children can attach under it.
          if (!addedNodes.ContainsKey(OpcUaClientThread.fullNodePath(domainName, item.FullPath)))
          {
            item.NodeId = NodeId.Parse(item.Id);
            List<NodeId> allNodeIds = new List<NodeId>();
            NodeClass nodeClass = NodeClass.Object; // Default for tree browse - node properties call will set the actual class.
            NodeId targetNodeId = item.NodeId;
            bool forceCheckNodeClass = false;

            // make sure our reference table is proper
            if (!item.NodeId.IsNullNodeId)
            {
              string errMsg = null;
              // GetNodeClass checks the node on the server and gets its class; on failure its
              // parameters are dropped so it is not used later.
              flag = GetNodeClass(targetNodeId, item.Name, out nodeClass, errMsg);
              if (!flag)
              {
                Utils.Trace(Utils.TraceMasks.Operation, errMsg);
                if (flatNodeItems.ContainsKey(item.NodeId))
                {
                  flatNodeItems.Remove(item.NodeId);
                }
              }
            }
            else if (item.PathElements.Count > 0)
            {
              // With no NodeId, a last path element matching the item name forces a search by
              // browse path.
              if (item.PathElements[item.PathElements.Count - 1].Name == item.Name)
                forceCheckNodeClass = true;
            }
            if (!flag || forceCheckNodeClass)
            {
              // unmatched NodeId, search node id according to browse name path
              flag = BuildManualNodesByTopDownSearch(domainName, item, addedNodes, parentPoint, sessionId, ref tree, out targetNodeId, out nodeClass);
              if (flag)
              {
                AddNodeParameters(allNodeIds, flatNodeItems, targetNodeId);
                item.NodeId = targetNodeId;
                string errMsg = null;
                flag = GetNodeClass(targetNodeId, item.Name, out nodeClass, errMsg);
                if (!flag)
                {
                  Utils.Trace(Utils.TraceMasks.Operation, errMsg);
                  if (flatNodeItems.ContainsKey(item.NodeId))
                  {
                    flatNodeItems.Remove(item.NodeId);
                  }
                }
              }
            }
            if (!flag)
            {
              // not matched node id or node path
              Utils.Trace(1, _("Server does not contain manually selected node: BrowseName='{0}', FullPath='{1}', ConnectionName='{2}'"), item.Name, item.FullPath, m_connectionConfig.ConnectionName);
            }
            else
            {
              // Variables with more than one dimension, or Variant arrays, are skipped by
              // continue, which also skips their children and the cancel check.
              if (nodeClass == NodeClass.Variable)
              {
                NodeParameters para = flatNodeItems[targetNodeId];
                if (para.uaValueRanks > 1)
                {
                  // not supports more than one dimension array.
                  Utils.Trace(Utils.TraceMasks.StackTrace, _("The data type of the more than one dimension array is unsupported. PointName='{0}', NodeId='{1}'"), pointUIName, item.NodeId);
                  continue;
                }
                if (para.uaValueType == BuiltInType.Variant && para.uaValueRanks > Opc.Ua.ValueRanks.Scalar)
                {
                  // not supports variant array.
                  Utils.Trace(Utils.TraceMasks.StackTrace, _("The data type of Variant array is unsupported. PointName='{0}', NodeId='{1}'"), pointUIName, item.NodeId);
                  continue;
                }
              }
              // Point name is DataDomain, a colon, then the path with ':' turned into '_', e.g.
              // domain D and path "Plant:Line1" give "D:Plant_Line1".
              clientPoint = LookupOrCreatePoint(ConnectionConfig.DataDomain + ":" + pointUIName) as ClientPoint;
              clientPoint.NodeId = item.NodeId;
              clientPoint.ReferenceDescription = new ReferenceDescription();
              clientPoint.ReferenceDescription.NodeId = item.NodeId;
              clientPoint.ReferenceDescription.NodeClass = nodeClass;

              // create plugin client node id
              if (!addedNodes.ContainsKey(OpcUaClientThread.fullNodePath(domainName, item.FullPath)))
              {
                addedNodes.Add(OpcUaClientThread.fullNodePath(domainName, item.FullPath), new ClientNodeId(item.NodeId, clientPoint));
              }

              // add branch and variable to data model
              if (nodeClass == NodeClass.Variable || nodeClass == NodeClass.Unspecified)
              {
                NodeParameters para = flatNodeItems[targetNodeId];
                // set point's parameters
                SetParameterToClientPoint(clientPoint, para.uaValueType, para.uaValueTypeMap, para.uaValueRanks, para.varType, para.uaAccessLevels, para.varTypeId);

                if (item.ElementType == (uint)ChildElementType.Property)
                {
                  if (parentPoint.IsBranch && ConnectionConfig.ModelPropsAsValues)
                  {
                    m_dataModel.AddAttribute(clientPoint, parentPoint);
                  }
                  else
                  {
                    m_dataModel.AddProperty(clientPoint, parentPoint);
                  }
                }
                else
                {
                  m_dataModel.AddAttribute(clientPoint, parentPoint);
                }

                {
                  // create monitored item
                  if (!this.CreateMonitoredItem(clientPoint))
                  {
                    flag = false;
                    return flag;
                  }
                  // Progress is reported each time the model's point count hits a multiple of
                  // 1000.
                  int nodeCount = m_dataModel.Points.GetPoints().Count;
                  // update current search status
                  if ((nodeCount % 1000) == 0)
                  {
                    OnUpdateStatus("Browse Manual: " + nodeCount);
                  }
                }
              }
              else
              {
                clientPoint.AccessRights = 0;
                m_dataModel.AddBranch(clientPoint, parentPoint);
              }

            }
          }
          else
          {
            clientPoint = LookupOrCreatePoint(ConnectionConfig.DataDomain + ":" + pointUIName) as ClientPoint;
          }
          if (m_connectCancelFlag) // cancelable
          {
            return false;
          }
          // add children node
          if (item.Children != null && item.Children.Count > 0)
          {
            flag = BrowseManualNodes(domainName, item.Children.ToList(), addedNodes, clientPoint, tree);
          }
          if (flag)
          {
            result = true;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Fetches parameters for one node id into the lookup, keeping existing entries; the passed
    /// list is reused and cleared first.
    /// </summary>
    private void AddNodeParameters(List<NodeId> allNodeIds, Dictionary<NodeId, NodeParameters> nodeParameterLookup, NodeId nodeId)
    {
      allNodeIds.Clear();
      allNodeIds.Add(nodeId);
      IList<NodeParameters> paras = GetNodeParameters(allNodeIds, (int)ConnectionConfig.MaxRequestItemCount);
      foreach (NodeParameters para in paras)
      {
        if (!nodeParameterLookup.ContainsKey(para.nodeId))
        {
          nodeParameterLookup.Add(para.nodeId, para);
        }
      }
    }

  }
}
