/*
 * Names the event snapshot transfer by a SnapshotId of the kind ForwardEventSnapshotBeginResponse
 * returns.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "KER")]
    public class ForwardEventSnapshotEndRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public Guid SnapshotId { get; set; }
    }
}
