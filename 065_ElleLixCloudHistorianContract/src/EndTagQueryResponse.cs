/*
 * Adds no members and is serialized as ETQR with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "ETQR")]
    public class EndTagQueryResponse : ProcessHistorianResponse
    {
    }
}
