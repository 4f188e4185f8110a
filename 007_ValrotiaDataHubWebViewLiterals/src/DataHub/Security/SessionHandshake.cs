/*
 * Holds a fixed handshake test string and the names of the two custom HTTP headers that carry a
 * session ID and a security token.
 */
namespace Valrotia.DataHubWebView.Literals.DataHub.Security {
  public static class SessionHandshake {
    public const string TestData = @"Hello World!";

    public static class HttpHeaders {
      public const string SessionId = @"X-Session-ID";
      public const string SecurityToken = @"X-Security-Token";
	  }
  }
}
