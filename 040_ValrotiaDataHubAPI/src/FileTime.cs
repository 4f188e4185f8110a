/*
 * Stores a 64-bit count of 100-nanosecond intervals since 1601 together with its two 32-bit
 * halves, and keeps both in step whenever either form is set.
 */
using System;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// UTC date/time.  Win32 from 1 January 1601.
    /// Parses either as separate low/high members, or in Ticks without loss
    /// of or adjustment to underlying bits.
    /// </summary>
    public class FileTime : IComparable
    {
        long Ticks;
        uint Low;
        uint High;

        public FileTime(uint lo, uint hi)
        {
            SetLowHigh(lo, hi);
        }

        public FileTime(string lisptime)
        {
            LispString toparse = new LispString(lisptime);
            string[] ts = toparse.GetNextExpression();
            // Expects a two-element expression, low half first, which is the same "(lo hi)" form
            // ToString writes.
            SetLowHigh(uint.Parse(ts[0]), uint.Parse(ts[1]));
        }

        public long SetLowHigh(uint lo, uint hi)
        {
            Low = lo;
            High = hi;
            // E.g. lo 1 and hi 2 give 2 * 2^32 + 1 = 8589934593 ticks.
            Ticks = hi;
            Ticks <<= 32;
            Ticks += lo;
            return Ticks;
        }

        public DateTime ToDateTimeUtc()
        {
            return DateTime.FromFileTimeUtc(Ticks);
        }

        public long FromDateTimeUtc(DateTime utc)
        {
            // This is the reverse split: the low 32 bits go to Low and the next 32 to High.
            Ticks = utc.ToFileTimeUtc();
            Low = (uint)(Ticks & 0xFFFFFFFF);
            High = (uint)((Ticks >> 32) & 0xFFFFFFFF);
            return Ticks;
        }

        public override string ToString()
        {
            return string.Format("({0} {1})", Low, High);
        }

        public int CompareTo(object obj)
        {
            if (obj is FileTime)
            {
                if (Ticks != (obj as FileTime).Ticks)
                    return (Ticks < (obj as FileTime).Ticks) ? -1 : 1;
                return 0;
            }
            // Objects that are not FileTime fall back to comparing string forms.
            return ToString().CompareTo(obj.ToString());
        }
    }
}
