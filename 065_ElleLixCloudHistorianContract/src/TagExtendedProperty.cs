/*
 * One named, typed extended property value for a tag. It also carries optional flags for faceting,
 * search and substring search.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ElleLix.CloudHistorian.Contract
{
    /// <summary>
    /// Value is typed object, so the serializer must be told which runtime types may appear in it.
    /// This attribute adds DateTimeOffset to that set.
    /// </summary>
    [DataContract(Namespace = "NCH", Name = "TEP")]
    [KnownType(typeof(DateTimeOffset))]
    public class TagExtendedProperty
    {
        [DataMember(Name = "pn")]
        public string PropertyName { get; set; }

        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Backward comptability")]
        [DataMember(Name = "pt")]
        public TagExtendedPropertyDataType Type { get; set; }

        [DataMember(Name = "pv")]
        public object Value { get; set; }

        /// <summary>
        /// The three flags are nullable, so an unset flag can travel as no value, which is distinct
        /// from false.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Facetable")]
        [DataMember(Name = "pf")]
        public bool? Facetable { get; set; }

        [DataMember(Name = "ps")]
        public bool? Searchable { get; set; }

        [DataMember(Name = "pss")]
        public bool? SubstringSearchable { get; set; }
    }
}
