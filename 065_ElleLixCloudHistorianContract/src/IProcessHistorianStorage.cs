namespace ElleLix.CloudHistorian.Contract
{
  using System.Diagnostics.CodeAnalysis;
  using System.ServiceModel;

  /// <summary>
  /// WCF Interface through which actions are exposed on the historian storage service.
  /// </summary>
  [ServiceContract(Name = "S", Namespace = "NCH")]
  public interface IProcessHistorianStorage
  {
    /// <summary>
    /// Opens the connection.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "A")]
    OpenConnectionResponse OpenConnection(OpenConnectionRequest request);

    /// <summary>
    /// Closes the connection.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "B")]
    CloseConnectionResponse CloseConnection(CloseConnectionRequest request);

    /// <summary>
    /// Checks for existence of tags.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "C")]
    CheckForExistenceOfTagsResponse CheckForExistenceOfTags(CheckForExistenceOfTagsRequest request);

    /// <summary>
    /// Creates the tags.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "D")]
    CreateTagsResponse CreateTags(CreateTagsRequest request);

    /// <summary>
    /// Retrieves the tag metadata.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "E")]
    RetrieveTagMetadataResponse RetrieveTagMetadata(RetrieveTagMetadataRequest request);

    /// <summary>
    /// Adds the historian values.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "F")]
    AddHistorianValuesResponse AddHistorianValues(AddHistorianValuesRequest request);

    /// <summary>
    /// Enqueues the tag metadata packet.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "G")]
    EnqueueTagMetadataPacketResponse EnqueueTagMetadataPacket(EnqueueTagMetadataPacketRequest request);

    /// <summary>
    /// Enqueues the event data packet.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "HED")]
    EnqueueEventDataPacketResponse EnqueueEventDataPacket(EnqueueEventDataPacketRequest request);

    /// <summary>
    /// Enqueues the tag data packet.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "H")]
    EnqueueTagDataPacketResponse EnqueueTagDataPacket(EnqueueTagDataPacketRequest request);

    /// <summary>
    /// Forwards the snapshot.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "I")]
    ForwardSnapshotResponse ForwardSnapshot(ForwardSnapshotRequest request);

    /// <summary>
    /// Forwards the snapshot begin.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "J")]
    ForwardSnapshotBeginResponse ForwardSnapshotBegin(ForwardSnapshotBeginRequest request);

    /// <summary>
    /// Forwards the snapshot end.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "K")]
    ForwardSnapshotEndResponse ForwardSnapshotEnd(ForwardSnapshotEndRequest request);

    /// <summary>
    /// Forwards the event snapshot begin.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "JE")]
    ForwardEventSnapshotBeginResponse ForwardEventSnapshotBegin(ForwardEventSnapshotBeginRequest request);

    /// <summary>
    /// Forwards the event snapshot.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "IE")]
    ForwardEventSnapshotResponse ForwardEventSnapshot(ForwardEventSnapshotRequest request);

    /// <summary>
    /// Forwards the event snapshot end.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "KE")]
    ForwardEventSnapshotEndResponse ForwardEventSnapshotEnd(ForwardEventSnapshotEndRequest request);

    /// <summary>
    /// Starts the query.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "L")]
    StartQueryResponse StartQuery(StartQueryRequest request);

    /// <summary>
    /// Starts the event query.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "LE")]
    StartEventQueryResponse StartEventQuery(StartEventQueryRequest request);

    /// <summary>
    /// Gets the next query result buffer.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "M")]
    GetNextQueryResultBufferResponse GetNextQueryResultBuffer(GetNextQueryResultBufferRequest request);

    /// <summary>
    /// Gets the next event query result buffer.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "ME")]
    GetNextEventQueryResultBufferResponse GetNextEventQueryResultBuffer(GetNextEventQueryResultBufferRequest request);

    /// <summary>
    /// Ends the query.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "N")]
    EndQueryResponse EndQuery(EndQueryRequest request);

    /// <summary>
    /// Ends the event query.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "NE")]
    EndEventQueryResponse EndEventQuery(EndEventQueryRequest request);

    /// <summary>
    /// Gets the interface version.
    /// </summary>
    /// <returns>The response.</returns>
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
      Justification = "Backward comptability")]
    [OperationContract(Name = "O")]
    GetInterfaceVersionResponse GetInterfaceVersion();

    /// <summary>
    /// Starts the transaction.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "P")]
    StartTransactionResponse StartTransaction(StartTransactionRequest request);

    /// <summary>
    /// Stores the revision values.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "Q")]
    StoreRevisionValuesResponse StoreRevisionValues(StoreRevisionValuesRequest request);

    /// <summary>
    /// Ends the transaction.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "R")]
    EndTransactionResponse EndTransaction(EndTransactionRequest request);

    /// <summary>
    /// Updates the status.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "S")]
    UpdateStatusResponse UpdateStatus(UpdateStatusRequest request);

    /// <summary>
    /// Updates the event status.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "SE")]
    UpdateEventStatusResponse UpdateEventStatus(UpdateEventStatusRequest request);

    /// <summary>
    /// Adds the tag extended properties.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "T")]
    AddTagExtendedPropertyResponse AddTagExtendedProperties(AddTagExtendedPropertyRequest request);

    /// <summary>
    /// Retrieves the tag extended properties.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "U")]
    RetrieveTagExtendedPropertyResponse RetrieveTagExtendedProperties(RetrieveTagExtendedPropertyRequest request);

    /// <summary>
    /// Deletes the tag extended properties.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "V")]
    DeleteTagExtendedPropertyResponse DeleteTagExtendedProperties(DeleteTagExtendedPropertyRequest request);

    /// <summary>
    /// Gets the tagids by tagname and source.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagids",
      Justification = "Backward comptability")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagname",
      Justification = "Backward comptability")]
    [OperationContract(Name = "W")]
    GetTagidsByTagnameAndSourceResponse GetTagidsByTagnameAndSource(GetTagidsByTagnameAndSourceRequest request);

    /// <summary>
    /// Gets the MHCAP version.
    /// </summary>
    /// <returns>The response.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Mhcap",
      Justification = "Backward comptability")]
    [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
      Justification = "Backward comptability")]
    [OperationContract(Name = "X")]
    GetMhcapVersionResponse GetMhcapVersion();

    /// <summary>
    /// Opens the connection2.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "Y")]
    OpenConnectionResponse2 OpenConnection2(OpenConnectionRequest2 request);

    /// <summary>
    /// Opens the event connection2.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "YE")]
    OpenEventConnectionResponse2 OpenEventConnection2(OpenEventConnectionRequest2 request);

    /// <summary>
    /// Start the search query.
    /// </summary>
    /// <param name="request">The request object</param>
    /// <returns>The response object</returns>
    [OperationContract(Name = "ST")]
    StartTagQueryResponse StartTagQuery(StartTagQueryRequest request);

    /// <summary>
    /// End the search query.
    /// </summary>
    /// <param name="request">The request object</param>
    /// <returns>The response object</returns>
    [OperationContract(Name = "ET")]
    EndTagQueryResponse EndTagQuery(EndTagQueryRequest request);

    /// <summary>
    /// Get the tagname info from server.
    /// </summary>
    /// <param name="request">The request object</param>
    /// <returns>The response object</returns>
    [OperationContract(Name = "QT")]
    QueryTagResponse QueryTag(QueryTagRequest request);

    /// <summary>
    /// Adds the statistics.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "STA")]
    AddStatisticsResponse AddStatistics(AddStatisticsRequest request);

    /// <summary>
    /// Enqueues the tag metadata packet.
    /// </summary>
    /// <param name="request">The request.</param>
    /// <returns>The response.</returns>
    [OperationContract(Name = "G2")]
    EnqueueTagMetadataPacketResponse2 EnqueueTagMetadataPacket2(EnqueueTagMetadataPacketRequest request);


  }
}
