using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines HostType
    /// </summary>
    
    public enum HostType
    {
        
        /// <summary>
        /// Enum Local
        /// </summary>
        Local = 0,
        
        /// <summary>
        /// Enum SkkyHub
        /// </summary>
        SkkyHub = 1,
        
        /// <summary>
        /// Enum Azure
        /// </summary>
        Azure = 2
    }

}
