/*
 * Has the same shape as EnqueueEventDataPacketRequest, raw bytes under key d, but uses contract
 * name MR. The byte layout lies outside this contract.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "MR")]
    public class EnqueueTagMetadataPacketRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "d")]
        public byte[] SerializedBytes { get; set; }
    }
}
