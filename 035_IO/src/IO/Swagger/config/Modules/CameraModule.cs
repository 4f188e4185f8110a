/*
 * Maps camera endpoints under /config onto the service. Three GETs return the configuration, the
 * default camera and the USB camera list. A fourth GET lists the resolutions for one camera, and
 * POST saves the configuration.
 */
using Nancy;
using Nancy.Security;
using Nancy.ModelBinding;
using IO.Swagger.config.Models;
using Sharpility.Base;
using IO.Swagger.config.Utils;


namespace IO.Swagger.config.Modules {
    /// <summary>
    /// Module for (CameraApi) methods      /// </summary>
    public sealed class CameraModule : NancyModule {
        /// <summary>
        /// Constructor for the CameraModule
        /// </summary>
        /// <param name="service"></param>
        public CameraModule(CameraService service) : base("/config"){

            Get[@"/camera"] = parameters => {
               return service.GetConfiguration(Context);
            };

            Get[@"/camera/default"] = parameters => {
               return service.GetDefaultCamera(Context);
            };

            Get[@"/camera/usbcameras"] = parameters => {
               return service.GetUsbCameras(Context);
            };

            Get[@"/camera/usbresolutions"] = parameters => {
                // Reads moniker from the query string, so
                // /config/camera/usbresolutions?moniker=cam1 yields "cam1". A request without it
                // fails the null check below instead of reaching the service.
                var moniker = Parameters.ValueOf<string>(parameters, Context.Request, "moniker", ParameterType.Query);
                Preconditions.IsNotNull(moniker, "Required parameter: 'moniker' is missing at 'GetUsbResolutions'");

               return service.GetUsbResolutions( Context, moniker);
            };

            Post[@"/camera"] = parameters => {
                // The body bound to CameraConfig is guarded the same way before SetConfiguration
                // runs.
                var body = this.Bind<CameraConfig>();
                Preconditions.IsNotNull(body, "Required parameter: 'body' is missing at 'SetConfiguration'");

               return service.SetConfiguration(Context ,body);
            };
        }
    }
}
