using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaEncodingType
    /// </summary>
    
    public enum OpcUaEncodingType
    {
        
        /// <summary>
        /// Enum Unknown
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// Enum Binary
        /// </summary>
        Binary = 1,
        
        /// <summary>
        /// Enum Xml
        /// </summary>
        Xml = 2
    }

}
