// Stand-in for the connection class of the historian client SDK (namespace ElleLix; not
// served): open and close a connection, define tags, send values streamed (through a
// store-and-forward buffer kept in memory, delivered while the server can be reached) or
// non-streamed (at once), report connection and store status, and create queries. A connection
// by host name reaches the in-process historian server stand-in (ElleLix.Server); a
// connection-key (cloud) connection posts its values over HTTP to the base URL given as its
// server name, with the key as its authorization.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using ElleLix.Server;
using Newtonsoft.Json;

namespace ElleLix
{
    public class HistorianAccess
    {
        /// <summary>How often waiting values are offered to the server.</summary>
        const int ForwardIntervalMs = 200;

        readonly object sync = new object();
        /// <summary>Held while a tick of the forwarder delivers.</summary>
        readonly object forwarding = new object();
        readonly Dictionary<uint, HistorianTag> tagsByKey = new Dictionary<uint, HistorianTag>();
        readonly Dictionary<string, HistorianTag> tagsByName = new Dictionary<string, HistorianTag>(StringComparer.OrdinalIgnoreCase);
        readonly List<HistorianDataValue> storeForward = new List<HistorianDataValue>();
        HistorianConnectionArgs args;
        Uri cloudUrl;
        bool open;
        bool storageOpen;
        bool cloudReached;
        Timer forwarder;

        static HistorianAccessError Error(HistorianAccessError.ErrorTypeValue type, string description)
        {
            return new HistorianAccessError(type, description);
        }

