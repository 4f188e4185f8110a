using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaProtocolType
    /// </summary>
    
    public enum OpcUaProtocolType
    {
        
        /// <summary>
        /// Enum TCP
        /// </summary>
        TCP = 0,
        
        /// <summary>
        /// Enum HTTP
        /// </summary>
        HTTP = 1,
        
        /// <summary>
        /// Enum HTTPS
        /// </summary>
        HTTPS = 2
    }

}
