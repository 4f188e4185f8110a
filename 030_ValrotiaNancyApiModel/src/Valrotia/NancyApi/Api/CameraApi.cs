using System.Threading.Tasks;
using RestSharp;
using Valrotia.NancyApi.Client;
using Valrotia.NancyApi.Model;

namespace Valrotia.NancyApi.Api
{
    /// <summary>
    /// The camera configuration, the default camera and the USB cameras and their resolutions (config/camera).
    /// </summary>
    public class CameraApi : ConfigurationApi<CameraConfig>
    {
        public CameraApi() : this((Configuration)null)
        {
        }

        public CameraApi(string basePath) : base("camera", basePath)
        {
        }

        public CameraApi(Configuration configuration) : base("camera", configuration)
        {
        }

        public async Task<Camera> GetDefaultCameraAsync()
        {
            return (await CallAsync<Camera>("GetDefaultCamera", Method.GET, "camera/default")).Data;
        }

        public async Task<CameraNames> GetUsbCamerasAsync()
        {
            return (await CallAsync<CameraNames>("GetUsbCameras", Method.GET, "camera/usbcameras")).Data;
        }

        public async Task<CameraResolutions> GetUsbResolutionsAsync(string moniker)
        {
            return (await CallAsync<CameraResolutions>("GetUsbResolutions", Method.GET, "camera/usbresolutions", null, Query("moniker", moniker))).Data;
        }
    }
}
