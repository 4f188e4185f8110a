using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaCertificateStoreType
    /// </summary>
    
    public enum OpcUaCertificateStoreType
    {
        
        /// <summary>
        /// Enum Rejected
        /// </summary>
        Rejected = 0,
        
        /// <summary>
        /// Enum Temporary
        /// </summary>
        Temporary = 1,
        
        /// <summary>
        /// Enum PrivateUa
        /// </summary>
        PrivateUa = 2,
        
        /// <summary>
        /// Enum GlobalUa
        /// </summary>
        GlobalUa = 3
    }

}
