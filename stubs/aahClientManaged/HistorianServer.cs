// Stand-in for the historian server (a product of its own, not in this repository): a store
// in memory, known by host name and TCP port, that the stand-in SDK's connections reach in
// process. It can be taken down and brought back to show store-and-forward.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElleLix.Server
{
    /// <summary>One stored value of a tag.</summary>
    internal class StoredValue
    {
        public DateTime Time;
        public double Value;
        public string Text;
        public uint Quality;
    }

    public sealed class HistorianServer : IDisposable
    {
        static readonly Dictionary<string, HistorianServer> Servers = new Dictionary<string, HistorianServer>();

        readonly Dictionary<string, HistorianTag> tags = new Dictionary<string, HistorianTag>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, List<StoredValue>> values = new Dictionary<string, List<StoredValue>>(StringComparer.OrdinalIgnoreCase);

        public string Name { get; private set; }
        public ushort Port { get; private set; }

        /// <summary>False while the server is down: connections cannot reach it.</summary>
        public bool IsRunning { get; set; }

        static string Key(string name, ushort port)
        {
            return name.ToLowerInvariant() + ":" + port;
        }

        /// <summary>Starts a server at the name and port (replacing one that was there).</summary>
        public static HistorianServer Start(string name, ushort port)
        {
            HistorianServer server = new HistorianServer { Name = name, Port = port, IsRunning = true };
            lock (Servers)
                Servers[Key(name, port)] = server;
            return server;
        }

        /// <summary>The running server at the name and port, or null.</summary>
        internal static HistorianServer Find(string name, ushort port)
        {
            HistorianServer server;
            lock (Servers)
                Servers.TryGetValue(Key(name, port), out server);
            return server != null && server.IsRunning ? server : null;
        }

        /// <summary>The tag's definition; one that exists already keeps its values.</summary>
        internal void AddTag(HistorianTag tag)
        {
            lock (this)
            {
                tags[tag.TagName] = tag.Copy();
                if (!values.ContainsKey(tag.TagName))
                    values[tag.TagName] = new List<StoredValue>();
            }
        }

        internal HistorianTag GetTag(string name)
        {
            lock (this)
            {
                HistorianTag tag;
                return tags.TryGetValue(name, out tag) ? tag.Copy() : null;
            }
        }

        /// <summary>Stores a value in time order; a value at a time already stored replaces it.</summary>
        internal void Store(string tagName, StoredValue value)
        {
            lock (this)
            {
                List<StoredValue> list = values[tagName];
                list.RemoveAll(v => v.Time == value.Time);
                int at = list.FindLastIndex(v => v.Time < value.Time) + 1;
                list.Insert(at, value);
            }
        }

        /// <summary>The tag's values in time order (empty for an unknown tag).</summary>
        internal List<StoredValue> Values(string tagName)
        {
            lock (this)
            {
                List<StoredValue> list;
                return values.TryGetValue(tagName, out list) ? list.ToList() : new List<StoredValue>();
            }
        }

        public void Dispose()
        {
            lock (Servers)
            {
                string key = Key(Name, Port);
                HistorianServer server;
                if (Servers.TryGetValue(key, out server) && server == this)
                    Servers.Remove(key);
            }
        }
    }
}
