/*
 * Hands out chart line colour names from a fixed palette of eight while keeping a usage count per
 * name. GetColor picks and reserves the least-used name. ReleaseColor returns a name to the pool,
 * so the palette stays evenly spread as series come and go.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Plugin_QuickTrend {
    /// <summary>
    /// Color distributer that ensures each color gets an equal number of usages.
    /// </summary>
    class ColorCycler
    {
        /// <summary>
        /// Maps each palette colour name to the number of series currently holding it.
        /// </summary>
        private Dictionary<string,int> m_Colors;

        public ColorCycler() {
            m_Colors = new Dictionary<string,int>();
            m_Colors.Add("Blue",0);
            m_Colors.Add("Red",0);
            m_Colors.Add("DarkGreen",0);
            m_Colors.Add("DarkGoldenrod",0);
            m_Colors.Add("Cyan",0);
            m_Colors.Add("Magenta",0);
            m_Colors.Add("Orange",0);
            m_Colors.Add("Olive",0);
        }

        public string GetColor() {
            // The 10000 start value means "Black" is returned only if every count is at or above
            // it. ReserveColor then ignores "Black" because it is not a key.
            int minUsage = 10000;
            string minColor = "Black";
            foreach (string color in m_Colors.Keys) {
                // The strict less-than resolves ties in favour of the first key enumerated. For
                // example, with all counts at zero the first enumerated colour wins.
                if (m_Colors[color] < minUsage) {
                    minUsage = m_Colors[color];
                    minColor = color;
                }
            }
            ReserveColor(minColor);
            return minColor;
        }

        public void ReserveColor(string c) {
            if (m_Colors.ContainsKey(c))
                m_Colors[c]++;
        }

        /// <summary>
        /// Counts are not clamped, so a release without a matching reserve goes below zero, and
        /// that colour is then picked first.
        /// </summary>
        public void ReleaseColor(string c) {
            if (m_Colors.ContainsKey(c))
                m_Colors[c]--;
        }
    }
}
