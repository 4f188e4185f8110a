//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // The current state of a client-side connection object
  public enum DataHubConnectionStatus
  {
    /// <summary>
    /// Disconnected is the disabled state, distinct from RetryWait, which still intends to
    /// reconnect.
    /// </summary>
    Idle, // initialized, but not configured
    Connecting, // actively attempting to connect
    Connected, // connected and authenticated and ready for use
    RetryWait, // waiting between retry attempts
    Disconnected// disabled
  }
  //////////////////////////////////////////////////////////////////////
}
