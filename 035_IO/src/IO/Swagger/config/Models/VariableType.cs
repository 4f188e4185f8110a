using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines VariableType
    /// </summary>
    
    public enum VariableType
    {
        
        /// <summary>
        /// Enum Point
        /// </summary>
        Point = 0,
        
        /// <summary>
        /// Enum Integer
        /// </summary>
        Integer = 1,
        
        /// <summary>
        /// Enum Double
        /// </summary>
        Double = 2,
        
        /// <summary>
        /// Enum String
        /// </summary>
        String = 3
    }

}
