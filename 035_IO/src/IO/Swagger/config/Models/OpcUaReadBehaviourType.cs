using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaReadBehaviourType
    /// </summary>
    
    public enum OpcUaReadBehaviourType
    {
        
        /// <summary>
        /// Enum Subscription
        /// </summary>
        Subscription = 0,
        
        /// <summary>
        /// Enum SyncRead
        /// </summary>
        SyncRead = 1,
        
        /// <summary>
        /// Enum AsyncRead
        /// </summary>
        AsyncRead = 2
    }

}
