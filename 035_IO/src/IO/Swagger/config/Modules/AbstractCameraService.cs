using System;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Routing;
using Sharpility.Base;
using Sharpility.Util;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;
using Environment = System.Environment;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Abstraction of <see cref="CameraService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractCameraService : CameraService
    {
        /// <summary>
        /// Endpoint GET: /camera
        /// </summary>
        /// <seealso cref="CameraService" />
        /// <remarks>Get the camera configuration</remarks>
        /// <return><c>CameraConfig</c> - the result object.</return>
        protected abstract CameraConfig GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual CameraConfig GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint GET: /camera/default
        /// </summary>
        /// <seealso cref="CameraService" />
        /// <remarks>Get the default camera</remarks>
        /// <return><c>Camera</c> - the result object.</return>
        protected abstract Camera GetDefaultCamera();

        /// <summary>
        /// Returns the default camera from the implementation; the context is not used.
        /// </summary>
        public virtual Camera GetDefaultCamera(NancyContext context)
        {
            return GetDefaultCamera();
        }

        /// <summary>
        /// Endpoint GET: /camera/usbcameras
        /// </summary>
        /// <seealso cref="CameraService" />
        /// <remarks>Get a list of USB cameras</remarks>
        /// <return><c>CameraNames</c> - the result object.</return>
        protected abstract CameraNames GetUsbCameras();

        /// <summary>
        /// Context is dropped; the list of USB cameras comes only from the implementation.
        /// </summary>
        public virtual CameraNames GetUsbCameras(NancyContext context)
        {
            return GetUsbCameras();
        }

        /// <summary>
        /// Endpoint GET: /camera/usbresolutions
        /// </summary>
        /// <seealso cref="CameraService" />
        /// <remarks>Get a list of USB camera resolutions</remarks>
        /// <return><c>CameraResolutions</c> - the result object.</return>
        protected abstract CameraResolutions GetUsbResolutions( string moniker);

        /// <summary>
        /// The moniker is forwarded as given; the module has already rejected null, but an empty
        /// string still gets through.
        /// </summary>
        public virtual CameraResolutions GetUsbResolutions(NancyContext context, string moniker)
        {
            return GetUsbResolutions(moniker);
        }

        /// <summary>
        /// Endpoint POST: /camera
        /// </summary>
        /// <seealso cref="CameraService" />
        /// <remarks>Save the camera configuration</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(CameraConfig body);

        /// <summary>
        /// Relies on the module's null check of the body and adds no validation of its own.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, CameraConfig body)
        {
            return SetConfiguration(body);
        }
    }
}
