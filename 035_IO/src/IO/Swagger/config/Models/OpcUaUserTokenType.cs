using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaUserTokenType
    /// </summary>
    
    public enum OpcUaUserTokenType
    {
        
        /// <summary>
        /// Enum Unknown
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// Enum Anonymous
        /// </summary>
        Anonymous = 1,
        
        /// <summary>
        /// Enum UserName
        /// </summary>
        UserName = 2,
        
        /// <summary>
        /// Enum Certificate
        /// </summary>
        Certificate = 3,
        
        /// <summary>
        /// Enum IssuedToken
        /// </summary>
        IssuedToken = 4
    }

}
