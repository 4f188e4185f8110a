/*
 * Keeps a count for each key and hands out the key with the lowest count, raising that count as it
 * is handed out.
 */
using System.Collections.Generic;

namespace UsageTracking
{
    class UsageCounter
    {
        Dictionary<string, int> items;

        /// <summary>
        /// Ties go to the first key found by the enumeration. Counts of 10000 or more are never
        /// chosen. If no key qualifies, it returns the empty string.
        /// </summary>
        public string GetLeastUsedKey() {
            int smallest = 10000;
            string tname = "";
            foreach (string k in items.Keys) {
                if (items[k] < smallest) {//find smallest thread in queue
                    smallest = items[k];
                    tname = k;
                }
            }
            Increment(tname);
            return tname;
        }

        public void Increment(string s) {
            if (items.ContainsKey(s)) {
                items[s] += 1;
            }
        }

        public void Decrement(string s) {
            if (items.ContainsKey(s)) {
                items[s] -= 1;
            }
        }
    }
}
