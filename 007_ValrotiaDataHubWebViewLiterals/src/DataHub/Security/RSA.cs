/*
 * Sets the RSA cipher strength and the key-exchange timing: a check every 1000 ms and an exception
 * timeout of 30 seconds.
 */
namespace Valrotia.DataHubWebView.Literals.DataHub.Security {
  public static class RSA {
    public const int CipherStrength = 2048;
    public const int KeyExchangeCheckTimerCallbackInMilliseconds = 1000;
    public const int KeyExchangeCheckExceptionTimeoutInSeconds = 30;
  }
}
