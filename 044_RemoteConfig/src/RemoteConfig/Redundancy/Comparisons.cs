/*
 * Equality comparison choices, with 0 for equal and 1 for not equal.
 */
namespace RemoteConfig.Redundancy
{
    public enum Comparisons
    {
        IsEqual = 0,
        IsNotEqual = 1,
    }
}
