/*
 * Returns the first label made of the prefix plus a three-digit counter (000 to 999) that is not
 * already in the list. For example, prefix "P" with P000 taken gives "P001".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RemoteConfig.Extras
{
    class LabelGenerator
    {
        
        public static string Generate(string prefix, List<string> existingLabels)
        {
            // Returned only when all 1000 candidates are taken.
            var result = "<Label>";
            for (int startAt = 0; startAt < 1000; startAt++) {
                string candidateLabel = $"{prefix}{startAt:D3}";
                if (!existingLabels.Contains(candidateLabel)) {
                    result = candidateLabel;
                    break;
                }
            }
            return result;
        }
    }
}
