/*
 * Carries the uint QueryHandle under key q. The contract name ETQQ tells it apart from the other
 * end-query requests.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETQQ")]
    public class EndTagQueryRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "q")]
        public uint QueryHandle { get; set; }
    }
}
