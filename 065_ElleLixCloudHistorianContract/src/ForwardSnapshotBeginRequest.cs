/*
 * Matches ForwardEventSnapshotBeginRequest field for field, with EndTime, StarTime and TotalSize
 * under keys a, b and c, but is serialized as contract SBR.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SBR")]
    public class ForwardSnapshotBeginRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public DateTime EndTime { get; set; }

        [DataMember(Name = "b")]
        public DateTime StarTime { get; set; }

        [DataMember(Name = "c")]
        public ulong TotalSize { get; set; }
    }
}
