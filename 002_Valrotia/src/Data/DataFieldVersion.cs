/*
 * Names the Current, Original and Proposed versions of a field value.
 */
namespace Valrotia.Data
{
    public enum DataFieldVersion
    {
        Current,
        Original,
        Proposed
    }
}
