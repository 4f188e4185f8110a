/*
 * Plain data holder for one security table column, with public fields and no validation.
 */
namespace Plugin_Security {
    using System;
    
    
    public class SecurityTableColumn {
        
        public string ColumnHeader;
        
        public string Name;
        
        /// <summary>
        /// TypeName and DataType are separate fields, and nothing here keeps them consistent.
        /// </summary>
        public string TypeName;
        
        public Type DataType;
        
        public int Index;
    }
}
