using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Hosting.Common.Model
{
    /// <summary>
    ///     Defines the startup configuration necessary to start all processes on service startup
    /// </summary>
    public class StartupConfig : IEquatable<StartupConfig>
    {
        /// <summary>
        ///     Creates a new instance of <see cref="StartupConfig" />
        /// </summary>
        /// <param name="applications">
        ///     collection of <see cref="ApplicationConfig" /> value that is applications that should start with the service
        /// </param>
        public StartupConfig(IReadOnlyCollection<ApplicationConfig> applications)
        {
            // The collection is stored as given and may be null; Equals and GetHashCode both
            // accept a null Applications.
            Applications = applications;
        }

        /// <summary>
        ///     Applications configured to run as a part of this service
        /// </summary>
        public IReadOnlyCollection<ApplicationConfig> Applications { get; private set; }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="other">The object to compare with the current object. </param>
        public bool Equals(StartupConfig other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Two configurations with no application list are equal, but a null list never equals
            // a non-null one, even an empty one.
            if (Applications == null)
                return other.Applications == null;
            // A count mismatch is rejected here so neither list has to be sorted.
            if (other.Applications == null || Applications.Count != other.Applications.Count)
                return false;
            // Both lists are sorted with ApplicationConfig.CompareTo so that order in the file
            // does not matter. SequenceEqual then uses ApplicationConfig.Equals, so duplicates
            // count: {A, A, B} does not equal {A, B, B}.
            return
                Applications.OrderBy(i => i).SequenceEqual(other.Applications.OrderBy(i => i));
        }

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact runtime type must match, so an instance of a derived type never equals a
            // base StartupConfig.
            return obj.GetType() == GetType() && Equals((StartupConfig) obj);
        }

        /// <summary>Serves as a hash function for a particular type. </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object" />.</returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            if (Applications == null)
                return 0;
            // Element hash codes are summed so that order does not matter and duplicates count,
            // matching Equals.
            unchecked
            {
                var hash = Applications.Count;
                foreach (var application in Applications)
                    hash += application?.GetHashCode() ?? 0;
                return hash;
            }
        }

        /// <summary>Returns a string that represents the current object.</summary>
        /// <returns>A string that represents the current object.</returns>
        /// <filterpriority>2</filterpriority>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, $"{nameof(Applications)}: {Applications}");
        }
    }
}
