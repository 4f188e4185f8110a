/*
 * Request message carrying a batch of HistorianValue samples. It inherits ProcessHistorianRequest
 * and is serialized under contract name VR in namespace NCH, with the array under member key a.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "VR")]
    public class AddHistorianValuesRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Already Released. Cannot change the contract")]
        [DataMember(Name = "v")]
        public HistorianValue[] Values { get; set; }
    }
}
