using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// An item selected on an OPC DA server connection and the point it maps to.
    /// The fields of the client's copy of this model; the builder sets the ones the service fills.
    /// </summary>
    public sealed class OpcDaItem
    {
        public string ParentLabel { get; set; }
        public int? Flags { get; set; }
        public int? PropId { get; set; }
        public string ItemName { get; set; }
        public bool? WriteTo { get; set; }
        public string PointName { get; set; }
        public List<string> Path { get; set; }

        [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcDaItem.Builder()'")]
        public OpcDaItem() { }

        public static OpcDaItemBuilder Builder()
        {
            return new OpcDaItemBuilder();
        }

        public override string ToString()
        {
            return this.PropertiesToString();
        }

        public sealed class OpcDaItemBuilder
        {
#pragma warning disable 618
            readonly OpcDaItem built = new OpcDaItem();
#pragma warning restore 618

            public OpcDaItemBuilder ParentLabel(string value)
            {
                built.ParentLabel = value;
                return this;
            }

            public OpcDaItemBuilder Flags(int? value)
            {
                built.Flags = value;
                return this;
            }

            public OpcDaItemBuilder PropId(int? value)
            {
                built.PropId = value;
                return this;
            }

            public OpcDaItemBuilder ItemName(string value)
            {
                built.ItemName = value;
                return this;
            }

            public OpcDaItemBuilder Path(List<string> value)
            {
                built.Path = value;
                return this;
            }

            public OpcDaItem Build()
            {
                return built;
            }
        }
    }
}
