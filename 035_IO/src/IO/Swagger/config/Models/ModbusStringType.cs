using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusStringType
    /// </summary>
    
    public enum ModbusStringType
    {
        
        /// <summary>
        /// Enum None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Enum ASCII
        /// </summary>
        ASCII = 1,
        
        /// <summary>
        /// Enum UTF8
        /// </summary>
        UTF8 = 2,
        
        /// <summary>
        /// Enum UTF16
        /// </summary>
        UTF16 = 3
    }

}
