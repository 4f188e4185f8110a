using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusParseType
    /// </summary>
    
    public enum ModbusParseType
    {
        
        /// <summary>
        /// Enum Integer
        /// </summary>
        Integer = 0,
        
        /// <summary>
        /// Enum Float
        /// </summary>
        Float = 1,
        
        /// <summary>
        /// Enum String
        /// </summary>
        String = 2
    }

}
