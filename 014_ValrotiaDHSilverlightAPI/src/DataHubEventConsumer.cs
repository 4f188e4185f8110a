using System;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
	/// <summary>
	/// Declaration for the DataHubEventConsumer interface used by the DataHub controller.
	/// See Dynamic Helix Control Client API Javadocs for details.
	/// </summary>
	public interface DataHubEventConsumer
	{
		/// <summary>
		/// Used by DataHub controller to notify consumer that a point is updated.
		/// </summary>
		/// <param name="point">The point with the update as a DataHubPoint object.</param>
		void onPointChange(DataHubPoint point);

		/// <summary>
		/// Used by DataHub controller to notify consumer that a point is updated.
		/// </summary>
		/// <param name="point">The point with the update as a DataHubPoint object.</param>
		void onPointEcho(DataHubPoint point);

		/// <summary>
		/// Used by DataHub controller to notify consumer that a registered async message has been sent
		/// from the controller.
		/// </summary>
		/// <param name="arguments">The string array of output register as declared at registration</param>
		void onAsyncMessage(string[] arguments);

		/// <summary>
		/// Used by DataHub controller to notify consumer that the "alive" or heartbeat message was received.
		/// </summary>
		void onAlive();
		/// <summary>
		/// Used by DataHub controller to notify consumer that an executeDataHub call has been successful.
		/// </summary>
		/// <param name="cmd">The command string.</param>
		/// <param name="parms">The parameter string.</param>
		void onSuccess(string cmd, string parms);

		/// <summary>
		/// Used by DataHub controller to notify consumer of execution error returned by the DataHub WebService.
		/// </summary>
		/// <param name="status">The status code</param>
		/// <param name="message">The status message</param>
		/// <param name="cmd">The command as passed to DataHub controller</param>
		/// <param name="parms">The parameters as passed to the DataHub controller.</param>
		void onError(int status, string message, string cmd, string parms);

		/// <summary>
		/// Used by DataHub controller to notify consumer that connection (login) to the DataHub server has been successful.
		/// </summary>
		/// <param name="host">The host address connected to.</param>
		/// <param name="port">The port number connected to.</param>
		void onConnectionSuccess(string host, int port);

		/// <summary>
		/// Used by DataHub controller to notify consumer that the connection (login) to the DataHub server has failed.
		/// </summary>
		/// <param name="host">The host address that failed connection.</param>
		/// <param name="port">The port number that failed connection.</param>
		/// <param name="reason">The reason, if known, for the connection failure.</param>
		/// <param name="isError">true if onError should be called, false if not</param>
		void onConnectionFailure(String host, int port, String reason, bool isError = true);

		/// <summary>
		/// Used by DataHub controller to notify consumer that controller is trying to connect (login) to DataHub server.
		/// </summary>
		/// <param name="host">The host address being connected to.</param>
		/// <param name="port">The port number being connected to.</param>
		void onConnecting(String host, int port);

		/// <summary>
		/// Used by DataHub controller to notify consumer that the status of the Helix Web Service Server has changed.
		/// See getHelixServerState for status definition and codes.
		/// </summary>
		/// <param name="oldstate">Old state</param>
		/// <param name="newstate">New state.</param>
		void onStatusChange(int oldstate, int newstate);
	}
}
