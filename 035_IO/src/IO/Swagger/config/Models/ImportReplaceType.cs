using System;

namespace IO.Swagger.config.Models {
    /// <summary>
    /// Defines ImportReplaceType
    /// </summary>
    
    public enum ImportReplaceType
    {
        
        /// <summary>
        /// Enum ClearExisting
        /// </summary>
        ClearExisting = 0,
        
        /// <summary>
        /// Enum KeepExisting
        /// </summary>
        KeepExisting = 1,
        
        /// <summary>
        /// Enum ReplaceExisting
        /// </summary>
        ReplaceExisting = 2
    }

}
