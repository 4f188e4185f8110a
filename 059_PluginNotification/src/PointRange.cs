/*
 * Pairs a point name with a number of seconds and compares both, so equal pairs match in
 * dictionaries and sets. The hash combines the name's hash, with zero for a null name, and the
 * hash of the seconds.
 */
namespace Plugin_Notification
{
    #region Framework
    using System;
#endregion

    public class PointRange : IEquatable<PointRange>
    {
        public string PointName { get; private set; }
        public double Seconds { get; private set; }

        public PointRange(string pointName, double seconds)
        {
            PointName = pointName;
            Seconds = seconds;
        }

        public bool Equals(PointRange other)
        {
            if (other == null)
                return false;
            // Seconds are compared with exact equality, so 1.0 and 0.9999999 count as different
            // ranges.
            return this.PointName == other.PointName && this.Seconds == other.Seconds;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PointRange);
        }

        public override int GetHashCode()
        {
            int nameHash = PointName == null ? 0 : PointName.GetHashCode();
            return (nameHash * 397) ^ Seconds.GetHashCode();
        }
    }
}
