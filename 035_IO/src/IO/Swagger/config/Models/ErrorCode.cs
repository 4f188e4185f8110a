using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ErrorCode
    /// </summary>
    
    public enum ErrorCode
    {
        
        /// <summary>
        /// Enum None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Enum Error
        /// </summary>
        Error = 1,
        
        /// <summary>
        /// Enum UntrustedCertificate
        /// </summary>
        UntrustedCertificate = 2
    }

}
