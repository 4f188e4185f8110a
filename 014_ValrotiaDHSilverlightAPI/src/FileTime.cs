/*
 * Holds a Windows FILETIME as a 64-bit tick count together with its low and high 32-bit halves.
 * SetLowHigh and FromDateTimeUtc keep the three in step, and ToString writes them back as "(low
 * high)". Two FileTimes compare by ticks; anything else compares by text.
 */
using System;

namespace Valrotia.DHSilverlightAPI
{
	public class FileTime : IComparable
	{
		private Int64 Ticks = 0;
		private UInt32 Low;
		private UInt32 High;

		/// <summary>
		/// Reads "(low high)", the two 32-bit halves as unsigned decimals.
		/// </summary>
		public FileTime(string lisptime)
		{
			string[] halves = new Valrotia.DataHubAPI.LispString(lisptime).GetNextExpression();
			SetLowHigh(UInt32.Parse(halves[0]), UInt32.Parse(halves[1]));
		}

		public Int64 SetLowHigh(UInt32 lo, UInt32 hi)
		{
			Low = lo;
			High = hi;

			// For example, low 5 and high 1 give (1 << 32) + 5 = 4294967301 ticks.
			Ticks = hi;
			Ticks <<= 32;
			Ticks += lo;

			return Ticks;
		}

		public DateTime ToDateTimeUtc()
		{
			return DateTime.FromFileTimeUtc(Ticks);
		}

		public Int64 FromDateTimeUtc(DateTime utc)
		{
			Ticks = utc.ToFileTimeUtc();
			// Splits the ticks into the same two halves that SetLowHigh joins, so ToString
			// round-trips with the string constructor.
			Low = (UInt32)(Ticks & 0xFFFFFFFF);
			High = (UInt32)((Ticks >> 32) & 0xFFFFFFFF);

			return Ticks;
		}

		public override string ToString()
		{
			return string.Format("({0} {1})", this.Low, this.High);
		}

		public int CompareTo(object obj)
		{
			if (obj is FileTime)
			{
				if (this.Ticks == (obj as FileTime).Ticks)
					return 0;

				if (this.Ticks < (obj as FileTime).Ticks)
					return -1;

				return 1;
			}

			return ToString().CompareTo(obj.ToString());
		}
	}
}
