/*
 * Returns the event Guids listed as missing when the snapshot ends, under key T. If the array is
 * absent from the message, it deserializes as null rather than empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "KEP")]
    public class ForwardEventSnapshotEndResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "T")]
        public Guid[] MissingEventIds { get; set; }
    }
}
