namespace Valrotia.Data
{
    /// <summary>
    /// Describes a specific value in the dataset.
    /// </summary>
    public enum DataRowVersion
    {
        /// <summary>
        /// Default names a version distinct from Current, Original and Proposed.
        /// </summary>
        Current,
        Default,
        Original,
        Proposed
    }
}