        /// <summary>
        /// Opens the connection and its store-and-forward buffer. The server need not be reachable
        /// yet; only a server address that cannot name a server is refused.
        /// </summary>
        public bool OpenConnection(HistorianConnectionArgs connectionArgs, out HistorianAccessError error)
        {
            error = null;
            Uri url = null;
            if (connectionArgs.IsKeyConnection)
            {
                if (string.IsNullOrEmpty(connectionArgs.ConnectionKey))
                {
                    error = Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "No connection key given");
                    return false;
                }
                if (!Uri.TryCreate(connectionArgs.ServerName ?? "", UriKind.Absolute, out url) || (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps))
                {
                    error = Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "Invalid service address: " + connectionArgs.ServerName);
                    return false;
                }
            }
            else if (string.IsNullOrEmpty(connectionArgs.ServerName) || Uri.CheckHostName(connectionArgs.ServerName) == UriHostNameType.Unknown || connectionArgs.TcpPort == 0)
            {
                error = Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "Invalid server address: " + connectionArgs.ServerName + ":" + connectionArgs.TcpPort);
                return false;
            }
            lock (sync)
            {
                args = connectionArgs;
                cloudUrl = url;
                open = true;
                storageOpen = true;
                if (forwarder == null)
                    forwarder = new Timer(state => Forward(), null, ForwardIntervalMs, ForwardIntervalMs);
            }
            return true;
        }

        public bool CloseStorageConnection(ref HistorianAccessError error)
        {
            lock (sync)
                storageOpen = false;
            return true;
        }

        /// <summary>Closes the connection; values still waiting stay in the store.</summary>
        public bool CloseConnection(out HistorianAccessError error)
        {
            error = null;
            lock (sync)
            {
                open = false;
                storageOpen = false;
                if (forwarder != null)
                    forwarder.Dispose();
                forwarder = null;
            }
            return true;
        }

        /// <summary>The server stand-in this connection reaches now, or null.</summary>
        HistorianServer ReachableServer()
        {
            return open && cloudUrl == null ? HistorianServer.Find(args.ServerName, args.TcpPort) : null;
        }

        bool ServerReachable()
        {
            return cloudUrl != null ? open && cloudReached : ReachableServer() != null;
        }

        public bool GetConnectionStatus(ref HistorianConnectionStatus status)
        {
            if (status == null)
                status = new HistorianConnectionStatus();
            lock (sync)
            {
                status.ConnectedToServer = ServerReachable();
                status.ConnectedToServerStorage = status.ConnectedToServer && storageOpen;
                status.ConnectedToStoreForward = open;
            }
            return true;
        }

        public bool GetStoreForwardStatus(ref HistorianStoreForwardStatus status)
        {
            if (status == null)
                status = new HistorianStoreForwardStatus();
            lock (sync)
            {
                status.Length = (uint)storeForward.Count;
                status.Storing = storeForward.Count > 0;
            }
            return true;
        }

        bool CanWrite(out HistorianAccessError error)
        {
            error = null;
            if (!open)
                error = Error(HistorianAccessError.ErrorTypeValue.NotConnected, "The connection is not open");
            else if (args.ReadOnly)
                error = Error(HistorianAccessError.ErrorTypeValue.ReadOnly, "The connection is read-only");
            return error == null;
        }

        /// <summary>
        /// Defines a tag on this connection (the server learns it with its first values); a tag of
        /// a name already defined keeps its key.
        /// </summary>
        public bool AddTag(HistorianTag tag, out uint tagKey, out HistorianAccessError error)
        {
            tagKey = 0;
            lock (sync)
            {
                if (!CanWrite(out error))
                    return false;
                HistorianTag known;
                tagKey = tagsByName.TryGetValue(tag.TagName, out known) ? known.TagKey : (uint)tagsByKey.Count + 1;
                HistorianTag copy = tag.Copy();
                copy.TagKey = tagKey;
                tagsByKey[tagKey] = copy;
                tagsByName[copy.TagName] = copy;
            }
            return true;
        }

        /// <summary>
        /// A tag by name: one this connection defined, else (unless cached only) the server's.
        /// </summary>
        public bool GetTagInfoByName(string tagName, bool cached, out HistorianTag tag, out HistorianAccessError error)
        {
            error = null;
            lock (sync)
            {
                HistorianTag known;
                tag = tagsByName.TryGetValue(tagName, out known) ? known.Copy() : null;
                if (tag == null && !cached)
                {
                    HistorianServer server = ReachableServer();
                    tag = server?.GetTag(tagName);
                }
            }
            if (tag == null)
                error = Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "Unknown tag: " + tagName);
            return tag != null;
        }

        public bool GetTagStatusByName(ref HistorianTagStatus status)
        {
            lock (sync)
                status.ErrorOccurred = !tagsByName.ContainsKey(status.TagName ?? "");
            status.Error = status.ErrorOccurred ? Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "Unknown tag: " + status.TagName) : null;
            return !status.ErrorOccurred;
        }

        bool KnownTag(HistorianDataValue value, out HistorianAccessError error)
        {
            error = tagsByKey.ContainsKey(value.TagKey) ? null : Error(HistorianAccessError.ErrorTypeValue.InvalidArgument, "Unknown tag key: " + value.TagKey);
            return error == null;
        }

        /// <summary>Puts a value in the store-and-forward buffer, from which it goes to the server.</summary>
        public bool AddStreamedValue(HistorianDataValue value, out HistorianAccessError error)
        {
            lock (sync)
            {
                if (!CanWrite(out error) || !KnownTag(value, out error))
                    return false;
                storeForward.Add(value.Copy());
            }
            return true;
        }

        public HistorianDataValueList CreateHistorianDataValueList(HistorianDataCategory category)
        {
            return new HistorianDataValueList(category);
        }

        /// <summary>Sends a list of values to the server at once; they are not stored on failure.</summary>
        public bool SendValues(HistorianDataValueList list, out HistorianAccessError error)
        {
            List<HistorianDataValue> values;
            lock (sync)
            {
                if (!CanWrite(out error))
                    return false;
                values = list.Values.ToList();
                foreach (HistorianDataValue value in values)
                    if (!KnownTag(value, out error))
                        return false;
            }
            if (!Deliver(values))
            {
                error = Error(HistorianAccessError.ErrorTypeValue.NotConnected, "The server cannot be reached");
                return false;
            }
            list.Values.Clear();
            return true;
        }

        /// <summary>
        /// Offers the waiting values to the server; those it took leave the store. A tick that comes
        /// while the one before still delivers is skipped: it would send the same values again.
        /// </summary>
        void Forward()
        {
            if (!Monitor.TryEnter(forwarding))
                return;
            List<HistorianDataValue> waiting;
            lock (sync)
                waiting = storeForward.ToList();
            if (waiting.Count > 0 && Deliver(waiting))
            {
                lock (sync)
                    storeForward.RemoveRange(0, waiting.Count);
            }
            Monitor.Exit(forwarding);
        }

        bool Deliver(List<HistorianDataValue> values)
        {
            if (cloudUrl != null)
                return Post(values);
            HistorianServer server;
            List<KeyValuePair<HistorianTag, HistorianDataValue>> tagged;
            lock (sync)
            {
                server = ReachableServer();
                tagged = values.Select(v => new KeyValuePair<HistorianTag, HistorianDataValue>(tagsByKey[v.TagKey], v)).ToList();
            }
            if (server == null)
                return false;
            foreach (KeyValuePair<HistorianTag, HistorianDataValue> pair in tagged)
            {
                if (server.GetTag(pair.Key.TagName) == null)
                    server.AddTag(pair.Key);
                server.Store(pair.Key.TagName, new StoredValue { Time = pair.Value.StartDateTime.ToUniversalTime(), Value = pair.Value.Value, Text = pair.Value.StringValue, Quality = pair.Value.OpcQuality });
            }
            return true;
        }

        /// <summary>Posts values to the cloud service's process values, authorized by the connection key.</summary>
        bool Post(List<HistorianDataValue> values)
        {
            object body;
            string url;
            string key;
            lock (sync)
            {
                body = new
                {
                    value = values.Select(v => new
                    {
                        TagName = tagsByKey[v.TagKey].TagName,
                        DateTime = v.StartDateTime.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture),
                        Value = v.StringValue == null ? (double?)v.Value : null,
                        Text = v.StringValue,
                        OpcQuality = v.OpcQuality
                    })
                };
                url = new Uri(cloudUrl, "apis/Historian/v2/ProcessValues").ToString();
                key = args.ConnectionKey;
            }
            bool reached;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.Authorization] = key;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Encoding = Encoding.UTF8;
                    client.UploadString(url, "POST", JsonConvert.SerializeObject(body));
                }
                reached = true;
            }
            catch (WebException)
            {
                reached = false;
            }
            lock (sync)
                cloudReached = reached;
            return reached;
        }

        public HistoryQuery CreateHistoryQuery()
        {
            return new HistoryQuery(this);
        }

        public AnalogSummaryQuery CreateAnalogSummaryQuery()
        {
            return new AnalogSummaryQuery(this);
        }

        /// <summary>The server a query reads, or null with the reason.</summary>
        internal HistorianServer QueryServer(out HistorianAccessError error)
        {
            HistorianServer server;
            lock (sync)
                server = ReachableServer();
            error = server == null ? Error(HistorianAccessError.ErrorTypeValue.NotConnected, "No server to query can be reached") : null;
            return server;
        }
    }
}
