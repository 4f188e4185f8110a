using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusSignType
    /// </summary>
    
    public enum ModbusSignType
    {
        
        /// <summary>
        /// Enum Signed
        /// </summary>
        Signed = 0,
        
        /// <summary>
        /// Enum Unsigned
        /// </summary>
        Unsigned = 1
    }

}
