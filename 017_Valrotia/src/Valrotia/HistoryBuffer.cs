using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// One historical sample: a value, its quality, and its time in UNIX seconds (XAxis).
    /// </summary>
    public class HistoryValue
    {
        public object ValueObj;

        public double XAxis;

        public PointQuality Quality = PointQuality.GOOD;

        public HistoryValue()
        {
        }

        public HistoryValue(object value, double xaxis)
        {
            ValueObj = value;
            XAxis = xaxis;
        }

        public HistoryValue(object value, double xaxis, PointQuality quality)
            : this(value, xaxis)
        {
            Quality = quality;
        }

        /// <summary>
        /// The value as a number; a value that is not numeric reads as 0.
        /// </summary>
        public double Value
        {
            get { try { return Convert.ToDouble(ValueObj, System.Globalization.CultureInfo.InvariantCulture); } catch { return 0; } }
            set { ValueObj = value; }
        }

        public object PointValue
        {
            get { return ValueObj; }
            set { ValueObj = value; }
        }

        public PointQuality PointQuality
        {
            get { return Quality; }
            set { Quality = value; }
        }

        public double Timestamp
        {
            get { return XAxis; }
            set { XAxis = value; }
        }

        /// <summary>
        /// The value as it stands in a Lisp reply: a string quoted and escaped, a number as it
        /// is.
        /// </summary>
        public string LispValue
        {
            get { return ValueObj is string ? LispString.EscapedString((string)ValueObj, true) : DataPointBase.StringValueOf(ValueObj); }
        }

        /// <summary>
        /// The time as a UTC date.
        /// </summary>
        public DateTime DateTime
        {
            get { return UnixTimeToDateTime(XAxis); }
        }

        public double AsDouble
        {
            get { return Value; }
        }

        public static DateTime UnixTimeToDateTime(double secs)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(secs);
        }
    }

    /// <summary>
    /// A series of historical samples in time order, as answered by a historian query.
    /// </summary>
    public class HistoryBuffer
    {
        public HistoryValue[] Values;

        public HistoryBuffer()
            : this(0)
        {
        }

        /// <summary>
        /// Allocates count empty samples, to be filled in place through Values.
        /// </summary>
        public HistoryBuffer(int count)
        {
            Values = new HistoryValue[count];
            for (int i = 0; i < count; i++) {
                Values[i] = new HistoryValue();
            }
        }

        public int Count
        {
            get { return Values.Length; }
        }

        public void Add(HistoryValue value)
        {
            Array.Resize(ref Values, Values.Length + 1);
            Values[Values.Length - 1] = value;
        }

        /// <summary>
        /// Adds each token as one sample value.
        /// </summary>
        public void Add(string[] values)
        {
            foreach (string value in values) {
                Add(new HistoryValue(value, 0));
            }
        }

        /// <summary>
        /// Drops the unfilled samples left at the end.
        /// </summary>
        /// <summary>
        /// Drops the samples at the end that repeat the value before them (within the tolerance),
        /// keeping the first of the run.
        /// </summary>
        public void TrimEqualEnd(double tolerance)
        {
            int count = Count;
            while (count > 1 && Math.Abs(Values[count - 1].Value - Values[count - 2].Value) <= tolerance) {
                count--;
            }
            if (count < Count) {
                Values = Values.Take(count).ToArray();
            }
        }

        /// <summary>
        /// True when no sample is older than the one before it.
        /// </summary>
        public bool TimeIsIncreasing()
        {
            for (int i = 1; i < Count; i++) {
                if (Values[i].XAxis < Values[i - 1].XAxis) {
                    return false;
                }
            }
            return true;
        }

        public void ShortenToFit()
        {
            Values = Values.Where(v => v != null && (v.ValueObj != null || v.XAxis != 0)).ToArray();
        }

        public static HistoryBuffer Append(params HistoryBuffer[] buffers)
        {
            HistoryBuffer result = new HistoryBuffer();
            result.Values = buffers.Where(b => b != null).SelectMany(b => b.Values).ToArray();
            return result;
        }
    }
}
