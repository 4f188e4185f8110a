/*
 * Keeps a fixed table of named colors and turns strings into shared color entries, each holding a
 * name, a packed 32-bit code, a Color and a SolidColorBrush. The static constructor runs once,
 * before first use. It unpacks every code into a Color and brush, then indexes the entries by the
 * upper-case string form of their Color. GetColorDetail tries three lookups in turn: that index,
 * then a "#AARRGGBB" hex parse that yields a fresh "Custom" entry, then a case-insensitive name
 * search. Predefined entries are handed out as the same shared instances on every call.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Browser;

namespace Valrotia.DataHubWebView
{    
    /// <summary>
    /// Provides support for Color
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// The full table in name order, filled once by the static constructor; its entries get
        /// their Color and Brush there as well.
        /// </summary>
        private static IList<ColorDetail> PredefinedColors;
        /// <summary>
        /// Holds the very same list object as PredefinedColors, so the list GetColorSet hands out
        /// is the live table and any change a caller makes to it is seen by every later caller.
        /// </summary>
        private static IList<ColorDetail> m_ColorSet;
        /// <summary>
        /// Maps the upper-cased string form of each entry's Color to the entry, plus one extra
        /// entry under the literal key "Custom"; its Values also drive the name search in
        /// GetColorDetail.
        /// </summary>
        private static IDictionary<string, ColorDetail> m_DictionaryOfPredefinedColors;

        /// <summary>
        /// The steps must run in this order: Color and Brush are filled in before the dictionary is
        /// built, because the dictionary keys come from item.Color; built the other way round,
        /// every key would come from a default Color and all but the first entry would be dropped
        /// as duplicates.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ColorHelper()
        {
            // Each Code packs alpha, red, green and blue into one uint, with alpha in the top
            // byte; for example White is uint.MaxValue, so all four channels are 255.
            PredefinedColors = new List<ColorDetail>
            {
                new ColorDetail { Name = "Aliceblue", Code = 4293982463u },
                new ColorDetail { Name = "AntiqueWhite", Code = 4294634455u },
                new ColorDetail { Name = "Aquamarine", Code = 4286578644u },
                new ColorDetail { Name = "Azure", Code = 4293984255u },
                new ColorDetail { Name = "Beige", Code = 4294309340u },
                new ColorDetail { Name = "Bisque", Code = 4294960324u },
                new ColorDetail { Name = "Black", Code = 4278190080u },
                new ColorDetail { Name = "BlanchedAlmond", Code = 4294962125u },
                new ColorDetail { Name = "Blue", Code = 4278190335u },
                new ColorDetail { Name = "BlueViolet", Code = 4287245282u },
                new ColorDetail { Name = "Brown", Code = 4289014314u },
                new ColorDetail { Name = "BurlyWood", Code = 4292786311u },
                new ColorDetail { Name = "CadetBlue", Code = 4284456608u },
                new ColorDetail { Name = "Chartreuse", Code = 4286578432u },
                new ColorDetail { Name = "Chocolate", Code = 4291979550u },
                new ColorDetail { Name = "Coral", Code = 4294934352u },
                new ColorDetail { Name = "CornflowerBlue", Code = 4284782061u },
                new ColorDetail { Name = "Cornsilk", Code = 4294965468u },
                new ColorDetail { Name = "Crimson", Code = 4292613180u },
                new ColorDetail { Name = "Cyan", Code = 4278255615u },
                new ColorDetail { Name = "DarkBlue", Code = 4278190219u },
                new ColorDetail { Name = "DarkCyan", Code = 4278225803u },
                new ColorDetail { Name = "DarkGoldenrod", Code = 4290283019u },
                new ColorDetail { Name = "DarkGray", Code = 4289309097u },
                new ColorDetail { Name = "DarkGreen", Code = 4278215680u },
                new ColorDetail { Name = "DarkKhaki", Code = 4290623339u },
                new ColorDetail { Name = "DarkMagenta", Code = 4287299723u },
                new ColorDetail { Name = "DarkOliveGreen", Code = 4283788079u },
                new ColorDetail { Name = "DarkOrange", Code = 4294937600u },
                new ColorDetail { Name = "DarkOrchid", Code = 4288230092u },
                new ColorDetail { Name = "DarkRed", Code = 4287299584u },
                new ColorDetail { Name = "DarkSalmon", Code = 4293498490u },
                new ColorDetail { Name = "DarkSeaGreen", Code = 4287609999u },
                new ColorDetail { Name = "DarkSlateBlue", Code = 4282924427u },
                new ColorDetail { Name = "DarkSlateGray", Code = 4281290575u },
                new ColorDetail { Name = "DarkTurquoise", Code = 4278243025u },
                new ColorDetail { Name = "DarkViolet", Code = 4287889619u },
                new ColorDetail { Name = "DeepPink", Code = 4294907027u },
                new ColorDetail { Name = "DeepSkyBlue", Code = 4278239231u },
                new ColorDetail { Name = "DimGray", Code = 4285098345u },
                new ColorDetail { Name = "DodgerBlue", Code = 4280193279u },
                new ColorDetail { Name = "Firebrick", Code = 4289864226u },
                new ColorDetail { Name = "FloralWhite", Code = 4294966000u },
                new ColorDetail { Name = "ForestGreen", Code = 4280453922u },
                new ColorDetail { Name = "Gainsboro", Code = 4292664540u },
                new ColorDetail { Name = "GhostWhite", Code = 4294506751u },
                new ColorDetail { Name = "Gold", Code = 4294956800u },
                new ColorDetail { Name = "Goldenrod", Code = 4292519200u },
                new ColorDetail { Name = "Gray", Code = 4286611584u },
                new ColorDetail { Name = "Green", Code = 4278222848u },
                new ColorDetail { Name = "GreenYellow", Code = 4289593135u },
                new ColorDetail { Name = "Honeydew", Code = 4293984240u },
                new ColorDetail { Name = "HotPink", Code = 4294928820u },
                new ColorDetail { Name = "IndianRed", Code = 4291648604u },
                new ColorDetail { Name = "Indigo", Code = 4283105410u },
                new ColorDetail { Name = "Ivory", Code = 4294967280u },
                new ColorDetail { Name = "Khaki", Code = 4293977740u },
                new ColorDetail { Name = "Lavender", Code = 4293322490u },
                new ColorDetail { Name = "LavenderBlush", Code = 4294963445u },
                new ColorDetail { Name = "LawnGreen", Code = 4286381056u },
                new ColorDetail { Name = "LemonChiffon", Code = 4294965965u },
                new ColorDetail { Name = "LightBlue", Code = 4289583334u },
                new ColorDetail { Name = "LightCoral", Code = 4293951616u },
                new ColorDetail { Name = "LightCyan", Code = 4292935679u },
                new ColorDetail { Name = "LightGoldenrodYellow", Code = 4294638290u },
                new ColorDetail { Name = "LightGray", Code = 4292072403u },
                new ColorDetail { Name = "LightGreen", Code = 4287688336u },
                new ColorDetail { Name = "LightPink", Code = 4294948545u },
                new ColorDetail { Name = "LightSalmon", Code = 4294942842u },
                new ColorDetail { Name = "LightSeaGreen", Code = 4280332970u },
                new ColorDetail { Name = "LightSkyBlue", Code = 4287090426u },
                new ColorDetail { Name = "LightSlateGray", Code = 4286023833u },
                new ColorDetail { Name = "LightSteelBlue", Code = 4289774814u },
                new ColorDetail { Name = "LightYellow", Code = 4294967264u },
                new ColorDetail { Name = "Lime", Code = 4278255360u },
                new ColorDetail { Name = "LimeGreen", Code = 4281519410u },
                new ColorDetail { Name = "Linen", Code = 4294635750u },
                new ColorDetail { Name = "Magenta", Code = 4294902015u },
                new ColorDetail { Name = "Maroon", Code = 4286578688u },
                new ColorDetail { Name = "MediumAquamarine", Code = 4284927402u },
                new ColorDetail { Name = "MediumBlue", Code = 4278190285u },
                new ColorDetail { Name = "MediumOrchid", Code = 4290401747u },
                new ColorDetail { Name = "MediumPurple", Code = 4287852763u },
                new ColorDetail { Name = "MediumSeaGreen", Code = 4282168177u },
                new ColorDetail { Name = "MediumSlateBlue", Code = 4286277870u },
                new ColorDetail { Name = "MediumSpringGreen", Code = 4278254234u },
                new ColorDetail { Name = "MediumTurquoise", Code = 4282962380u },
                new ColorDetail { Name = "MediumVioletRed", Code = 4291237253u },
                new ColorDetail { Name = "MidnightBlue", Code = 4279834992u },
                new ColorDetail { Name = "MintCream", Code = 4294311930u },
                new ColorDetail { Name = "MistyRose", Code = 4294960353u },
                new ColorDetail { Name = "Moccasin", Code = 4294960309u },
                new ColorDetail { Name = "NavajoWhite", Code = 4294958765u },
                new ColorDetail { Name = "Navy", Code = 4278190208u },
                new ColorDetail { Name = "OldLace", Code = 4294833638u },
                new ColorDetail { Name = "Olive", Code = 4286611456u },
                new ColorDetail { Name = "OliveDrab", Code = 4285238819u },
                new ColorDetail { Name = "Orange", Code = 4294944000u },
                new ColorDetail { Name = "OrangeRed", Code = 4294919424u },
                new ColorDetail { Name = "Orchid", Code = 4292505814u },
                new ColorDetail { Name = "PaleGoldenrod", Code = 4293847210u },
                new ColorDetail { Name = "PaleGreen", Code = 4288215960u },
                new ColorDetail { Name = "PaleTurquoise", Code = 4289720046u },
                new ColorDetail { Name = "PaleVioletRed", Code = 4292571283u },
                new ColorDetail { Name = "PapayaWhip", Code = 4294963157u },
                new ColorDetail { Name = "PeachPuff", Code = 4294957753u },
                new ColorDetail { Name = "Peru", Code = 4291659071u },
                new ColorDetail { Name = "Pink", Code = 4294951115u },
                new ColorDetail { Name = "Plum", Code = 4292714717u },
                new ColorDetail { Name = "PowderBlue", Code = 4289781990u },
                new ColorDetail { Name = "Purple", Code = 4286578816u },
                new ColorDetail { Name = "Red", Code = 4294901760u },
                new ColorDetail { Name = "RosyBrown", Code = 4290547599u },
                new ColorDetail { Name = "RoyalBlue", Code = 4282477025u },
                new ColorDetail { Name = "SaddleBrown", Code = 4287317267u },
                new ColorDetail { Name = "Salmon", Code = 4294606962u },
                new ColorDetail { Name = "SandyBrown", Code = 4294222944u },
                new ColorDetail { Name = "SeaGreen", Code = 4281240407u },
                new ColorDetail { Name = "SeaShell", Code = 4294964718u },
                new ColorDetail { Name = "Sienna", Code = 4288696877u },
                new ColorDetail { Name = "Silver", Code = 4290822336u },
                new ColorDetail { Name = "SkyBlue", Code = 4287090411u },
                new ColorDetail { Name = "SlateBlue", Code = 4285160141u },
                new ColorDetail { Name = "SlateGray", Code = 4285563024u },
                new ColorDetail { Name = "Snow", Code = 4294966010u },
                new ColorDetail { Name = "SpringGreen", Code = 4278255487u },
                new ColorDetail { Name = "SteelBlue", Code = 4282811060u },
                new ColorDetail { Name = "Tan", Code = 4291998860u },
                new ColorDetail { Name = "Teal", Code = 4278222976u },
                new ColorDetail { Name = "Thistle", Code = 4292394968u },
                new ColorDetail { Name = "Tomato", Code = 4294927175u },
                new ColorDetail { Name = "Transparent", Code = 16777215u },
                new ColorDetail { Name = "Turquoise", Code = 4282441936u },
                new ColorDetail { Name = "Violet", Code = 4293821166u },
                new ColorDetail { Name = "Wheat", Code = 4294303411u },
                new ColorDetail { Name = "White", Code = uint.MaxValue },
                new ColorDetail { Name = "WhiteSmoke", Code = 4294309365u },
                new ColorDetail { Name = "Yellow", Code = 4294967040u },
                new ColorDetail { Name = "YellowGreen", Code = 4288335154u },
            };

            // Shares the list rather than copying it, so both fields always refer to one table.
            m_ColorSet = PredefinedColors;
            foreach (ColorDetail colorDetail in PredefinedColors)
            {
                byte[] bytes;
                // On a little-endian platform, bytes[0] is the lowest byte of the code (blue) and
                // bytes[3] the highest (alpha).
                bytes = BitConverter.GetBytes(colorDetail.Code);
                // The bytes are passed highest first to match FromArgb's alpha, red, green, blue
                // order; for uint.MaxValue all four are 255, giving opaque white.
                colorDetail.Color = Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
                // Each predefined entry gets one brush created here; callers who receive the entry
                // share that brush.
                colorDetail.Brush = new SolidColorBrush(colorDetail.Color);
            }

            m_DictionaryOfPredefinedColors = new Dictionary<string, ColorDetail>();
            foreach (var item in PredefinedColors)
            {
                // Keys use Color.ToString() upper-cased, so a later lookup of "#ffffffff"
                // upper-cases to the same key as White; if two entries had the same color, only
                // the first in list order would be indexed.
                if (!m_DictionaryOfPredefinedColors.ContainsKey(item.Color.ToString().ToUpper()))
                {
                    m_DictionaryOfPredefinedColors.Add(item.Color.ToString().ToUpper(), item);
                }
            }

            // The "Custom" entry has no Color, Brush or Code set. Its key is not upper-case, so
            // the upper-cased key lookup never finds it; an input such as "custom" reaches it only
            // through the name search below.
            m_DictionaryOfPredefinedColors.Add("Custom", new ColorDetail { Name = "Custom"});
        }

        /// <summary>
        /// Returns the color set (ordered by color name)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IList<ColorDetail> GetColorSet()
        {
            // Returns the shared list itself, not a copy.
            return m_ColorSet;
        }

        /// <summary>
        /// Returns ColorDetail by color name.
        /// If the color name is not found, null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ColorDetail GetColorDetail(string colorString)
        {
            // Null, empty or whitespace-only input gives null before any lookup.
            if (string.IsNullOrEmpty(colorString) || colorString.Trim() == string.Empty)
            {
                return null;
            }

            // This is an exact key match on the untrimmed input, so " #FFFFFFFF" with a leading
            // space misses here and goes on to the hex branch, which trims.
            if (m_DictionaryOfPredefinedColors.ContainsKey(colorString.ToUpper()))
            {
                // Returns the shared table entry, so any change a caller makes to it is seen by
                // every later lookup.
                return m_DictionaryOfPredefinedColors[colorString.ToUpper()];
            }
            else if (colorString.Trim()[0] == '#')
            {
                // Colors.Transparent serves as the failure value, so input that does not parse and
                // input that parses to exactly Colors.Transparent both skip the block below and
                // end in null.
                var color = ColorHelper.GetColorFromHexString(colorString, Colors.Transparent);
                if (color != Colors.Transparent)
                {
                    ColorDetail result = new ColorDetail();
                    // Rebuilds the packed code in the table's layout: on a little-endian platform
                    // the array is read lowest byte first, so alpha lands in the top byte, as in
                    // the predefined codes.
                    result.Code = BitConverter.ToUInt32(new byte[] { color.B, color.G, color.R, color.A }, 0);
                    // Hex colors outside the table come back as a new entry on each call, always
                    // named "Custom" and not stored in the dictionary.
                    result.Name = "Custom";
                    result.Color = color;
                    result.Brush = new SolidColorBrush(result.Color);
                    return result;
                }
            }
            else
            {
                // Compares names after upper-casing both sides, with the input trimmed; this
                // covers every indexed predefined entry and the "Custom" entry, and the first
                // match is returned.
                foreach (ColorDetail item in m_DictionaryOfPredefinedColors.Values)
                {
                    if (item.Name.ToUpper() == colorString.Trim().ToUpper())
                    {
                        return item;
                    }
                }
            }

            // Reached when the hex parse fails, when the result equals Colors.Transparent, or when
            // no name matches.
            return null;
        }

        /// <summary>
        /// Returns the color given by a hex string in the format #AARRGGBB,
        /// or the given default if the string is not in that format.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Color GetColorFromHexString(string s, Color dflt)
        {
            // GetColorDetail only calls this with a non-empty string that starts with '#' once
            // trimmed; the trim also lets surrounding spaces through.
            s = s.Trim();
            if (s == null || s == "" || s[0] != '#')
            {
                // Anything not starting with '#' gives the caller's default.
                return dflt;
            }

            // Only "#AARRGGBB" (9 chars) is accepted; "#RRGGBB" and other lengths fall back to the
            // default. Non-hex digits also give the default.
            if (s.Length == 9)
            {
                // Drops the '#', leaving eight hex digits read in pairs as alpha, red, green and
                // blue; for example "#80FF0000" gives A=128, R=255, G=0, B=0.
                s = s.Substring(1);
                try
                {
                    // Two hex digits can be at most FF, so no pair can exceed a byte; bad
                    // characters throw and are caught below.
                    byte color1 = Convert.ToByte(s.Substring(0, 2), 16);
                    byte color2 = Convert.ToByte(s.Substring(2, 2), 16);
                    byte color3 = Convert.ToByte(s.Substring(4, 2), 16);
                    byte color4 = Convert.ToByte(s.Substring(6, 2), 16);
                    return Color.FromArgb(color1, color2, color3, color4);
                }
                catch (FormatException)
                {
                    // Non-hex characters such as "#GG000000" make Convert.ToByte throw
                    // FormatException, which maps to the default.
                    return dflt;
                }
                catch (ArgumentException)
                {
                    // A leading '-', as in "#-1000000", is refused by Convert.ToByte in base 16.
                    return dflt;
                }
            }

            // Other lengths fall through to here, so the short "#RRGGBB" form such as "#FF0000"
            // gives the default, and GetColorDetail then returns null.
            return dflt;
        }
    }
}
