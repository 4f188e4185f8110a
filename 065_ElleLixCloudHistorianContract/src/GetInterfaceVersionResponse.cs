/*
 * Returns an unsigned interface version number under key a, as contract GI.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "GI")]
    public class GetInterfaceVersionResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public uint Version { get; set; }
    }
}
