namespace Valrotia.Data
{
    /// <summary>
    /// Describes the current state of the row.
    /// </summary>
    public enum DataRowState
    {
        Added,
        Deleted,
        Detached,
        Modified,   // current data does not match original.
        Unchanged   // current data matches original.
    }
}
