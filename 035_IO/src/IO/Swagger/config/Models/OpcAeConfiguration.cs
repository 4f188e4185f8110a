/*
 * Groups OPC AE settings: client and server enable flags, two domain strings, four behaviour flags
 * and a list of client connections. A configuration is assembled through the nested builder, whose
 * setters stage values and whose Build passes them to the private constructor. It can also be
 * created empty with the obsolete constructor and filled through the property setters. With
 * returns a builder preloaded from an instance for making altered copies, and equality, hashing
 * and both operators rest on object identity.
 */
using System;
using Sharpility.Extensions;
using System.Collections.Generic;

namespace IO.Swagger.config.Models
{
    public sealed class OpcAeConfiguration: System.IEquatable<OpcAeConfiguration>
    {
        public bool? EnableClient { get; set; }
        public bool? EnableServer { get; set; }
        public string ServerDomain { get; set; }
        public string ServerDetailDomain { get; set; }
        public bool? AcceptIncompleteAck { get; set; }
        public bool? SendShutdownOnChange { get; set; }
        public bool? AutoRefreshConditions { get; set; }
        public bool? SourceNoArea { get; set; }
        /// <summary>
        /// A null list and an empty list are different states here, and this class never creates a
        /// list itself, so ClientConnections stays null unless one is supplied.
        /// </summary>
        public List<OpcAeServerConnection> ClientConnections { get; set; }

        [Obsolete]
        public OpcAeConfiguration()
        {
        }

        /// <summary>
        /// The list reference is stored as given, so whoever holds that list can still add or
        /// remove connections after construction.
        /// </summary>
        private OpcAeConfiguration(bool? EnableClient, bool? EnableServer, string ServerDomain, string ServerDetailDomain, bool? AcceptIncompleteAck, bool? SendShutdownOnChange, bool? AutoRefreshConditions, bool? SourceNoArea, List<OpcAeServerConnection> ClientConnections)
        {
            this.EnableClient = EnableClient;
            this.EnableServer = EnableServer;
            this.ServerDomain = ServerDomain;
            this.ServerDetailDomain = ServerDetailDomain;
            this.AcceptIncompleteAck = AcceptIncompleteAck;
            this.SendShutdownOnChange = SendShutdownOnChange;
            this.AutoRefreshConditions = AutoRefreshConditions;
            this.SourceNoArea = SourceNoArea;
            this.ClientConnections = ClientConnections;
        }

        public sealed class OpcAeConfigurationBuilder
        {
            private bool? _EnableClient;
            private bool? _EnableServer;
            private string _ServerDomain;
            private string _ServerDetailDomain;
            private bool? _AcceptIncompleteAck;
            private bool? _SendShutdownOnChange;
            private bool? _AutoRefreshConditions;
            private bool? _SourceNoArea;
            private List<OpcAeServerConnection> _ClientConnections;

            internal OpcAeConfigurationBuilder()
            {
                SetupDefaults();
            }

            private void SetupDefaults()
            {
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder EnableClient(bool? value)
            {
                _EnableClient = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder EnableServer(bool? value)
            {
                _EnableServer = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder ServerDomain(string value)
            {
                _ServerDomain = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder ServerDetailDomain(string value)
            {
                _ServerDetailDomain = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder AcceptIncompleteAck(bool? value)
            {
                _AcceptIncompleteAck = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder SendShutdownOnChange(bool? value)
            {
                _SendShutdownOnChange = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder AutoRefreshConditions(bool? value)
            {
                _AutoRefreshConditions = value;
                return this;
            }

            public OpcAeConfiguration.OpcAeConfigurationBuilder SourceNoArea(bool? value)
            {
                _SourceNoArea = value;
                return this;
            }

            /// <summary>
            /// The reference itself is stored, so a later change to the list passed in shows in
            /// every configuration built from this builder.
            /// </summary>
            public OpcAeConfiguration.OpcAeConfigurationBuilder ClientConnections(List<OpcAeServerConnection> value)
            {
                _ClientConnections = value;
                return this;
            }

            /// <summary>
            /// Repeated builds from one builder give distinct configurations that all share one
            /// ClientConnections list.
            /// </summary>
            public OpcAeConfiguration Build()
            {
                Validate();
                return new OpcAeConfiguration(_EnableClient, _EnableServer, _ServerDomain, _ServerDetailDomain, _AcceptIncompleteAck, _SendShutdownOnChange, _AutoRefreshConditions, _SourceNoArea, _ClientConnections);
            }

            private void Validate()
            {
            }
        }

        public static OpcAeConfiguration.OpcAeConfigurationBuilder Builder() => new OpcAeConfiguration.OpcAeConfigurationBuilder();
        /// <summary>
        /// Flag and string values are copied, but the new builder receives the same
        /// ClientConnections list; for example, cfg.With().ServerDomain("X").Build() has its own
        /// ServerDomain, yet adding a connection to either object's list changes both.
        /// </summary>
        public OpcAeConfiguration.OpcAeConfigurationBuilder With() => Builder().EnableClient(EnableClient).EnableServer(EnableServer).ServerDomain(ServerDomain).ServerDetailDomain(ServerDetailDomain).AcceptIncompleteAck(AcceptIncompleteAck).SendShutdownOnChange(SendShutdownOnChange).AutoRefreshConditions(AutoRefreshConditions).SourceNoArea(SourceNoArea).ClientConnections(ClientConnections);

        public override string ToString()
        {
            return this.PropertiesToString(false);
        }

        /// <summary>
        /// Two configurations with equal settings, or even with the same list, compare unequal
        /// unless they are one instance.
        /// </summary>
        public override bool Equals(object obj) => base.Equals(obj);
        public bool Equals(OpcAeConfiguration other) => Equals((object)other);

        /// <summary>
        /// The identity hash matches the reference comparison in Equals.
        /// </summary>
        public override int GetHashCode() => base.GetHashCode();

        public static bool operator ==(OpcAeConfiguration left, OpcAeConfiguration right) => object.Equals(left, right);
        public static bool operator !=(OpcAeConfiguration left, OpcAeConfiguration right) => !object.Equals(left, right);
    }
}
