/*
 * Sends one snapshot chunk with its offset and SnapshotId, as contract SR. SnapshotChunkOffset is
 * a uint, so it reaches at most 4,294,967,295, while TotalSize in ForwardSnapshotBeginRequest is a
 * ulong.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SR")]
    public class ForwardSnapshotRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "a")]
        public byte[] SnapshotChunk { get; set; }

        [DataMember(Name = "b")]
        public uint SnapshotChunkOffset { get; set; }

        [DataMember(Name = "c")]
        public Guid SnapshotId { get; set; }
    }
}
