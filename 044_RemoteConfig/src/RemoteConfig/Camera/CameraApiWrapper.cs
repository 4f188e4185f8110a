/*
 * Exposes the camera API client through the feature interface for CameraConfig, adding nothing of
 * its own.
 */
using Valrotia.NancyApi.Api;
using Valrotia.NancyApi.Model;

namespace RemoteConfig.Camera
{
   public class CameraApiWrapper : CameraApi, IFeatureApi<CameraConfig>
   {
      public CameraApiWrapper()
      {
      }
   }
}
