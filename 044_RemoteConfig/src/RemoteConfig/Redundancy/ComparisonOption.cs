namespace RemoteConfig.Redundancy
{
    /// <summary>
    /// An entry of the redundancy pair dialog's comparison lists: the translated text shown and
    /// the comparison it stands for.
    /// </summary>
    public class ComparisonOption
    {
        public string Name { get; private set; }
        public Comparisons Comparison { get; private set; }

        public ComparisonOption(string name, Comparisons comparison)
        {
            Name = name;
            Comparison = comparison;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
