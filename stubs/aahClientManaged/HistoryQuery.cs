// Stand-in for the queries of the historian client SDK (namespace ElleLix; not served): a
// history query (stored values, or values at evenly spaced times) and an analog summary query
// (first, last and count over a time range), read from the historian server stand-in. The
// aggregation type is taken as given and not applied.
using System;
using System.Collections.Generic;
using System.Linq;
using ElleLix.Server;

namespace ElleLix
{
    public class BaseQueryArgs
    {
        public List<string> TagNames { get; private set; } = new List<string>();
        public HistorianVersionType DataVersion { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        /// <summary>A time of the request in UTC (one without a kind counts as UTC).</summary>
        internal static DateTime Utc(DateTime time)
        {
            return time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : DateTime.SpecifyKind(time, DateTimeKind.Utc);
        }
    }

    public class HistoryQueryArgs : BaseQueryArgs
    {
        public HistorianRetrievalMode RetrievalMode { get; set; }
        public HistorianInterpolationType InterpolationType { get; set; }
        public HistorianAggregationType AggregationType { get; set; }
        public HistorianTimestampRule TimeStampRule { get; set; }
        /// <summary>For interpolated retrieval, the number of intervals the time range is cut into.</summary>
        public ulong Resolution { get; set; }
    }

    public class AnalogSummaryQueryArgs : BaseQueryArgs
    {
    }

    public class HistoryQueryResult
    {
        public string TagName { get; internal set; }
        public DateTime StartDateTime { get; internal set; }
        public DateTime EndDateTime { get; internal set; }
        public double Value { get; internal set; }
        public string StringValue { get; internal set; }
        public uint OpcQuality { get; internal set; }
    }

    public class AnalogSummaryQueryResult
    {
        public string TagName { get; internal set; }
        public double First { get; internal set; }
        public DateTime FirstDateTime { get; internal set; }
        public double Last { get; internal set; }
        public DateTime LastDateTime { get; internal set; }
        public uint ValueCount { get; internal set; }
    }

    /// <summary>The rows of a started query, read one at a time.</summary>
    public abstract class RowQuery<TArgs, TResult> where TArgs : BaseQueryArgs
    {
        readonly HistorianAccess access;
        List<TResult> rows;
        int position;

        internal RowQuery(HistorianAccess access)
        {
            this.access = access;
        }

        public TResult QueryResult { get; private set; }

        public bool StartQuery(TArgs args, out HistorianAccessError error)
        {
            HistorianServer server = access.QueryServer(out error);
            if (server == null)
                return false;
            DateTime start = BaseQueryArgs.Utc(args.StartDateTime);
            DateTime end = BaseQueryArgs.Utc(args.EndDateTime);
            rows = args.TagNames.SelectMany(tag => Rows(args, tag, server.Values(tag), start, end)).ToList();
            position = 0;
            return true;
        }

        internal abstract IEnumerable<TResult> Rows(TArgs args, string tagName, List<StoredValue> values, DateTime start, DateTime end);

        public bool MoveNext(out HistorianAccessError error)
        {
            error = null;
            if (rows == null)
            {
                error = new HistorianAccessError(HistorianAccessError.ErrorTypeValue.InvalidArgument, "The query is not started");
                return false;
            }
            if (position >= rows.Count)
                return false;
            QueryResult = rows[position++];
            return true;
        }

        public bool EndQuery(out HistorianAccessError error)
        {
            error = null;
            rows = null;
            return true;
        }
    }

    public class HistoryQuery : RowQuery<HistoryQueryArgs, HistoryQueryResult>
    {
        internal HistoryQuery(HistorianAccess access) : base(access)
        {
        }

        static HistoryQueryResult Row(string tagName, DateTime time, StoredValue value, double number)
        {
            return new HistoryQueryResult { TagName = tagName, StartDateTime = time, EndDateTime = time, Value = number, StringValue = value.Text, OpcQuality = value.Quality };
        }

        internal override IEnumerable<HistoryQueryResult> Rows(HistoryQueryArgs args, string tagName, List<StoredValue> values, DateTime start, DateTime end)
        {
            if (args.RetrievalMode == HistorianRetrievalMode.Delta)
            {
                foreach (StoredValue value in values.Where(v => v.Time >= start && v.Time <= end))
                    yield return Row(tagName, value.Time, value, value.Value);
                yield break;
            }
            // Interpolated: a row at the start and at the end of each interval, for the times
            // with a stored value at or before them.
            ulong intervals = Math.Max(args.Resolution, 1);
            double stepMs = (end - start).TotalMilliseconds / intervals;
            bool step = args.InterpolationType == HistorianInterpolationType.NoInterpolation || args.InterpolationType == HistorianInterpolationType.StepSample;
            for (ulong i = 0; i <= intervals; i++)
            {
                DateTime time = start.AddMilliseconds(stepMs * i);
                int before = values.FindLastIndex(v => v.Time <= time);
                if (before < 0)
                    continue;
                StoredValue previous = values[before];
                StoredValue next = before + 1 < values.Count ? values[before + 1] : null;
                double number = previous.Value;
                if (!step && next != null && previous.Text == null && previous.Time < time)
                    number += (next.Value - previous.Value) * (time - previous.Time).TotalMilliseconds / (next.Time - previous.Time).TotalMilliseconds;
                yield return Row(tagName, time, previous, number);
            }
        }
    }

    public class AnalogSummaryQuery : RowQuery<AnalogSummaryQueryArgs, AnalogSummaryQueryResult>
    {
        internal AnalogSummaryQuery(HistorianAccess access) : base(access)
        {
        }

        /// <summary>One row for a tag with values in the time range.</summary>
        internal override IEnumerable<AnalogSummaryQueryResult> Rows(AnalogSummaryQueryArgs args, string tagName, List<StoredValue> values, DateTime start, DateTime end)
        {
            List<StoredValue> inRange = values.Where(v => v.Time >= start && v.Time <= end).ToList();
            if (inRange.Count > 0)
            {
                yield return new AnalogSummaryQueryResult
                {
                    TagName = tagName,
                    First = inRange[0].Value,
                    FirstDateTime = inRange[0].Time,
                    Last = inRange[inRange.Count - 1].Value,
                    LastDateTime = inRange[inRange.Count - 1].Time,
                    ValueCount = (uint)inRange.Count
                };
            }
        }
    }
}
