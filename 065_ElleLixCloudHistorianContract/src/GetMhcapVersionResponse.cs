/*
 * Has the same shape as GetInterfaceVersionResponse, a uint Version under key a. On the wire the
 * two responses differ only by contract name: GV here, GI there.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "GV")]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Mhcap", Justification = "Backward comptability")]
    public class GetMhcapVersionResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public uint Version { get; set; }
    }
}
