/*
 * Plain data holders for license information. A LicenseType aggregates counts and fragments, a
 * LicenseFragment ties a type to a key with a count and policy, and a LicenseKey lists its own
 * fragments. Only LicenseType has logic: it answers whether a node license exists and derives a
 * short code from its name.
 */
using System;
using System.Collections.Generic;

namespace Valrotia
{
    public class LicenseType
    {
        /// <summary>
        /// Indexes into the per-category count arrays below; CL_TYPE_COUNT is their length, so
        /// valid indexes are 0 to 2.
        /// </summary>
        public const int CL_TYPE_NODE = 0;
        public const int CL_TYPE_USE = 1;
        public const int CL_TYPE_GROUP = 2;
        public const int CL_TYPE_COUNT = 3;

        public string name;
        public int failed;
        public DateTime expiry;
        public string expirydmy;
        public DateTime first_expiry;
        public int num_first;
        //counts
        public int[] expired = new int[CL_TYPE_COUNT];
        public int[] expiring = new int[CL_TYPE_COUNT];
        public int[] permanent = new int[CL_TYPE_COUNT];
        public int[] prereq_expired = new int[CL_TYPE_COUNT];
        public int[] prereq_expiring = new int[CL_TYPE_COUNT];
        public int[] prereq_permanent = new int[CL_TYPE_COUNT];
        public int uses_in_use;
        public int uses_peak;
        public int is_upgrade;
        public int is_used_upgrade;
        public int is_checked;
        public int is_valid;
        public string fromname, toname;
        public List<LicenseFragment> fragments = new List<LicenseFragment>();

        public LicenseType()
        {
            fragments = new List<LicenseFragment>();
        }

        public bool HaveNodeLicense()
        {
            // Returns true on the first fragment that is unexpired, has a positive count and has
            // policy 'n'. Failing that, a positive permanent or expiring node count also
            // qualifies; expired counts never do.
            foreach (LicenseFragment frag in this.fragments)
            {
                if (!frag.is_expired && frag.count > 0 && frag.policy == 'n')
                {
                    return true;
                }
            }
            if (this.permanent[CL_TYPE_NODE] > 0 || this.expiring[CL_TYPE_NODE] > 0)
            {
                return true;
            }
            return false;
        }

        public string GetLicenseCode(string prefix)
        {
            // A null prefix becomes empty, which every name starts with, so nothing is stripped.
            prefix = prefix ?? string.Empty;
            string name = this.name;
            if (name.StartsWith(prefix))
            {
                name = name.Substring(prefix.Length);
            }
            // Truncates at the first lowercase v. For example, name ABCv2 with prefix A gives BC;
            // a name without a v is returned whole once the prefix is stripped.
            int index = name.IndexOf("v");
            if (index < 0)
            {
                return name;
            }
            return name.Substring(0, index);
        }
        public override string ToString()
        {
            // For example LicenseType: ABCv2, or the subclass name on a derived type.
            return this.GetType().Name + ": " + name;
        }
    }

    public class LicenseFragment
    {
        public LicenseType lictype;
        public LicenseKey lickey;
        public int count;
        public char policy;
        public bool is_implicit;
        public bool is_expired;
        public bool is_expiring;
        public LicenseFragment()
        {
        }
    }

    public class LicenseKey
    {
        public string key;
        public DateTime expiry;
        public string expirydmy;
        public string licnum;
        public bool is_valid;
        public char policy;
        public bool is_upgrade;
        public bool is_expired;
        public string extra;
        public List<LicenseFragment> fragments = new List<LicenseFragment>();

        public LicenseKey()
        {
            fragments = new List<LicenseFragment>();
        }
    }
}
