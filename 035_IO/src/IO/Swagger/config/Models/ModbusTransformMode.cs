using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusTransformMode
    /// </summary>
    
    public enum ModbusTransformMode
    {
        
        /// <summary>
        /// Enum Direct
        /// </summary>
        Direct = 0,
        
        /// <summary>
        /// Enum Linear
        /// </summary>
        Linear = 1,
        
        /// <summary>
        /// Enum Range
        /// </summary>
        Range = 2
    }

}
