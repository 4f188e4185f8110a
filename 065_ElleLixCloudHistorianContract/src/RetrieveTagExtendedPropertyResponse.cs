/*
 * Returns TagExtendedPropertyGroup entries under key tepgs, the same key
 * AddTagExtendedPropertyRequest uses for that array type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "RTEPP")]
    public class RetrieveTagExtendedPropertyResponse : ProcessHistorianResponse
    {
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "tepgs")]
        public TagExtendedPropertyGroup[] TagExtendedProperties { get; set; }
    }
}
