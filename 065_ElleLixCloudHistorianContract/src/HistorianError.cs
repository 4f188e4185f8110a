/*
 * Error descriptor that pairs a 64-bit code with a one-byte type. It is nested in
 * TagExtendedPropertyResult.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "HE")]
    public class HistorianError
    {
        [DataMember(Name = "c")]
        public ulong ErrorCode { get; set; }

        [DataMember(Name = "t")]
        public byte ErrorType { get; set; }
    }
}
