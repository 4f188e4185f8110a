/*
 * Identifies the event query to end by the uint handle under key q.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QEQE")]
    public class EndEventQueryRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "q")]
        public uint QueryHandle { get; set; }
    }
}
