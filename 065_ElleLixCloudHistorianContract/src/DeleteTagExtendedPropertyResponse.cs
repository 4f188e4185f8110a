/*
 * Has the same shape as AddTagExtendedPropertyResponse: failed results, a status and an error
 * text. It uses its own member keys dr, ds and dem and the contract name DELTEPRES, so the two
 * responses serialize differently.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "DELTEPRES")]
    public class DeleteTagExtendedPropertyResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "dr")]
        public TagExtendedPropertyResult[] FailedResults { get; set; }

        [DataMember(Name = "ds")]
        public TagExtendedPropertyStatus OperationStatus { get; set; }

        [DataMember(Name = "dem")]
        public string ErrorMessage { get; set; }
    }
}
