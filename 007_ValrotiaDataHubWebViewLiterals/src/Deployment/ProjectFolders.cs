/*
 * Gives resource paths in the "/assembly;component/path" form inside the DataHubWebView assembly
 * for dialogs, icons, images and cursors, each with no trailing slash.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class ProjectFolders {
    public const string DialogsFolder = @"/DataHubWebView;component/Dialogs";
    public const string IconsFolder = @"/DataHubWebView;component/Icons";
    public const string ImagesFolder = @"/DataHubWebView;component/Images";
    public const string CursorFolder = @"/DataHubWebView;component/Cursors";
  }
}
