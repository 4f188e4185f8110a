/*
 * Groups the extended properties of one tag under its name. It is used both to add properties and
 * to return them on retrieval.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "TEPG")]
    public class TagExtendedPropertyGroup
    {
        [DataMember(Name = "tn")]
        public string TagName { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "ep")]
        public TagExtendedProperty[] TagExtendedProperties { get; set; }
    }
}
