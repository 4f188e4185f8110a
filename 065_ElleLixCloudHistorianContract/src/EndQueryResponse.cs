/*
 * Adds no members and is serialized as QER with inherited response data only.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "QER")]
    public class EndQueryResponse : ProcessHistorianResponse
    {
    }
}
