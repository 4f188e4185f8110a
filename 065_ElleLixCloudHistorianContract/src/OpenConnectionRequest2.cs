/*
 * Replaces the Guid and token of OpenConnectionRequest with one opaque ClientInfo byte array, as
 * contract OR2. Its byte layout is not defined by these types.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "OR2")]
    public class OpenConnectionRequest2 : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "a")]
        public byte[] ClientInfo { get; set; }
    }
}
