using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ModbusPointType
    /// </summary>
    
    public enum ModbusPointType
    {
        
        /// <summary>
        /// Enum Int8
        /// </summary>
        Int8 = 0,
        
        /// <summary>
        /// Enum Int16
        /// </summary>
        Int16 = 1,
        
        /// <summary>
        /// Enum Int32
        /// </summary>
        Int32 = 2,
        
        /// <summary>
        /// Enum Int64
        /// </summary>
        Int64 = 3,
        
        /// <summary>
        /// Enum UInt8
        /// </summary>
        UInt8 = 4,
        
        /// <summary>
        /// Enum UInt16
        /// </summary>
        UInt16 = 5,
        
        /// <summary>
        /// Enum UInt32
        /// </summary>
        UInt32 = 6,
        
        /// <summary>
        /// Enum UInt64
        /// </summary>
        UInt64 = 7,
        
        /// <summary>
        /// Enum Float
        /// </summary>
        Float = 8,
        
        /// <summary>
        /// Enum Double
        /// </summary>
        Double = 9
    }

}
