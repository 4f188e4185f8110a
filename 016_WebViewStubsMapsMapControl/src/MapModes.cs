using WebView.Stubs.Maps.MapControl.Core;

namespace WebView.Stubs.Maps.MapControl
{
  /// <summary>
  /// Stand-in for the Bing Maps aerial imagery mode, with or without labels.
  /// </summary>
  public class AerialMode : MapMode
  {
    public AerialMode(bool labels)
    {
      Labels = labels;
    }

    public bool Labels { get; set; }
    public bool FadingLabels { get; set; }
  }

  /// <summary>
  /// Stand-in for the Bing Maps road mode.
  /// </summary>
  public class RoadMode : MapMode
  {
  }

  /// <summary>
  /// Stand-in for the Bing Maps credentials: the application key the map is shown under.
  /// </summary>
  public class CredentialsProvider
  {
  }

  public class ApplicationIdCredentialsProvider : CredentialsProvider
  {
    public ApplicationIdCredentialsProvider(string applicationId)
    {
      ApplicationId = applicationId;
    }

    public string ApplicationId { get; set; }
  }
}
