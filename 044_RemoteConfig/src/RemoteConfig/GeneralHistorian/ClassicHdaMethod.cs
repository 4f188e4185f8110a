namespace RemoteConfig.GeneralHistorian
{
    /// <summary>
    /// Represents a method in an Classic Hda historian connection
    /// </summary>
    public class ClassicHdaMethod
    {
        /// <summary>
        /// Gets/sets the name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets/sets the value
        /// </summary>
        public int Value { get; set; }
    }
}
