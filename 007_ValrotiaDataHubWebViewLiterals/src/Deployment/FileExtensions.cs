/*
 * Holds file extensions with no leading dot, "png" rather than ".png". Icons, images and cursors
 * share png, and controls, pages and configs share xml.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment {
  public static class FileExtensions {
    public const string IconFileExt = @"png";
    public const string ImageFileExt = @"png";
    public const string CursorFileExt = @"png";
    public const string ControlFileExt = @"xml";
    public const string PageFileExt = @"xml";
    public const string ConfigFileExt = @"xml";
    public const string ScriptFileExt = @"ss";
    public const string BackupSuffix = @"~";
  }
}
