/*
 * Adds no members and is serialized as ETRS with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETRS")]
    public class EndTransactionResponse : ProcessHistorianResponse
    {
    }
}
