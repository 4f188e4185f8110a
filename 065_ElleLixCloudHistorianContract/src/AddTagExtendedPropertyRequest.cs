/*
 * Request carrying extended properties grouped per tag as TagExtendedPropertyGroup entries. It is
 * serialized under contract name TEPREQ, with the array under member key tepgs.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "TEPREQ")]
    public class AddTagExtendedPropertyRequest : ProcessHistorianRequest
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "tepgs")]
        public TagExtendedPropertyGroup[] TagExtendedPropertyGroups { get; set; }
    }
}
