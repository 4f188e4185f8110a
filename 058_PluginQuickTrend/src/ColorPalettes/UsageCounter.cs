/*
 * Hands out names one at a time, favouring the name with the lowest use count, and lets callers
 * raise or lower a name's count; only names already present in the dictionary are ever counted.
 */
using System.Collections.Generic;
using System.Text;

namespace ColorPalettes
{
    class UsageCounter
    {
        Dictionary<string, int> usageCounts = new Dictionary<string, int>();

        /// <summary>
        /// Picks the first key whose count is below 10000 and strictly below every earlier key's
        /// count, so ties go to the earlier key in enumeration order; with no such key it falls
        /// back to the feature string, then bumps the chosen name's count.
        /// </summary>
        public string TakeLeastUsed()
        {
            int j = 10000;
            string k = Features.FeatureChecks.GetString(134);

            foreach (string q in usageCounts.Keys)
            {
                if (usageCounts[q] < j)
                {
                    j = usageCounts[q];
                    k = q;
                }
            }

            Increment(k);

            return k;
        }

        public void Increment(string name)
        {
            if (usageCounts.ContainsKey(name))
            {
                usageCounts[name]++;
            }
        }

        public void Decrement(string name)
        {
            if (usageCounts.ContainsKey(name))
            {
                usageCounts[name]--;
            }
        }
    }
}
