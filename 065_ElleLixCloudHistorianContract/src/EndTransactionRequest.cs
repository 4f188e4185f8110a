/*
 * Carries a transaction Guid and a Commit flag. If the flag is omitted from the message, it
 * deserializes as false.
 */
using System;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETQ")]
    public class EndTransactionRequest : ProcessHistorianRequest
    {
        [DataMember(Name = "a")]
        public Guid TransactionId { get; set; }

        [DataMember(Name = "b")]
        public bool Commit { get; set; }
    }
}
