/*
 * Holds the string key that names a media player's media file parameter.
 */
namespace Valrotia.DataHubWebView.Literals.ControlClasses.MediaPlayer {
  public static class Parameters {
    public const string MediaFile = @"MediaFile";
  }
}
