/*
 * Carries an already serialized event packet as raw bytes under key d. The contract does not
 * describe the byte layout, so both ends must agree on it separately.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "HEDR")]
    public class EnqueueEventDataPacketRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "d")]
        public byte[] SerializedBytes { get; set; }
    }
}
