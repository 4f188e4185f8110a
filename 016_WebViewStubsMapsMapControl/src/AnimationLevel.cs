/*
 * Lists the animation levels as an enum with values fixed at 0, 1 and 2.
 */
namespace WebView.Stubs.Maps.MapControl
{
  public enum AnimationLevel
  {
    Full = 0,
    None = 1,
    UserInput = 2
  }
}
