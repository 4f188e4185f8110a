using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// General interface to access to datahub messaging methods
    /// </summary>
    /// <remarks>
    /// <para><b>Use Cases:</b>  Senders (e.g., server-side components of the DataHub service, or 3rd-party interfaces) can send
    /// messages to the clients in variety of ways, using either send-to-all semantics, or send only to a specific client type,
    /// organization, user identity, or session.
    /// </para>
    /// <para><b>Usage:</b>  Sender must first connect to a DataHub Service through some mechanism before sending <see cref="Message"/>s.
    /// </para>
    /// <para><b>Thread-safety:</b>  Clients of this class should not assume thread-safety implementation details.  The
    /// <c>ISecurityManagerMessaging</c> interface is instantiated and called on arbitrary threads within the DataHub valet framework.
    /// </para>
    /// </remarks>
    /// <seealso href="ServicesSmis#DataHubMessaging_MessageSendingAndReceiving">Sending and Receiving DataHub service Messages</seealso>
    public interface ISecurityManagerMessaging
    {
        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to all connected clients
        /// </summary>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToAllClients(string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to connected clients, filtered by client types
        /// </summary>
        /// <param name="clientType">
        /// An array of client types to target for delivery  (eg. <c>UnitySDK</c>, <c>BridgeSDK</c>, or <c>TableauWDC</c>)
        /// </param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClientByClientType(string[] clientType, string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to connected clients, filtered by client organization
        /// </summary>
        /// <param name="organization">The organization to target for delivery</param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClientByOrganization(string organization, string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to connected clients, filtered by identity (<b>Organization/User</b>)
        /// </summary>
        /// <param name="identity">Identifying string to target for delivery</param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClientByIdentity(string identity, string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to a connected client, filtered by a specific user
        /// </summary>
        /// <param name="identity">The object representing a user to target for delivery</param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClientByIdentity(IDataHubIdentity identity, string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to a connected client, filtered by session id
        /// </summary>
        /// <param name="sessionId">DataHub session id of the target client</param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClientBySessionId(Guid sessionId, string messageVerb, params string[] arguments);

        /// <summary>
        /// Sends a <see cref="Message"/> in its serializable form to connected clients, filtered according to the given target type
        /// </summary>
        /// <param name="targetType">Kind of target used to filter the delivery</param>
        /// <param name="clientType">An array of client types to target for delivery</param>
        /// <param name="organization">The organization to target for delivery</param>
        /// <param name="identity">The object representing a user to target for delivery</param>
        /// <param name="sessionId">DataHub session id of the target client</param>
        /// <param name="messageVerb">DataHub <see cref="Message.Verb"/> value</param>
        /// <param name="arguments">DataHub <see cref="Message.Arguments"/> array</param>
        void SendMessageToClient(ClientMessageTargetType targetType, string[] clientType, string organization, IDataHubIdentity identity, Guid sessionId, string messageVerb, params string[] arguments);
    }
}
