using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Valrotia
{
    /// <summary>
    /// Basic structure that duplicates FILETIME indication of time.
    /// see http://msdn.microsoft.com/en-us/library/ms724284(VS.85).aspx
    /// </summary>
    public class FileTime : IComparable
    {
        /// <summary>
        /// Filetime as calculated from the low and high fragments.
        /// </summary>
        long Ticks;
        /// <summary>
        /// Low fragment of a FILETIME
        /// </summary>
        uint Low;
        /// <summary>
        /// High Fragment of a FILETIME
        /// </summary>
        uint High;
        /// <summary>
        /// Constructor from low and high fragments
        /// </summary>
        /// <param name="lo">low fragment</param>
        /// <param name="hi">high fragment</param>
        public FileTime(uint lo, uint hi)
        {
            SetLowHigh(lo, hi);
        }
        /// <summary>
        /// Constructor from a DateTime
        /// </summary>
        /// <param name="dt">a UTC time</param>
        public FileTime(DateTime dt)
        {
            FromDateTimeUtc(dt);
        }
        /// <summary>
        /// Constructor from a LispString
        /// </summary>
        /// <param name="lisptime">Lisp expression holding the low and high fragments</param>
        public FileTime(string lisptime)
        {
            LispString str = new LispString(lisptime);
            string[] lo_hi = str.GetNextExpression();
            // The expression must yield at least two unsigned fields, low first and then high.
            // uint.Parse throws on negative or out-of-range text.
            SetLowHigh(uint.Parse(lo_hi[0]), uint.Parse(lo_hi[1]));
        }

        public long SetLowHigh(uint lo, uint hi)
        {
            Low = lo;
            High = hi;
            // Example: hi = 1 and lo = 5 give Ticks = 4294967296 + 5 = 4294967301.
            Ticks = hi;
            Ticks <<= 32;
            Ticks += lo;
            return Ticks;
        }
        /// <summary>
        /// Gets the time as indicated by the low and high fragments.
        /// </summary>
        public DateTime ToDateTimeUtc()
        {
            // A high part above 0x7FFFFFFF makes Ticks negative, and DateTime.FromFileTimeUtc
            // throws ArgumentOutOfRangeException for negative values.
            return DateTime.FromFileTimeUtc(this.Ticks);
        }
        /// <summary>
        /// Convert UTC filetime to local time.
        /// </summary>
        public DateTime ToDateTimeLocal()
        {
            return ToDateTimeUtc().ToLocalTime();
        }
        /// <summary>
        /// Sets the low and high fragments of the filetime from a UTC DateTime.
        /// </summary>
        /// <param name="utc">a UTC time</param>
        public long FromDateTimeUtc(DateTime utc)
        {
            Ticks = 0;
            // MinValue maps to 0. Times that ToFileTimeUtc cannot represent throw, and the catch
            // leaves Ticks at 0.
            if (utc != DateTime.MinValue)
            {
                try
                {
                    Ticks = utc.ToFileTimeUtc();
                }catch{}
            }
            // The split keeps Low and High consistent with Ticks for ToString and SetLowHigh.
            Low = (uint)(Ticks & 0xFFFFFFFF);
            High = (uint)((Ticks >> 32) & 0xFFFFFFFF);
            return Ticks;
        }
        /// <summary>
        /// Express filetime as a Lisp expression containing low and high fragments.
        /// </summary>
        public override string ToString()
        {
            // Low comes first, so hi = 1 and lo = 5 print as "(5 1)", the same order the string
            // constructor reads.
            return string.Format("({0} {1})", Low, High);
        }
        /// <summary>
        /// Need to overload this for sorting.
        /// </summary>
        /// <param name="obj">Object to be compared against</param>
        /// <returns>integer indicating sorting order</returns>
        public int CompareTo(object obj)
        {
            // Anything that is not a FileTime is compared by text, and null throws.
            if (obj is FileTime)
            {
                if (this.Ticks == (obj as FileTime).Ticks)
                    return 0;
                else if (this.Ticks < (obj as FileTime).Ticks)
                    return -1;
                else
                    return 1;
            }
            else
                return this.ToString().CompareTo(obj.ToString());
        }

        public static string FileTimeString(DateTime dt)
        {
            FileTime ft = new FileTime(dt);
            return ft.ToString();
        }
    }
}
