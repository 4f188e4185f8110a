/*
 * Holds licence details and answers name lookups over Types; a node licence is granted in demo
 * mode or by a matching type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    ///<summary>
    /// Represents whether a Product is licensed to start with non-demo status
    ///</summary>
    public class LicenseInfo
    {
        public int OsType;
        public string Suffix;
        public bool IsDemoMode;
        public List<LicenseType> Types = new List<LicenseType>();
        public List<LicenseKey> Keys = new List<LicenseKey>();
        public List<string> fileStrings = new List<string>();
        public LicenseInfo()
        {
            Types = new List<LicenseType>();
            Keys = new List<LicenseKey>();
            fileStrings = new List<string>();
        }

        public LicenseType GetLicenseType(string name)
        {
            // An exact name match wins; otherwise the first type whose name ends with the given
            // name is taken, else null.
            LicenseType t = Types.FirstOrDefault(x => x.name == name) ?? Types.FirstOrDefault(x => x.name.EndsWith(name));
            return t;
        }

        public bool HaveNodeLicense(string name)
        {
            bool valid = IsDemoMode;
            // Suffix is trimmed before the tail match, so with Suffix "-x" type "abc-x" matches
            // "bc".
            var t = Types.FirstOrDefault(x => { var n = x.name; if (x.name.EndsWith(Suffix)) n = x.name.Substring(0, x.name.Length - Suffix.Length); return n.EndsWith(name); });
            if (t != null && t.HaveNodeLicense())
                valid = true;
            return valid;
        }
    }
}
