/*
 * Names one tag and a list of its extended property names. DeleteTagExtendedPropertyRequest sends
 * an array of these. This type inherits nothing, so only these two members are serialized.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    [DataContract(Namespace = "NCH", Name = "DELTEPG")]
    public class DeleteTagExtendedPropertyGroup
    {
        [DataMember(Name = "dtn")]
        public string TagName { get; set; }
        
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Backward comptability")]
        [DataMember(Name = "dpn")]
        public string[] PropertyNames { get; set; }
    }
}
