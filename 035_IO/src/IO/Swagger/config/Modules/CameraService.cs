/*
 * Declares camera calls: reading and writing the CameraConfig, fetching the default Camera,
 * listing USB camera names, and listing resolutions for one camera.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface CameraService {

         IO.Swagger.config.Models.CameraConfig GetConfiguration(NancyContext context);
        
        IO.Swagger.config.Models.Camera GetDefaultCamera(NancyContext context);
        
        IO.Swagger.config.Models.CameraNames GetUsbCameras(NancyContext context);
        
        /// <summary>
        /// The moniker string selects which USB camera's resolutions are returned.
        /// </summary>
        IO.Swagger.config.Models.CameraResolutions GetUsbResolutions(NancyContext context, string moniker);
        
        IO.Swagger.config.Models.ApiResponse SetConfiguration(NancyContext context, IO.Swagger.config.Models.CameraConfig body);
    } 
}
