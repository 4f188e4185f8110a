using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Valrotia.DataHub.Security.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// What the other managers and plugins ask of the security manager: the plugin's settings,
    /// threads and points, sessions, the log and the metadata, and notices to the clients.
    /// </summary>
    internal partial class SecurityManager : ISecurityManagerHelper, ISecurityManagerMessaging, ISecurityManagerWebContent
    {
        readonly ConcurrentDictionary<string, string> m_HostMetadata = new ConcurrentDictionary<string, string>();
        readonly ConcurrentDictionary<string, string> m_DataHubMetadata = new ConcurrentDictionary<string, string>();

        #region ISecurityManagerHelper

        public bool IsCloudConfiguration { get { return ManagerAccessor.IsCloudConfiguration; } }

        public string GetDataHubBuildVersion()
        {
            return VersionHelper.GetDataHubBuildVersion();
        }

        public IDataHubSessionInfo GetSessionInfo(string sessionId, string ipAddress)
        {
            Guid id;
            return Guid.TryParse(sessionId, out id) ? GetSessionInfo(id, ipAddress) : null;
        }

        public IDataHubSessionInfo GetSessionInfo(Guid sessionId, string ipAddress)
        {
            return GetSession(sessionId, ipAddress);
        }

        /// <summary>
        /// A hub that is no cloud configuration serves its one organization, Local, whatever the
        /// name it is reached by.
        /// </summary>
        public string GetOrganizationNameByDnsName(string dnsName)
        {
            return "Local";
        }

        public Organization GetOrganization(string organizationName)
        {
            return SecurityDatabaseQueryInterface.Organization.Get(organizationName);
        }

        public object InstantiateThread(string classname, object arg)
        {
            return Plugin.InstantiateThread(classname, arg);
        }

        public object InstantiateThread(Type type, object arg)
        {
            return Plugin.InstantiateThread(type, arg);
        }

        public object InstantiateThread(string classname, Type type, object arg)
        {
            return type != null ? InstantiateThread(type, arg) : InstantiateThread(classname, arg);
        }

        public object PluginClass { get { return Plugin; } }

        public string PluginName { get { return Plugin.m_PluginName; } }

        public object GetSetting(string name)
        {
            return Plugin.GetSetting(name);
        }

        DataPoint ReadPoint(string name)
        {
            return ServiceThread?.ReadPoints(new[] { name }, false)?.FirstOrDefault();
        }

        public long ReadPointIntValue(string name)
        {
            return ReadPoint(name)?.IntVal ?? 0;
        }

        public double ReadPointDoubleValue(string name)
        {
            return ReadPoint(name)?.DblVal ?? 0;
        }

        public string ReadPointStringValue(string name)
        {
            return ReadPoint(name)?.StrVal ?? string.Empty;
        }

        public int ReadPointQuality(string name)
        {
            return (int)(ReadPoint(name)?.Quality ?? PointQuality.BAD);
        }

        public string ReadPointQualityString(string name)
        {
            return ReadPoint(name)?.getQualityString() ?? PointQuality.BAD.ToString();
        }

        public DateTime ReadPointTimestamp(string name)
        {
            DataPoint point = ReadPoint(name);
            return point != null ? DateTime.FromOADate(point.Timestamp) : new DateTime(1900, 1, 1);
        }

        #endregion

        #region ILogAndMetadataHelper

        public void LogMessage(string message)
        {
            LogMessage(LogLevel.Info, message, true);
        }

        public void LogMessage(DataHubLogSeverity severity, string message)
        {
            LogLevel level;
            switch (severity)
            {
                case DataHubLogSeverity.Error: level = LogLevel.Error; break;
                case DataHubLogSeverity.Warning: level = LogLevel.Warning; break;
                case DataHubLogSeverity.Debug:
                case DataHubLogSeverity.Trace: level = LogLevel.Debug; break;
                default: level = LogLevel.Info; break;
            }
            LogMessage(level, message, true);
        }

        /// <summary>
        /// Significant events go to the hub's log with their category, name and what they concern.
        /// </summary>
        public void InsertSignificantEvent(string eventCategory, string eventName, bool isAudit, string eventData)
        {
            LogMessage(LogLevel.Info, string.Format("{0} {1}.{2}: {3}", isAudit ? "Audit" : "Event", eventCategory, eventName, eventData), true);
        }

        public void InsertSignificantEvent(string eventCategory, string eventName, bool isAudit, string dnsName, IDataHubSessionInfo session, string eventData)
        {
            InsertSignificantEvent(eventCategory, eventName, isAudit, string.Format("{0} [{1}{2}]", eventData, dnsName,
                session?.Principal?.Identity != null ? " " + session.Principal.Identity.FullUserName : null));
        }

        public void InsertSignificantEvent(string eventCategory, string eventName, bool isAudit, Guid? organizationId, IDataHubSessionInfo session, string eventData)
        {
            InsertSignificantEvent(eventCategory, eventName, isAudit, (string)null, session, eventData);
        }

        public void InsertSignificantEvent(string eventCategory, string eventName, bool isAudit, Guid? organizationId, Guid? userId, string eventData)
        {
            InsertSignificantEvent(eventCategory, eventName, isAudit, eventData);
        }

        public void UpsertHostMetadata(string key, string value)
        {
            m_HostMetadata[key] = value;
        }

        public void DeleteHostMetadataByPrefix(string prefix)
        {
            DeleteByPrefix(m_HostMetadata, prefix);
        }

        static void DeleteByPrefix(ConcurrentDictionary<string, string> metadata, string prefix)
        {
            string removed;
            foreach (string key in metadata.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)))
                metadata.TryRemove(key, out removed);
        }

        public void UpsertDataHubMetadata(string key, string value)
        {
            m_DataHubMetadata[key] = value;
        }

        public void DeleteDataHubMetadataByPrefix(string prefix)
        {
            DeleteByPrefix(m_DataHubMetadata, prefix);
        }

        public void WriteHealthMonitorPoint(string name, object value)
        {
            ManagerAccessor.HealthMonitor?.WritePoint(name, value);
        }

        #endregion

        #region ISecurityManagerMessaging

        public void SendMessageToAllClients(string messageVerb, params string[] arguments)
        {
            SendMessageToClient(ClientMessageTargetType.All, null, null, null, Guid.Empty, messageVerb, arguments);
        }

        public void SendMessageToClientByClientType(string[] clientType, string messageVerb, params string[] arguments)
        {
            SendMessageToClient(ClientMessageTargetType.ClientType, clientType, null, null, Guid.Empty, messageVerb, arguments);
        }

        public void SendMessageToClientByOrganization(string organization, string messageVerb, params string[] arguments)
        {
            SendMessageToClient(ClientMessageTargetType.Organization, null, organization, null, Guid.Empty, messageVerb, arguments);
        }

        public void SendMessageToClientByIdentity(string identity, string messageVerb, params string[] arguments)
        {
            SendMessageToClientByIdentity(CreateDataHubIdentity(identity), messageVerb, arguments);
        }

        public void SendMessageToClientByIdentity(IDataHubIdentity identity, string messageVerb, params string[] arguments)
        {
            SendMessageToClient(ClientMessageTargetType.Identity, null, null, identity, Guid.Empty, messageVerb, arguments);
        }

        public void SendMessageToClientBySessionId(Guid sessionId, string messageVerb, params string[] arguments)
        {
            SendMessageToClient(ClientMessageTargetType.Session, null, null, null, sessionId, messageVerb, arguments);
        }

        /// <summary>
        /// The message goes to the open sessions the target selects. The clients' connections are
        /// the hub's own; here the message is written to the log against those sessions.
        /// </summary>
        public void SendMessageToClient(ClientMessageTargetType targetType, string[] clientType, string organization, IDataHubIdentity identity, Guid sessionId, string messageVerb, params string[] arguments)
        {
            var targets = m_Sessions.Values.Where(s => s.SessionStatus == SessionStatus.Open).Where(s =>
                targetType == ClientMessageTargetType.Session ? s.SessionId == sessionId
                : targetType == ClientMessageTargetType.Organization ? string.Equals(s.Principal.Identity.OrganizationName, organization, StringComparison.InvariantCultureIgnoreCase)
                : targetType == ClientMessageTargetType.Identity ? identity != null && string.Equals(s.Principal.Identity.FullUserName, identity.FullUserName, StringComparison.InvariantCultureIgnoreCase)
                : targetType == ClientMessageTargetType.ClientType ? clientType != null && clientType.Contains(s.SessionName)
                : true).ToList();
            LogMessage(LogLevel.Debug, string.Format("Client message ({0} {1}) to {2} session{3}", messageVerb,
                string.Join(" ", arguments ?? new string[0]), targets.Count, targets.Count == 1 ? "" : "s"));
        }

        #endregion

        #region ISecurityManagerWebContent

        /// <summary>
        /// Tells the WebView clients that a content file changed.
        /// </summary>
        public void WebServerContentFileChanged(WebServerFileContentType contentType, FileInfo fileInfo, ContentFileChangedType changeType, string eventArgs = null)
        {
            SendMessageToClientByClientType(new[] { "WebView Client", "WebView Client (mobile)" }, "EventNotification",
                "WebContentChanged", contentType.ToString(), PathHelper.GetWebPathFromFilePath(fileInfo?.FullName), changeType.ToString(), eventArgs);
        }

        #endregion
    }
}
