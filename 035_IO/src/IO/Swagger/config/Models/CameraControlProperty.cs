using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines CameraControlProperty
    /// </summary>
    
    public enum CameraControlProperty
    {
        
        /// <summary>
        /// Enum Pan
        /// </summary>
        Pan = 0,
        
        /// <summary>
        /// Enum Tilt
        /// </summary>
        Tilt = 1,
        
        /// <summary>
        /// Enum Roll
        /// </summary>
        Roll = 2,
        
        /// <summary>
        /// Enum Zoom
        /// </summary>
        Zoom = 3,
        
        /// <summary>
        /// Enum Exposure
        /// </summary>
        Exposure = 4,
        
        /// <summary>
        /// Enum Iris
        /// </summary>
        Iris = 5,
        
        /// <summary>
        /// Enum Focus
        /// </summary>
        Focus = 6
    }

}
