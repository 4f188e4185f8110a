using System;
using System.Globalization;

namespace Hosting.Common.Model
{
    /// <summary>
    ///     Defines the configuration of an application that needs to be run on a service startup
    /// </summary>
    public class ApplicationConfig : IEquatable<ApplicationConfig>, IComparable
    {
        /// <summary>
        ///     Gets or sets the process path
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        ///     Gets or sets the process arguments. It is empty string if not set
        /// </summary>
        public string Arguments { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the pipe name used to communicate from the process to the service. It is empty if not set.
        /// </summary>
        public string PipeName { get; set; } = string.Empty;

        /// <summary>
        ///     Gets or sets the restart criteria required to be met to restart this process if stopped
        /// </summary>
        public RestartCriteria RestartCriteria { get; set; } = new RestartCriteria();

        /// <summary>
        ///     Gets or sets the instance id
        /// </summary>
        public int InstanceId { get; set; }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="other">The object to compare with the current object. </param>
        public bool Equals(ApplicationConfig other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Strings are compared here with exact case, unlike CompareTo, which ignores case. The
            // static Equals treats two null RestartCriteria as equal and one null as unequal.
            return string.Equals(Path, other.Path) && string.Equals(Arguments, other.Arguments) &&
                   string.Equals(PipeName, other.PipeName) && Equals(RestartCriteria, other.RestartCriteria) &&
                   InstanceId == other.InstanceId;
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj.GetType() == GetType() && Equals((ApplicationConfig) obj);
        }

        /// <summary>Serves as a hash function for a particular type. </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Each field is mixed in by multiplying by 397 and XOR-ing, and null fields add 0.
                // The unchecked block lets overflow wrap instead of throwing. For example, with
                // all strings and RestartCriteria null and InstanceId 5, the hash is 5.
                return ((((Path != null ? Path.GetHashCode() : 0)*397 ^ (Arguments != null ? Arguments.GetHashCode() : 0))*
                         397 ^ (PipeName != null ? PipeName.GetHashCode() : 0))*397 ^
                        (RestartCriteria != null ? RestartCriteria.GetHashCode() : 0))*397 ^ InstanceId.GetHashCode();
            }
        }

        /// <summary>Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.</summary>
        /// <returns>A value that indicates the relative order of the objects being compared. The return value has these meanings: Value Meaning Less than zero This instance precedes <paramref name="obj" /> in the sort order. Zero This instance occurs in the same position in the sort order as <paramref name="obj" />. Greater than zero This instance follows <paramref name="obj" /> in the sort order. </returns>
        /// <param name="obj">An object to compare with this instance.</param>
        public int CompareTo(object obj)
        {
            // A null argument sorts after this instance.
            if (ReferenceEquals(null, obj))
                return -1;
            if (ReferenceEquals(this, obj))
                return 0;
            ApplicationConfig a;
            if ((a = obj as ApplicationConfig) != null)
            {
                // Each string is compared ignoring case, in turn, and the first difference decides.
                // string.Compare places null below any non-null string.
                int result = string.Compare(PipeName, a.PipeName, StringComparison.OrdinalIgnoreCase);
                if (result == 0)
                    result = string.Compare(Arguments, a.Arguments, StringComparison.OrdinalIgnoreCase);
                if (result == 0)
                    result = string.Compare(Path, a.Path, StringComparison.OrdinalIgnoreCase);
                if (result != 0)
                    return result;
                // A missing RestartCriteria sorts before a present one. When both are present, the
                // ordering comes from RestartCriteria.CompareTo.
                if (RestartCriteria != null)
                    result += (a.RestartCriteria == null) ? 1 : RestartCriteria.CompareTo(a.RestartCriteria);
                else
                {
                    if (a.RestartCriteria != null)
                        result--;
                }
                if (result != 0)
                    return result;
                // InstanceId contributes its ordering last, when all other fields tie.
                result = InstanceId.CompareTo(a.InstanceId);
                return result;
            }
            // Objects of any other type sort after this instance.
            return -1;
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // The invariant culture keeps the numeric InstanceId text the same on every machine.
            return string.Format(CultureInfo.InvariantCulture,
                "{0}: {1}, " +
                "{2}: {3}, " +
                "{4}: {5}, " +
                "{6}: {7} " +
                "{8}: {9}",
                nameof(Path), Path,
                nameof(Arguments), Arguments,
                nameof(PipeName), PipeName,
                nameof(RestartCriteria), RestartCriteria,
                nameof(InstanceId), InstanceId
                );
        }
    }
}
