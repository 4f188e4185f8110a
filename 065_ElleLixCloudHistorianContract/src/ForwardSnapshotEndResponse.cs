/*
 * Returns the tag Guids listed as missing when a snapshot transfer ends, under key T. If the array
 * is absent from the message, it deserializes as null rather than empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "SEP")]
    public class ForwardSnapshotEndResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "T")]
        public Guid[] MissingTagIds { get; set; }
    }
}
