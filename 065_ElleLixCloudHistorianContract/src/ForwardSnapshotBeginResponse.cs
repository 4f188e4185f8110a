/*
 * Returns the SnapshotId Guid that ForwardSnapshotRequest and ForwardSnapshotEndRequest also
 * carry.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SBP")]
    public class ForwardSnapshotBeginResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public Guid SnapshotId { get; set; }
    }
}
