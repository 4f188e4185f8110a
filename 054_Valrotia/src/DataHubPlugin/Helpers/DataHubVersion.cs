/*
 * Parses a version string in either a long form ("Version a.b.c Build n xNN at <date>") or a short
 * form ("Va.b.c.d"), and sets IsValid only when one of them fully matches. CompareTo orders
 * versions by validity and then the four numbers. The string methods render a version back in
 * either form.
 */
using System;
using System.Text.RegularExpressions;

namespace DataHubPlugin.Helpers
{
    public class DataHubVersion : IComparable
    {
        public bool IsValid { get; private set; }
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Revision { get; private set; }
        public int Build { get; private set; }
        public string Platform { get; private set; }

        public DateTime? BuildDate { get; private set; }

        public string OriginalVersionString { get; private set; }

        public DataHubVersion(string versionString)
        {
            OriginalVersionString = versionString;
            // If the long form matches but its date fails to parse, the numbers and Platform stay
            // set but IsValid stays false, and the short form is not tried.
            var match = Regex.Match(versionString, @"^Version (\d+)\.(\d+)\.(\d+) Build (\d+) (x\d+) at (.*)$", RegexOptions.IgnoreCase);
            if (match.Success && match.Groups.Count > 6)
            {
                Major = Convert.ToInt32(match.Groups[1].Value);
                Minor = Convert.ToInt32(match.Groups[2].Value);
                Revision = Convert.ToInt32(match.Groups[3].Value);
                Build = Convert.ToInt32(match.Groups[4].Value);
                Platform = match.Groups[5].Value;

                DateTime tryDate;
                if (DateTime.TryParse(match.Groups[6].Value, out tryDate))
                {
                    BuildDate = tryDate;
                    IsValid = true;
                    return;
                }
            }
            else
            {
                // Tried only when the long-form pattern does not match at all.
                var match2 = Regex.Match(versionString, @"^V(\d+)\.(\d+)\.(\d+)\.(\d+)$", RegexOptions.IgnoreCase);
                if (match2.Success && match2.Groups.Count > 4)
                {
                    Major = Convert.ToInt32(match2.Groups[1].Value);
                    Minor = Convert.ToInt32(match2.Groups[2].Value);
                    Revision = Convert.ToInt32(match2.Groups[3].Value);
                    Build = Convert.ToInt32(match2.Groups[4].Value);


                    Platform = null;
                    BuildDate = null;
                    IsValid = true;
                }
            }
        }

        public int CompareTo(object obj)
        {
            DataHubVersion otherDhVersion = obj as DataHubVersion;
            if (otherDhVersion != null)
            {
                if (this.IsValid != otherDhVersion.IsValid)
                    return this.IsValid.CompareTo(otherDhVersion.IsValid);
                if (Major != otherDhVersion.Major)
                    return Major.CompareTo(otherDhVersion.Major);
                if (Minor != otherDhVersion.Minor)
                    return Minor.CompareTo(otherDhVersion.Minor);
                if (Revision != otherDhVersion.Revision)
                    return Revision.CompareTo(otherDhVersion.Revision);
                return Build.CompareTo(otherDhVersion.Build);
            }
            return 1;
        }

        /// <summary>
        /// Equality stays reference equality, so two versions parsed from the same text are not
        /// Equal even though CompareTo returns 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The hash is taken from the verbose text, which is fixed for an instance, since all
            // setters are private.
            return ToVerboseString().GetHashCode();
        }

        public string ToNumericString()
        {
            // An unparsed version shows its original text marked " [invalid]", so it is never
            // mistaken for V0.0.0.0.
            return (IsValid ? $"V{Major}.{Minor}.{Revision}.{Build}" : OriginalVersionString + " [invalid]").Trim();
        }

        public string ToVerboseString()
        {
            // Platform and date are appended only when present. The date is written as yyyy-MM-dd,
            // so any time of day is dropped.
            return (IsValid ? $"Version {Major}.{Minor}.{Revision} Build {Build}" +
                              (!string.IsNullOrWhiteSpace(Platform) ? $" {Platform}" : null) +
                              (BuildDate.HasValue ? $" at {BuildDate:yyyy-MM-dd}" : null)
                              : OriginalVersionString + " [invalid]").Trim();
        }

        public override string ToString()
        {
            return ToVerboseString();
        }
    }
}
