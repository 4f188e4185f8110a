/*
 * Returns server information as an opaque byte array under key a, contract OP2. It matches the
 * shape of OpenConnectionRequest2's ClientInfo.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "OP2")]
    public class OpenConnectionResponse2 : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "a")]
        public byte[] ServerInfo { get; set; }
    }
}
