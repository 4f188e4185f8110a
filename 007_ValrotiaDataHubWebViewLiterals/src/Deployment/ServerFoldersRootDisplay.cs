namespace Valrotia.DataHubWebView.Literals.Deployment {
  /// <summary>
  /// All virtual folders shown in the root Display folder of the DataHub Web App server.
  /// </summary>
  public static class ServerFoldersRootDisplay {
    /// <summary>
    /// Starts with a slash, unlike the relative request paths.
    /// </summary>
    public const string ScriptList = @"/Silverlight/Scripts";
  }
}
