using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusIoBlockType
    /// </summary>
    
    public enum ModbusIoBlockType
    {
        
        /// <summary>
        /// Enum MB_AI
        /// </summary>
        MB_AI = 0,
        
        /// <summary>
        /// Enum MB_AO
        /// </summary>
        MB_AO = 1,
        
        /// <summary>
        /// Enum MB_DI
        /// </summary>
        MB_DI = 2,
        
        /// <summary>
        /// Enum MB_DO
        /// </summary>
        MB_DO = 3
    }

}
