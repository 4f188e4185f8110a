/*
 * Asks for the next result buffer of the event query named by the uint handle under key q.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QNQE")]
    public class GetNextEventQueryResultBufferRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "q")]
        public uint QueryHandle { get; set; }
    }
}
