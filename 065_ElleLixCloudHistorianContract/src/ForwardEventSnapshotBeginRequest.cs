/*
 * Starts an event snapshot transfer with a time window and a ulong total size, as contract JER.
 * EndTime serializes under key a, StarTime under b and TotalSize under c.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "JER")]
    public class ForwardEventSnapshotBeginRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public DateTime EndTime { get; set; }

        [DataMember(Name = "b")]
        public DateTime StarTime { get; set; }

        [DataMember(Name = "c")]
        public ulong TotalSize { get; set; }
    }
}
