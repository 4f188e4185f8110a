using System;
using System.Collections.Generic;
using Sharpility.Extensions;

namespace IO.Swagger.config.Models
{
    /// <summary>
    /// A connection of the OPC DA client to a server, with its options and selected items.
    /// The fields of the client's copy of this model; the builder sets the ones the service fills.
    /// </summary>
    public sealed class OpcDaServerConnection
    {
        public bool? Enabled { get; set; }
        public string Label { get; set; }
        public string Status { get; set; }
        public string Host { get; set; }
        public string Protocol { get; set; }
        public string ServerId { get; set; }
        public string Domain { get; set; }
        public string Pattern { get; set; }
        public int? UpdateRate { get; set; }
        public int? Flags { get; set; }
        public int? RetryTime { get; set; }
        public int? ReadMethod { get; set; }
        public int? WriteMethod { get; set; }
        public List<string> Filters { get; set; }
        public int? ConnectWait { get; set; }
        public int? ReadyWait { get; set; }
        public bool? IsUseProps { get; set; }
        public bool? IsReadOnly { get; set; }
        public bool? IsSendOnlyGood { get; set; }
        public bool? IsTimestampOverride { get; set; }
        public bool? IsForceDa3 { get; set; }
        public bool? IsNeverDa3 { get; set; }
        public bool? IsZeroFailed { get; set; }
        public bool? IsNeverBrowseTo { get; set; }
        public bool? IsNoInprocServer { get; set; }
        public bool? IsLoadMetadata { get; set; }
        public bool? IsManualSelection { get; set; }
        public bool? IsLoadAllItems { get; set; }
        public List<OpcDaItem> Items { get; set; }

        [Obsolete("Use the Builder pattern to create new instances by calling: 'OpcDaServerConnection.Builder()'")]
        public OpcDaServerConnection() { }

        public static OpcDaServerConnectionBuilder Builder()
        {
            return new OpcDaServerConnectionBuilder();
        }

        public override string ToString()
        {
            return this.PropertiesToString();
        }

        public sealed class OpcDaServerConnectionBuilder
        {
#pragma warning disable 618
            readonly OpcDaServerConnection built = new OpcDaServerConnection();
#pragma warning restore 618

            public OpcDaServerConnectionBuilder Enabled(bool? value)
            {
                built.Enabled = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Label(string value)
            {
                built.Label = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Host(string value)
            {
                built.Host = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Protocol(string value)
            {
                built.Protocol = value;
                return this;
            }

            public OpcDaServerConnectionBuilder ServerId(string value)
            {
                built.ServerId = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Domain(string value)
            {
                built.Domain = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Pattern(string value)
            {
                built.Pattern = value;
                return this;
            }

            public OpcDaServerConnectionBuilder UpdateRate(int? value)
            {
                built.UpdateRate = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Flags(int? value)
            {
                built.Flags = value;
                return this;
            }

            public OpcDaServerConnectionBuilder RetryTime(int? value)
            {
                built.RetryTime = value;
                return this;
            }

            public OpcDaServerConnectionBuilder ReadMethod(int? value)
            {
                built.ReadMethod = value;
                return this;
            }

            public OpcDaServerConnectionBuilder WriteMethod(int? value)
            {
                built.WriteMethod = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Filters(List<string> value)
            {
                built.Filters = value;
                return this;
            }

            public OpcDaServerConnectionBuilder ConnectWait(int? value)
            {
                built.ConnectWait = value;
                return this;
            }

            public OpcDaServerConnectionBuilder ReadyWait(int? value)
            {
                built.ReadyWait = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsUseProps(bool? value)
            {
                built.IsUseProps = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsReadOnly(bool? value)
            {
                built.IsReadOnly = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsSendOnlyGood(bool? value)
            {
                built.IsSendOnlyGood = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsTimestampOverride(bool? value)
            {
                built.IsTimestampOverride = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsZeroFailed(bool? value)
            {
                built.IsZeroFailed = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsNeverBrowseTo(bool? value)
            {
                built.IsNeverBrowseTo = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsNoInprocServer(bool? value)
            {
                built.IsNoInprocServer = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsLoadMetadata(bool? value)
            {
                built.IsLoadMetadata = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsManualSelection(bool? value)
            {
                built.IsManualSelection = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsLoadAllItems(bool? value)
            {
                built.IsLoadAllItems = value;
                return this;
            }

            public OpcDaServerConnectionBuilder Items(List<OpcDaItem> value)
            {
                built.Items = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsForceDa3(bool? value)
            {
                built.IsForceDa3 = value;
                return this;
            }

            public OpcDaServerConnectionBuilder IsNeverDa3(bool? value)
            {
                built.IsNeverDa3 = value;
                return this;
            }

            public OpcDaServerConnection Build()
            {
                return built;
            }
        }
    }
}
