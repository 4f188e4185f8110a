/*
 * Has the same shape as EndEventQueryRequest, a uint QueryHandle under key q, but uses contract
 * name QEQ.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QEQ")]
    public class EndQueryRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "q")]
        public uint QueryHandle { get; set; }
    }
}
