/*
 * Sends one event snapshot chunk with its offset and SnapshotId, as contract IER.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "IER")]
    public class ForwardEventSnapshotRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "a")]
        public byte[] SnapshotChunk { get; set; }

        /// <summary>
        /// The offset is a uint, so it reaches at most 4,294,967,295, while TotalSize in
        /// ForwardEventSnapshotBeginRequest is a ulong.
        /// </summary>
        [DataMember(Name = "b")]
        public uint SnapshotChunkOffset { get; set; }

        [DataMember(Name = "c")]
        public Guid SnapshotId { get; set; }
    }
}
