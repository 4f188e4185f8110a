namespace Valrotia.DataHubWebView.Literals.Deployment {
  /// <summary>
  /// This class contains all of the folder names that are used once for explicitly moving
  /// a particular type of content header file from
  /// Shared/[content-type]/[file] or {MyPages]/[file]
  /// Valrotia/[content-type]/[file].
  /// </summary>
  public static class ValrotiaFolderHack {
    /// <summary>
    /// Each folder ends in a slash so a file name can be appended directly, e.g. "Images/" +
    /// "a.png".
    /// </summary>
    public const string ImagesFolder = @"Images/";
    public const string MediaFolder = @"Media/";
    public const string PagesFolder = @"Pages/";
    public const string ValrotiaSubfolder = @"Valrotia/";
  }
}
