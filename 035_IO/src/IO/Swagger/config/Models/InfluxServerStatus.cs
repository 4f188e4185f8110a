using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines InfluxServerStatus
    /// </summary>
    
    public enum InfluxServerStatus
    {
        
        /// <summary>
        /// Enum None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Enum Stopped
        /// </summary>
        Stopped = 1,
        
        /// <summary>
        /// Enum Starting
        /// </summary>
        Starting = 2,
        
        /// <summary>
        /// Enum Running
        /// </summary>
        Running = 3
    }

}
