/*
 * Lists security reset options; apart from None, each value is a distinct single-bit power of two.
 */
namespace Plugin_Security {
    public enum SecurityInitializeType {
        
        None = 0,
        
        ResetUsers = 1,
        
        ResetGroups = 2,
        
        ResetAll = 4,
        
        ResetMissing = 8,
    }
}
