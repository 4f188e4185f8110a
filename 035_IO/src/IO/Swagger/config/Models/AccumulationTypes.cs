using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines AccumulationTypes
    /// </summary>
    
    public enum AccumulationTypes
    {
        
        /// <summary>
        /// Enum None
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Enum First
        /// </summary>
        First = 1,
        
        /// <summary>
        /// Enum Last
        /// </summary>
        Last = 2,
        
        /// <summary>
        /// Enum Mean
        /// </summary>
        Mean = 3,
        
        /// <summary>
        /// Enum Min
        /// </summary>
        Min = 4,
        
        /// <summary>
        /// Enum Max
        /// </summary>
        Max = 5,
        
        /// <summary>
        /// Enum MinMax
        /// </summary>
        MinMax = 6
    }

}
