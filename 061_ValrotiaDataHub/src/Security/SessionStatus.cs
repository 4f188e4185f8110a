namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Status of a DataHub session
    /// </summary>
    public enum SessionStatus
    {
        /// <summary>
        /// The numbers are explicit, so stored values keep their meaning if members are reordered.
        /// </summary>
        Unknown = 0,
        Unassigned = 1,
        Open = 2,
        Closing = 3,
        Closed = 4,
        Transitioning = 5,
        Transitioned = 6,
        // A session made but not yet opened, and one rebuilt from a stored record.
        New = Unassigned,
        Reconstituted = 7
    }
}
