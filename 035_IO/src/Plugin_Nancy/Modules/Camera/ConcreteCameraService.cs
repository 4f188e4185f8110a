using Nancy;
using System.IO;
using System.Linq;

using IO.Swagger.config.Modules;
using IO.Swagger.config.Models;

namespace Plugin_Nancy.Modules.Camera
{
    #region Camera Service
    /// <summary>
    /// This class supports the CameraApi, by providing access to the camera plugin configuration
    /// and to the USB cameras enumerated by DirectShow.  See Camera support plugin.
    /// </summary>
    internal class ConcreteCameraService : CameraService
    {
        #region Private fields
        private readonly string PluginClassName = "Camera";
        #endregion
        /// <summary>
        /// Constructor, for the camera service
        /// </summary>
        public ConcreteCameraService()
        {
        }
        /// <summary>
        /// The running camera plugin's own settings file, as the hub named it for the plugin: the
        /// file it reads again on reload. Null when the plugin does not run.
        /// </summary>
        private string ConfigFileName
        {
            get
            {
                var plugin = Plugin_Camera.CameraMain.Current;
                return plugin == null ? null : Path.Combine(plugin.m_InstallDir, plugin.m_ConfigFile);
            }
        }
        /// <summary>
        /// Get the Camera Plugin Configuration
        /// </summary>
        /// @param context of the Nancy access
        /// <returns>CameraConfig - configuration object, or null if the camera plugin is not loaded</returns>
        public CameraConfig GetConfiguration(NancyContext context)
        {
            // Null is returned, not a default, when the camera plugin is not loaded in this
            // process or has no running instance.
            CameraConfig config = null;

            // First, determine if this service can know the camera configuration
            if ((ConcreteHelper.IsProcessModuleLoaded("plugin_Camera.dll") == true) && (Plugin_Camera.CameraMain.Current != null))
            {
                // Set Defaults
                config = CameraConfig.Builder()
                    .Cameras(new System.Collections.Generic.List<IO.Swagger.config.Models.Camera>())
                    .IsEnabled(false)
                    .Build();

                // Read Settings from Config File
                if (File.Exists(this.ConfigFileName))
                {
                    // The server model is copied onto the client model by matching members, so a
                    // renamed field on either side silently stops being carried over.
                    Plugin_Camera.Configuration.CameraConfig readConfig = ConcreteHelper.ReadConfigFile<Plugin_Camera.Configuration.CameraConfig>(this.ConfigFileName);
                    // Transfer the server side camera config to the client side camera config
                    ConcreteHelper.CopySimilarTypes(config, readConfig);
                    // Need to go down two levels
                    // The property control type (range/enumset/set) is lost in the copy
                    // The enabled value is also missed, so that needs explicit handling
                    foreach (var sCamera in readConfig.Cameras)
                    {
                        // Create defaults, then overlay the camera defaults, and finally the properties
                        sCamera.AddDefaultProperties();
                        // Properties are copied one by one because the bulk copy does not carry
                        // nested lists or the property kind.
                        var cCamera = IO.Swagger.config.Models.Camera.Builder()
                            .Properties(new System.Collections.Generic.List<CameraProperty>())
                            .Build();
                        ConcreteHelper.CopySimilarTypes(cCamera, sCamera);
                        foreach (var sProperty in sCamera.Properties)
                        {
                            var cProperty = CameraProperty.Builder().Build();
                            ConcreteHelper.CopySimilarTypes(cProperty, sProperty);
                            // Note the special copy to express the new issettable boolean
                            cProperty.IsControlProperty = sProperty is Plugin_Camera.Configuration.AccordProperty;
                            cCamera.Properties.Add(cProperty);
                        }
                        config.Cameras.Add(cCamera);
                    }
                }
            }

            return config;
        }
        /// <summary>
        /// Get just the overall default Camera configuration
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public IO.Swagger.config.Models.Camera GetDefaultCamera(NancyContext context)
        {
            // Create the default for the overall camera and overlay the sub setup sections
            Plugin_Camera.Configuration.CameraSetup setup = new Plugin_Camera.Configuration.CameraSetup();
            // The setup supplies the default property list; the scalar defaults below are set here
            // and do not come from it.
            setup.AddDefaultProperties();
            var defCamera = IO.Swagger.config.Models.Camera.Builder()
                .CameraType(1)
                .DataDomain("camera")
                .FrameMs(100)
                .Height(240)       // Match the PAL format
                .Id("")
                .IsEnabled(true)        // Default is enabled
                .IsScaled(false)
                .JpegUrl("")
                .MjpegUrl("")
                .Moniker("")
                .Name("camera")
                .Password("")
                .PointPrefix("camera1")
                .PreserveAspectRatio(true)
                .Properties(new System.Collections.Generic.List<CameraProperty>())
                .Quality(50)
                .Resolution("")
                .RtspUrl("")
                .ScaleHeight(240)
                .ScaleWidth(320)
                .UserName("")
                .Width(320)     // Match the PAL format
                .Build();
            foreach (var sProperty in setup.Properties)
            {
                var cProperty = CameraProperty.Builder().Build();
                ConcreteHelper.CopySimilarTypes(cProperty, sProperty);
                defCamera.Properties.Add(cProperty);
                cProperty.IsControlProperty = sProperty is Plugin_Camera.Configuration.AccordProperty;
            }
            return defCamera;
        }
        /// <summary>
        /// Get the USB cameras currently enumerated by DirectShow
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public CameraNames GetUsbCameras(NancyContext context)
        {
            // First the list of connected Filters (aka devices)
            System.Collections.Generic.List<Accord.Video.DirectShow.FilterInfo> cameraFilters =
                new System.Collections.Generic.List<Accord.Video.DirectShow.FilterInfo>();
            // Enumerates the DirectShow video input devices present at call time, so the list
            // changes as cameras are plugged in or removed.
            cameraFilters.AddRange(
                new Accord.Video.DirectShow.FilterInfoCollection(
                    Accord.Video.DirectShow.FilterCategory.VideoInputDevice).Cast<Accord.Video.DirectShow.FilterInfo>());

            // Build the moniker and name of each device
            var names = new System.Collections.Generic.List<UsbCameraName>();
            names.AddRange(
                from x in cameraFilters
                select UsbCameraName.Builder()
                    .Moniker(x.MonikerString)
                    .Name(x.Name)
                    .Build());

            // Wrap the names into the result object
            var cameraNames = CameraNames.Builder()
                .Names(names)
                .Build();

            return cameraNames;
        }
        /// <summary>
        /// Get the resolutions supported by the named camera name moniker
        /// </summary>
        /// @param context Nancy context
        /// @param name moniker for the desired device
        /// <returns></returns>
        public CameraResolutions GetUsbResolutions(NancyContext context, string moniker)
        {
            // Find the named camera, by moniker
            var cam = this.GetUsbCameras(context).Names.FirstOrDefault(x => x.Moniker == moniker);
            var resolutions = new System.Collections.Generic.List<UsbCameraResolution>();
            var ret = CameraResolutions.Builder()
                    .Properties(resolutions)
                    .Build();

            if (cam != null)
            {
                // Use the Accord library to create to the device
                var camera = new Accord.Video.DirectShow.VideoCaptureDevice(cam.Moniker);

                if (camera != null)
                {
                    // Opening the capability list talks to the device, so this can be slow or fail
                    // if the camera is busy.
                    resolutions.AddRange(
                        from x in camera.VideoCapabilities
                        let width = new Plugin_Camera.ResolutionSelection(x)
                        select UsbCameraResolution.Builder()
                        .Name(width.ToString())
                        .Width(width.Width)
                        .Height(width.Height)
                        .Build()
                        );
                }
            }

            return ret;
        }
        /// <summary>
        /// Set the configuration of the camera plugin, and notify plugin to update.
        /// </summary>
        /// @param body the configuration object
        /// <returns></returns>
        public ApiResponse SetConfiguration(NancyContext context, CameraConfig body)
        {
            Plugin_Camera.Configuration.CameraConfig writeObj = new Plugin_Camera.Configuration.CameraConfig();

            // All the main config fields should copy directly
            ConcreteHelper.CopySimilarTypes(writeObj, body);
            foreach (var cam in body.Cameras)
            {
                Plugin_Camera.Configuration.CameraSetup writeCam = new Plugin_Camera.Configuration.CameraSetup();
                ConcreteHelper.CopySimilarTypes(writeCam, cam);
                foreach (var prop in cam.Properties)
                {
                    Plugin_Camera.Configuration.CameraProperty writeProp;
                    // IsControlProperty must be set on every property; a null value throws here,
                    // before anything is written.
                    if (prop.IsControlProperty.Value)
                    {
                        writeProp = new Plugin_Camera.Configuration.AccordProperty();
                    }
                    else
                    {
                        writeProp = new Plugin_Camera.Configuration.SetupProperty();
                    }
                    ConcreteHelper.CopySimilarTypes(writeProp, prop);
                    writeCam.Properties.Add(writeProp);
                }
                writeObj.Cameras.Add(writeCam);
            }
            // Write the config object out as a LISP config with all sub-objects written, too
            ConcreteHelper.WriteConfigFile(writeObj, this.ConfigFileName);

            // Tell camera plugin to updated configuration
            ConcreteHelper.SendReloadCommand(this.PluginClassName);

            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }
    }
    #endregion
}
