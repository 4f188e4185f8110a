/*
 * Converts between OLE Automation dates (days since 1899-12-30, as a double) and DateTime. It does
 * the arithmetic on ticks, using 864e9 ticks per day, so sub-millisecond precision is kept. It
 * also splits sequences into fixed-size chunks.
 */
using System;
using System.Collections.Generic;

namespace Valrotia
{
	public static class DateTimeHelper
	{
		static readonly DateTime oaEpoch = new DateTime(1899, 12, 30);
		public static DateTime FromOADateUtc(this double oadate)
		{
			var prelim = DateTime.SpecifyKind(FromOADatePrecise(oadate), DateTimeKind.Utc);
			// Replaces the millisecond part with one taken from the fractional seconds of
			// oadate*86400. A fraction of .25 s gives 250 ms.
			var retVal = prelim.AddMilliseconds(((oadate * 24 * 3600) % 1) * 1000 - prelim.Millisecond);
			return retVal;
		}

		public static DateTime FromOADateLocal(this double oadate)
		{
			return DateTime.SpecifyKind(FromOADatePrecise(oadate), DateTimeKind.Local);
		}

		public static DateTime FromOADatePrecise(this double d)
		{
			// Written as !(d >= 0) so NaN is rejected along with negatives.
			if(!(d >= 0.0))
			{
				throw new ArgumentOutOfRangeException();
			}
			// 864e9 ticks make one day, so 1.5 gives 1899-12-31 12:00.
			return oaEpoch + TimeSpan.FromTicks(Convert.ToInt64(d * 864e9));
		}

		public static double ToOADatePrecise(this DateTime dt)
		{
			if(dt < oaEpoch)
			{
				throw new ArgumentOutOfRangeException();
			}
			return Convert.ToDouble((dt - oaEpoch).Ticks) / 864e9;
		}

		public static IEnumerable<IEnumerable<T>> Section<T>(
				this IEnumerable<T> source, int length)
		{
			// Because this is an iterator, a bad length throws only on first enumeration.
			if(length <= 0)
				throw new ArgumentOutOfRangeException("length");

			List<T> section = new List<T>(length);
			foreach(var item in source)
			{
				section.Add(item);
				if(section.Count == length)
				{
					yield return section.AsReadOnly();
					// A new list is made after each yield so chunks already handed out are not
					// overwritten.
					section = new List<T>(length);
				}
			}

			if(section.Count > 0)
				yield return section.AsReadOnly();
		}
	}
}
