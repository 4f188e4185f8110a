/*
 * Has the same shape as the event variant, a uint QueryHandle under key q, but uses contract name
 * QNQ.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QNQ")]
    public class GetNextQueryResultBufferRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "q")]
        public uint QueryHandle { get; set; }
    }
}
