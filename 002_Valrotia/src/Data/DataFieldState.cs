/*
 * Marks a data field as either Modified or Unchanged.
 */
namespace Valrotia.Data
{
    public enum DataFieldState
    {
        Modified,
        Unchanged
    }
}
