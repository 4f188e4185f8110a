using System;

namespace Hosting.Common.Model
{
    /// <summary>
    ///     Defines the criteria required to be met to restart a process if stopped. No criterion is
    ///     named by its users, so every instance is equal to every other and sorts alike.
    /// </summary>
    public class RestartCriteria : IEquatable<RestartCriteria>, IComparable<RestartCriteria>
    {
        public bool Equals(RestartCriteria other)
        {
            return !ReferenceEquals(null, other);
        }

        public override bool Equals(object obj)
        {
            return obj?.GetType() == GetType() && Equals((RestartCriteria) obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        ///     A missing criteria sorts before a present one, as in ApplicationConfig.CompareTo.
        /// </summary>
        public int CompareTo(RestartCriteria other)
        {
            return ReferenceEquals(null, other) ? 1 : 0;
        }
    }
}
