/*
 * Lists the display names of control categories used to group controls.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class ControlCategories {
    public const string Charts = @"Charts";
    /// <summary>
    /// This value contains spaces, so the stored text differs from the field name, and matching
    /// must use the constant rather than the identifier.
    /// </summary>
    public const string CommonInputControls = @"Common Input Controls";
    public const string Gauges = @"Gauges";
    public const string MediaControls = @"MediaControls";
    public const string Navigation = @"Navigation";
    public const string Notification = @"Notification";
    public const string Shapes = @"Shapes";
    public const string Symbols = @"Symbols";
  }
}
