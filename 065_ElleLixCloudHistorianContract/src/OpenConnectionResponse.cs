/*
 * Returns the session id as a string under key a, contract OP.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "OP")]
    public class OpenConnectionResponse : ProcessHistorianResponse
    {
        [DataMember(Name = "a")]
        public string SessionId { get; set; }
    }
}
