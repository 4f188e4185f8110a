using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Valrotia.NancyApi.Model {
    /// <summary>
    /// Gets or sets the camera property to control
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    
    public enum CameraControlProperty
    {

        /// <summary>
        /// Enum Pan for Pan
        /// </summary>
        Pan,

        /// <summary>
        /// Enum Tilt for Tilt
        /// </summary>
        Tilt,

        /// <summary>
        /// Enum Roll for Roll
        /// </summary>
        Roll,

        /// <summary>
        /// Enum Zoom for Zoom
        /// </summary>
        Zoom,

        /// <summary>
        /// Enum Exposure for Exposure
        /// </summary>
        Exposure,

        /// <summary>
        /// Enum Iris for Iris
        /// </summary>
        Iris,

        /// <summary>
        /// Enum Focus for Focus
        /// </summary>
        Focus    }

}
