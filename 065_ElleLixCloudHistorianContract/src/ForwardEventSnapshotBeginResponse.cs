/*
 * Returns a SnapshotId Guid, the same kind of identifier that the event snapshot chunk and end
 * requests carry.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "JEP")]
    public class ForwardEventSnapshotBeginResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public Guid SnapshotId { get; set; }
    }
}
