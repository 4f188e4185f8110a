/*
 * Carries only inherited ProcessHistorianResponse data, under contract name VP.
 */
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "VP")]
    public class AddHistorianValuesResponse : ProcessHistorianResponse
    {
    }
}
