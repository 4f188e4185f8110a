using System;
using System.Net;
using Valrotia.DataHub.Azure;
using Valrotia.DataHub.Serialization.Azure;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// The Azure security rules of the organization registered with Azure, read and written
    /// through the Azure management service's client (050). The client finds the service in the
    /// hub's setting AzureManagementServerUrl and logs through the manager; an answer other than
    /// OK is logged with its status and reason.
    /// </summary>
    internal partial class SecurityManager : ISecurityManagerAzureManagement, IHttpStatusDataHubLogger
    {
        LormelinAzureManagementClient m_AzureManagementClient;

        LormelinAzureManagementClient AzureManagementClient
        {
            get { return m_AzureManagementClient ?? (m_AzureManagementClient = new LormelinAzureManagementClient(this)); }
        }

        public AzureSecurityRules GetAzureSecurityRules()
        {
            HttpStatusCode status;
            string reason;
            AzureSecurityRules rules = AzureManagementClient.GetAzureSecurityRules(out status, out reason);
            LogAzureStatus("GetAzureSecurityRules", status, reason);
            return rules;
        }

        public bool UpdateAzureSecurityRules(AzureSecurityRules securityRules)
        {
            HttpStatusCode status;
            string reason;
            bool updated = AzureManagementClient.UpdateAzureSecurityRules(securityRules, out status, out reason);
            LogAzureStatus("UpdateAzureSecurityRules", status, reason);
            return updated;
        }

        void LogAzureStatus(string call, HttpStatusCode status, string reason)
        {
            if (status != HttpStatusCode.OK)
                Log(DataHubLogSeverity.Warning, DateTime.Now, call + ": " + reason, status);
        }

        #region IHttpStatusDataHubLogger

        public void Log(string message, bool addPrefix = true)
        {
            LogMessage(DataHubLogSeverity.Info, message);
        }

        public void Log(DataHubLogSeverity severity, string message, bool addPrefix = true)
        {
            LogMessage(severity, message);
        }

        public void Log(DateTime timestamp, string message, HttpStatusCode? httpStatus = null, object data = null, bool addPrefix = true)
        {
            Log(DataHubLogSeverity.Info, timestamp, message, httpStatus, data, addPrefix);
        }

        /// <summary>
        /// The hub stamps its log lines itself; the status and the data follow the message.
        /// </summary>
        public void Log(DataHubLogSeverity severity, DateTime timestamp, string message, HttpStatusCode? httpStatus = null, object data = null, bool addPrefix = true)
        {
            if (httpStatus != null)
                message += string.Format(" ({0} {1})", (int)httpStatus, httpStatus);
            if (data != null)
                message += ": " + data;
            LogMessage(severity, message);
        }

        #endregion
    }
}
