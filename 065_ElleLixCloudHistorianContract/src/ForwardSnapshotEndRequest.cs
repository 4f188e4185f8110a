/*
 * Names the snapshot transfer by a SnapshotId of the kind ForwardSnapshotBeginResponse returns.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SER")]
    public class ForwardSnapshotEndRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public Guid SnapshotId { get; set; }
    }
}
