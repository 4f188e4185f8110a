// Stand-in for the hub's historian as the plugins reach it: every value written to a point is kept
// in memory in time order, and the plugins' history queries are answered from it: Raw and
// Statistic through DHCallbackBase.HistoryQuery (times in UNIX seconds), and the Gamma call
// "Valrotia.Historian.Query.Length" that ThreadClass.HistorianQueryLength sends through GammaEval.
// Nothing is kept on disk; other historian calls get no answer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        readonly Dictionary<string, List<HistoryValue>> history = new Dictionary<string, List<HistoryValue>>();

        /// <summary>
        /// The history queries the plugins made, as their argument lists.
        /// </summary>
        public readonly List<string[]> HistoryQueries = new List<string[]>();

        void RecordHistory(PointVQT vqt)
        {
            HistoryValue value = new HistoryValue(vqt.Value, DataPointBase.WindowsTimeToUnixTime(vqt.Timestamp), vqt.Quality);
            lock (history)
            {
                List<HistoryValue> values;
                if (!history.TryGetValue(vqt.Name, out values)) {
                    history[vqt.Name] = values = new List<HistoryValue>();
                }
                values.Insert(values.FindLastIndex(v => v.XAxis <= value.XAxis) + 1, value);
            }
        }

        /// <summary>
        /// The point's values from start for duration seconds (a negative duration: up to now),
        /// with the value before and the value after when outer bounds are asked for.
        /// </summary>
        List<HistoryValue> HistoryBetween(string name, double start, double duration, bool outerbounds)
        {
            double end = duration < 0 ? double.MaxValue : start + duration;
            lock (history)
            {
                List<HistoryValue> values;
                if (!history.TryGetValue(Qualify(name), out values)) {
                    return new List<HistoryValue>();
                }
                int first = values.FindIndex(v => v.XAxis >= start);
                int last = values.FindLastIndex(v => v.XAxis <= end);
                if (first < 0) {
                    first = values.Count;
                }
                if (outerbounds) {
                    first = Math.Max(first - 1, 0);
                    last = Math.Min(last + 1, values.Count - 1);
                }
                return last < first ? new List<HistoryValue>() : values.GetRange(first, last - first + 1);
            }
        }

        /// <summary>
        /// {"Raw", point, start, duration, outerbounds} gives the values; {"Statistic", name,
        /// point, start, duration, period} one value a period: its Min, Max or (any other name)
        /// Average, at the period's start.
        /// </summary>
        public HistoryBuffer HistoryQuery(string[] args)
        {
            lock (HistoryQueries)
            {
                HistoryQueries.Add(args);
            }
            Func<int, double> number = i => double.Parse(args[i], CultureInfo.InvariantCulture);
            HistoryBuffer result = new HistoryBuffer();
            switch (args[0])
            {
                case "Raw":
                    result.Values = HistoryBetween(args[1], number(2), number(3), args[4] == "1").ToArray();
                    return result;
                case "Statistic":
                    double start = number(3), period = number(5);
                    result.Values = HistoryBetween(args[2], start, number(4), false)
                        .GroupBy(v => Math.Floor((v.XAxis - start) / period))
                        .Select(g => new HistoryValue(
                            args[1] == "Min" ? g.Min(v => v.Value) : args[1] == "Max" ? g.Max(v => v.Value) : g.Average(v => v.Value),
                            start + g.Key * period))
                        .ToArray();
                    return result;
            }
            return null;
        }

        /// <summary>
        /// The historian's Gamma calls: Query.Length "point" start span (start a Windows date,
        /// span in seconds, negative: up to now) answers "point" count; other calls get no answer.
        /// </summary>
        public string HistorianCall(string command)
        {
            Match length = Regex.Match(command, "Valrotia\\.Historian\\.Query\\.Length \"([^\"]*)\" (\\S+) (\\S+?)\"\\)");
            if (!length.Success) {
                return null;
            }
            double start = DataPointBase.WindowsTimeToUnixTime(double.Parse(length.Groups[2].Value, CultureInfo.CurrentCulture));
            int count = HistoryBetween(length.Groups[1].Value, start, double.Parse(length.Groups[3].Value, CultureInfo.CurrentCulture), false).Count;
            return "\"" + length.Groups[1].Value + "\" " + count;
        }

    }
}
