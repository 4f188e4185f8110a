/*
 * Holds the string name of the Symbol control.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class ControlNames {
    public const string Symbol = @"Symbol";
  }
}
