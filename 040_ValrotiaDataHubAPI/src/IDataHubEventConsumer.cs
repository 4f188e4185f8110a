//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // The base interface for a client adapter
  public interface IDataHubEventConsumer
  {
    /// <summary>
    /// Each callback takes the connector as its first argument, typed only as object.
    /// </summary>
    void onPointChange(object connector, DataPoint point);
    void onPointEcho(object connector, DataPoint point);
    /// <summary>
    /// The arguments arrive as a string array rather than as one message string.
    /// </summary>
    void onAsyncMessage(object connector, string[] arguments);
    void onAlive(object connector);
    void onSuccess(object connector, string cmd, string parms);

    /// <summary>
    /// Failures carry a numeric status along with a command and parameter string, as onSuccess
    /// does.
    /// </summary>
    void onError(object connector, int status, string message, string cmd, string parms);
    void onConnectionSuccess(object connector, string host, int port);
    /// <summary>
    /// Failure reports include the host and port that were tried, plus a reason string.
    /// </summary>
    void onConnectionFailure(object connector, string host, int port, string reason);
    void onConnecting(object connector, string host, int port);
    /// <summary>
    /// Connection states are passed as plain ints.
    /// </summary>
    void onStatusChange(object connector, int oldstate, int newstate);
  }
  //////////////////////////////////////////////////////////////////////
}
