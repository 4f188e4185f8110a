namespace Valrotia.DataHubWebView.Literals.Deployment {
  /// <summary>
  /// All relative URLs for asp requests.
  /// </summary>
  public static class ServerAspUrls {
    /* Historian */
    public const string HistorianQuery = @"Silverlight/HistorianQuery.asp";
    /// <summary>
    /// The constant name and the file name differ: the path is HistorianLog.asp.
    /// </summary>
    public const string HistorianStartLogging = @"Silverlight/HistorianLog.asp";

    public static class Parameters {
      /// <summary>
      /// Filled with string.Format in placeholder order: organization, user, password.
      /// </summary>
      public const string Permissions = @"organization={0}&user={1}&password={2}";
    }
  }
}
