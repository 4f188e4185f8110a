using System;
using Valrotia.DataHub.Security;

namespace Valrotia.DataHub {
    public interface ILogAndMetadataHelper {
        // inserts into Application Error Log
        void LogMessage( string message );
        /// <summary>
        /// Overload that sets the severity; the overload above it takes none.
        /// </summary>
        void LogMessage( DataHubLogSeverity severity, string message );

        // inserts into Significant Event Log
        void InsertSignificantEvent( string eventCategory, string eventName, bool isAudit, string eventData );
        /// <summary>
        /// Overloads differ by how the tenant is identified: by DNS name, organization id, or
        /// organization and user ids.
        /// </summary>
        void InsertSignificantEvent( string eventCategory, string eventName, bool isAudit, string dnsName, IDataHubSessionInfo session, string eventData );
        void InsertSignificantEvent( string eventCategory, string eventName, bool isAudit, Guid? organizationId, IDataHubSessionInfo session, string eventData );
        void InsertSignificantEvent( string eventCategory, string eventName, bool isAudit, Guid? organizationId, Guid? userId, string eventData );

        // inserts into Host Metadata
        void UpsertHostMetadata( string key, string value );

        // deletes from Host Metadata
        void DeleteHostMetadataByPrefix( string prefix );

        // inserts into DataHub Metadata
        void UpsertDataHubMetadata( string key, string value );

        // deletes from DataHub Metadata
        void DeleteDataHubMetadataByPrefix( string prefix );

        // Write data point to health montior
        void WriteHealthMonitorPoint( string name, object value );
    }
}
