using System;
using Valrotia.DataHub.Security.Serialization;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// General interface to access datahub helper methods
    /// </summary>
    /// <remarks>
    /// <para><b>Thread-Safety:</b>  Although implementations of this interface might be thread-safe, callers should guard against
    /// race conditions when coding their own extension(s) that implement this interface.
    /// </para>
    /// </remarks>
    public interface ISecurityManagerHelper : ILogAndMetadataHelper
    {
        /// <summary>
        /// Flag indicating if the security manager is done initializing
        /// </summary>
        bool IsReady { get; }

        /// <summary>
        /// Flag indicating if the security manager service thread is done initializing
        /// </summary>
        bool IsServiceThreadReady { get; }

        /// <summary>
        /// When true, settings come from the cloud service configuration.
        /// </summary>
        bool IsCloudConfiguration { get; }

        // use this event to be notified when the SecurityManagerIsReady changes
        event EventHandler<ServiceAvailabilityEventArgs> AvailabilityChanged;

        /// <summary>
        /// The build version is also what the session handshake puts in its response.
        /// </summary>
        string GetDataHubBuildVersion();

        /// <summary>
        /// Both overloads need the IP address, as session validation does.
        /// </summary>
        IDataHubSessionInfo GetSessionInfo(string sessionId, string ipAddress);
        IDataHubSessionInfo GetSessionInfo(Guid sessionId, string ipAddress);

        // ReSharper disable once InconsistentNaming
        #region Domain/DNS Read-Only Helper Methods

        string GetOrganizationNameByDnsName(string dnsName);

        #endregion

        /// <summary>
        /// Looks the organization up by name.
        /// </summary>
        Organization GetOrganization(string organizationName);

        // instantiates a thread from a string representing a classname, or from a type
        object InstantiateThread(string classname, object arg);
        /// <summary>
        /// The type overload avoids resolving a class name at run time.
        /// </summary>
        object InstantiateThread(Type type, object arg);
        object InstantiateThread(string classname, Type type, object arg);

        /// <summary>
        /// PluginClass and PluginName identify the loaded plugin.
        /// </summary>
        object PluginClass { get; }
        string PluginName { get; }
        

        //returns null if the setting was not found
        //accepted types for the return type are:
        //  string      -> string return type
        //  true, false -> bool return type
        //  [digit]     -> string, int, unsigned int, double return type
        object GetSetting(string name);


        //in the event of a failure, the below methods return 0, 0, string.empty, PointQuality.Faulted, DateTime(1900, 1, 1)
        long ReadPointIntValue(string name);
        /// <summary>
        /// Failure returns 0, not NaN, so a genuine 0 cannot be told apart from a failed read.
        /// </summary>
        double ReadPointDoubleValue(string name);
        string ReadPointStringValue(string name);
        int ReadPointQuality(string name);
        string ReadPointQualityString(string name);
        /// <summary>
        /// Failure returns a fixed 1900-01-01 value, which callers can compare against instead of
        /// testing for null.
        /// </summary>
        DateTime ReadPointTimestamp(string name);
    }
}
