namespace WebView.Stubs.Maps.MapControl.Core
{
  /// <summary>
  /// The kind of map shown, with the zoom levels, headings and pitches it allows.
  /// </summary>
  public class MapMode
  {
    public MapMode()
    {
      ZoomRange = new Range<double>(1, 21);
      HeadingRange = new Range<double>(0, 360);
      PitchRange = new Range<double>(-90, 0);
    }

    public Range<double> ZoomRange { get; protected set; }
    public Range<double> HeadingRange { get; protected set; }
    public Range<double> PitchRange { get; protected set; }
  }

  /// <summary>
  /// A closed range of values.
  /// </summary>
  public class Range<T>
  {
    public Range(T from, T to)
    {
      From = from;
      To = to;
    }

    public T From { get; private set; }
    public T To { get; private set; }
  }
}
