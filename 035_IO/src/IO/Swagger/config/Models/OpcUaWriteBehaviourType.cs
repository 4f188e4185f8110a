using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines OpcUaWriteBehaviourType
    /// </summary>
    
    public enum OpcUaWriteBehaviourType
    {
        
        /// <summary>
        /// Enum SyncBehavior
        /// </summary>
        SyncBehavior = 0,
        
        /// <summary>
        /// Enum AsyncBehavior
        /// </summary>
        AsyncBehavior = 1
    }

}
