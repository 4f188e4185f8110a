using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Valrotia.DataHub.Security;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface for DataHub security manager to add support for reading configurations from a cloud service configuration file.
    /// </summary>
    public interface ISecurityManagerCloudServiceConfigurationHelper
    {
        /// <summary>
        /// Gets the DataHub service domain name
        /// </summary>
        string ServiceDomain { get; }

        /// <summary>
        /// Gets the host name this DataHub service instance runs on (e.g., <c>HOMESERVER</c>)
        /// </summary>
        string HostName { get; }

        /// <summary>
        /// Gets the DataHub service instance name (e.g., <c>ADMIN.HOMESERVER</c>)
        /// </summary>
        string DataHubInstanceName { get; }

        /// <summary>
        /// Gets the <c>IsDedicated</c> value for this host, if configured
        /// </summary>
        bool? IsDedicatedHost { get; }

        /// <summary>
        /// Gets the <c>IsDedicated</c> value for this instance, if configured
        /// </summary>
        bool? IsDedicatedDataHub { get; }

        /// <summary>
        /// Gets the dedicated organization id, if available (empty GUID otherwise)
        /// </summary>
        Guid DedicatedOrganizationId { get; }

        /// <summary>
        /// Gets the dedicated organization name, if available (empty string otherwise)
        /// </summary>
        string DedicatedOrganizationName { get; }

        /// <summary>
        /// Gets the IsSpecial value for this host, if configured
        /// </summary>
        bool? IsSpecialHost { get; }

        /// <summary>
        /// Gets the IsSpecial value for this instance, if configured
        /// </summary>
        bool? IsSpecialDataHub { get; }

        /// <summary>
        /// Gets a collection of all hosts read from the service configuration file, using <see cref="Valrotia.DataHub.Serialization.Host"/> as the default template
        /// </summary>
        /// <typeparam name="T">Deserializable type representing a host element</typeparam>
        /// <param name="includeSpecial">Flag to request special datahub instances be returned in the <see cref="Valrotia.DataHub.Serialization.Host"/> instances</param>
        /// <returns>Collection of host configurations</returns>
        List<T> GetHosts<T>(bool includeSpecial = false);

        /// <summary>
        /// Gets a collection of all datahubs read from the service configuration file, using <see cref="Valrotia.DataHub.Serialization.DataHub"/> as the deserialization template
        /// </summary>
        /// <typeparam name="T">Deserializable type representing a DataHub element</typeparam>
        /// <param name="hostName">Name of the host to filter the collection, which will only contain DataHubs running on the specific host</param>
        /// <param name="includeSpecial">Flag to request special datahub instances be included in the <see cref="Valrotia.DataHub.Serialization.DataHub"/> collection</param>
        /// <returns>Collection of DataHub configurations</returns>
        List<T> GetDataHubInstances<T>(string hostName = null, bool includeSpecial = false);

        /// <summary>
        /// Gets a collection of all DataHub service configurations read from the service configuration file, using the centralized (non-host dedicated) configuration from <see cref="Valrotia.DataHub.Serialization.ServiceConfiguration"/> as the template, or a composite of that and the host-dedicated configuration from <see cref="Valrotia.DataHub.Serialization.ServiceConfiguration"/>
        /// </summary>
        /// <typeparam name="T">Deserializable type representing a global and/or a per-host service configuration element</typeparam>
        /// <param name="hostName">Name of the host to filter the collection, which will only contain configurations that are either host dedicated, or service centralized</param>
        /// <param name="instanceName">a specific instance name to filter the collection, providing <paramref name="hostName"/> will speed up random access (can be null or empty)</param>
        /// <returns>Collection of service configurations</returns>
        List<T> GetServiceConfigurations<T>(string hostName = null, string instanceName = null);

        /// <summary>
        /// Gets a collection of special DNS entries from service configuration
        /// </summary>
        /// <typeparam name="T">Deserializable type representing a reserved entry element</typeparam>
        /// <returns>Reserved DNS entries</returns>
        List<T> GetReservedDnsEntriesForSpecialDataHubInstances<T>();
    }
}
