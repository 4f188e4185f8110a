using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// The OPC DA plugin's configuration: server and client switches and the server connections.
    /// The fields of the client's copy of this model; the builder sets the ones the service fills.
    /// </summary>
    public sealed class OpcDaConfiguration
    {
        public bool? Enabled { get; set; }
        public bool? AutoStart { get; set; }
        public bool? EnableServer { get; set; }
        public bool? EnableClient { get; set; }
        public bool? MinimumSecurity { get; set; }
        public bool? AllowVtEmptyDa2 { get; set; }
        public bool? AllowVtEmptyDa3 { get; set; }
        public bool? AllowVtEmpty64Bit { get; set; }
        public bool? AllowDynamicItems { get; set; }
        public bool? DoNotAdjustRegistry { get; set; }
        public List<OpcDaServerConnection> OpcServerConnections { get; set; }

        [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcDaConfiguration.Builder()'")]
        public OpcDaConfiguration() { }

        public static OpcDaConfigurationBuilder Builder()
        {
            return new OpcDaConfigurationBuilder();
        }

        public override string ToString()
        {
            return this.PropertiesToString();
        }

        public sealed class OpcDaConfigurationBuilder
        {
#pragma warning disable 618
            readonly OpcDaConfiguration built = new OpcDaConfiguration();
#pragma warning restore 618

            public OpcDaConfigurationBuilder Enabled(bool? value)
            {
                built.Enabled = value;
                return this;
            }

            public OpcDaConfigurationBuilder AutoStart(bool? value)
            {
                built.AutoStart = value;
                return this;
            }

            public OpcDaConfigurationBuilder EnableServer(bool? value)
            {
                built.EnableServer = value;
                return this;
            }

            public OpcDaConfigurationBuilder EnableClient(bool? value)
            {
                built.EnableClient = value;
                return this;
            }

            public OpcDaConfigurationBuilder MinimumSecurity(bool? value)
            {
                built.MinimumSecurity = value;
                return this;
            }

            public OpcDaConfigurationBuilder AllowDynamicItems(bool? value)
            {
                built.AllowDynamicItems = value;
                return this;
            }

            public OpcDaConfigurationBuilder DoNotAdjustRegistry(bool? value)
            {
                built.DoNotAdjustRegistry = value;
                return this;
            }

            public OpcDaConfigurationBuilder OpcServerConnections(List<OpcDaServerConnection> value)
            {
                built.OpcServerConnections = value;
                return this;
            }

            public OpcDaConfigurationBuilder AllowVtEmptyDa2(bool? value)
            {
                built.AllowVtEmptyDa2 = value;
                return this;
            }

            public OpcDaConfigurationBuilder AllowVtEmptyDa3(bool? value)
            {
                built.AllowVtEmptyDa3 = value;
                return this;
            }

            public OpcDaConfigurationBuilder AllowVtEmpty64Bit(bool? value)
            {
                built.AllowVtEmpty64Bit = value;
                return this;
            }

            public OpcDaConfiguration Build()
            {
                return built;
            }
        }
    }
}
