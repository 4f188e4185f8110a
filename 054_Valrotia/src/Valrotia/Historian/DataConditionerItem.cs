/*
 * Reduces one named series of points to one result per time window: First, Last, Max, Min, Mean,
 * MinMax, or None, which keeps the raw points. Add folds each point into running state. When a
 * point falls past the current window, Add flushes that window's result into a pending list and
 * advances TimeBase. GetReadyValues hands the pending list to the caller and can force the open
 * window closed first. In manual mode Add never closes windows, so results appear only through a
 * forced GetReadyValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.Historian
{
    public class DataConditionerItem
    {
        public string Name { get; set; }

        public TimeSpan AccumulationTime { get; set; }

        public AccumulationTypes AccumulationType { get; set; }

        /// <summary>
        /// DateTime.MinValue marks that no point has arrived yet; the first Add sets the window
        /// start from that point.
        /// </summary>
        public DateTime TimeBase { get; set; } = DateTime.MinValue;
        List<PointVQT> RawValues { get; set; }

        List<PointVQT> PendingValues { get; set; }

        PointVQT[] ComputedValues { get; set; }

        int Count { get; set; }
        double Sum { get; set; }

        public bool IsManual { get; private set; }

        public DataConditionerItem(string name, AccumulationTypes accumulationType, TimeSpan accumulationTime, bool isManual)
        {
            AccumulationTime = accumulationTime;
            Name = name;
            AccumulationType = accumulationType;
            PendingValues = new List<PointVQT>();
            IsManual = isManual;
            Initialize();
        }

        public bool Add(PointVQT newValue)
        {
            bool retVal = false;

            var cnt = PendingValues.Count;

            if (TimeBase == DateTime.MinValue)
            {
                TimeBase = newValue.DateTime; // Point timestamps are in UTC
            }

            // With no window length or no reduction, points go straight to the pending list and
            // Add returns true.
            if (AccumulationTime <= TimeSpan.Zero || AccumulationType == AccumulationTypes.None)
            {
                // A manual item skips this shortcut and the window check below, so its points are
                // only folded into the running state.
                if (!IsManual)
                {
                    PendingValues.Add(newValue);
                    return PendingValues.Count > cnt;
                }
            }
            // Example with TimeBase 10:00:00 and 60 s windows: a point at 10:00:40 joins the
            // window. A point at 10:02:30 flushes it, and IncrementTimeBase moves TimeBase to
            // 10:02:00 before that point is folded into the new window.
            if (!IsManual && newValue.DateTime > TimeBase + AccumulationTime)
            {
                PendingValues.AddRange(Compute());
                Initialize();
                IncrementTimeBase(newValue.DateTime     );
            }

            // Count is the number of points in the current window and serves only as the Mean
            // divisor.
            Count++;

            switch (AccumulationType)
            {
                case AccumulationTypes.First:
                    {
                        if (ComputedValues[0] == null)
                        {
                            ComputedValues[0] = newValue;
                        }
                    }
                    break;

                case AccumulationTypes.Last:
                    {
                        ComputedValues[0] = newValue;
                    }
                    break;

                case AccumulationTypes.Max:
                    {
                        if (ComputedValues[0] == null || Convert.ToDouble(ComputedValues[0].Value) < Convert.ToDouble(newValue.Value))
                        {
                            ComputedValues[0] = newValue;
                        }
                    }
                    break;

                case AccumulationTypes.Mean:
                    {
                        // Mean keeps a running sum and the latest point, whose name, quality and
                        // timestamp label the average.
                        Sum += Convert.ToDouble(newValue.Value);
                        ComputedValues[0] = newValue;
                    }
                    break;

                case AccumulationTypes.Min:
                    {
                        if (ComputedValues[0] == null || Convert.ToDouble(ComputedValues[0].Value) > Convert.ToDouble(newValue.Value))
                        {
                            ComputedValues[0] = newValue;
                        }
                    }
                    break;

                case AccumulationTypes.MinMax:
                    {
                        if (ComputedValues[0] == null || Convert.ToDouble(ComputedValues[0].Value) > Convert.ToDouble(newValue.Value))
                        {
                            ComputedValues[0] = newValue;
                        }
                        if (ComputedValues[1] == null || Convert.ToDouble(ComputedValues[1].Value) < Convert.ToDouble(newValue.Value))
                        {
                            ComputedValues[1] = newValue;
                        }
                    }
                    break;

                case AccumulationTypes.None:
                    {
                        RawValues.Add(newValue);
                    }
                    break;
            }

            retVal = PendingValues.Count > cnt;

            return retVal;
        }

        /// <summary>
        /// Resets the running state for a new window: MinMax needs two slots (min, max), None needs
        /// a raw list, and every other type needs one slot.
        /// </summary>
        void Initialize()
        {
            Count = 0;
            Sum = 0.0;

            // Get rid of no-longer-needed resources (for client-side visibility)
            RawValues = null;

            switch (AccumulationType)
            {
                case AccumulationTypes.MinMax:
                    ComputedValues = new PointVQT[2];
                    break;

                case AccumulationTypes.None:
                    ComputedValues = null;
                    RawValues = new List<PointVQT>();
                    break;

                default:
                    ComputedValues = new PointVQT[1];
                    break;
            }
        }

        void IncrementTimeBase(DateTime referenceTime)
        {
            // Moves TimeBase forward in whole windows while the window end is still before the
            // reference, so window edges stay aligned to the first point's time.
            if (AccumulationTime.TotalSeconds > 0)
            {
                while (TimeBase + AccumulationTime < referenceTime)
                {
                    TimeBase += AccumulationTime;
                }
            }
            else
            {
                // With a zero or negative window, the window simply restarts at the reference
                // time.
                TimeBase = referenceTime;
            }
        }

        PointVQT[] Compute()
        {
            var retVal = ComputedValues; // Default to current values

            switch (AccumulationType)
            {
                case AccumulationTypes.Mean:
                    {
                        // Compute the output from running variables
                        if (ComputedValues[0] != null)
                        {
                            // Example: values 2, 4 and 9 give Sum 15 and Count 3, so the output is
                            // 5 with the last point's quality and timestamp.
                            retVal = new PointVQT[]
                            {
                                new PointVQT(ComputedValues[0].Name, Sum / Count, ComputedValues[0].Quality, ComputedValues[0].Timestamp)
                            };
                        }
                    }
                    break;

                case AccumulationTypes.MinMax:
                    {
                        // If the min and max values ended up being the same, return a single value instead
                        if (ComputedValues[0] == ComputedValues[1])
                        {
                            retVal = new PointVQT[]
                            {
                                ComputedValues[0]
                            };
                        }
                    }
                    break;

                case AccumulationTypes.None:
                    {
                        // Return the raw values
                        retVal = RawValues.ToArray();
                    }
                    break;
            }

            // Empty slots are dropped, so a window that got no points yields nothing.
            return retVal.Where(x => x != null).ToArray();
        }

        public List<PointVQT> GetReadyValues(bool forceCompute)
        {
            List<PointVQT> retVal;

            // Forcing closes the open window even if no later point has arrived, then restarts the
            // window at the current UTC time.
            if (forceCompute)
            {
                var latest = Compute();
                PendingValues.AddRange(latest);
                Initialize();

                IncrementTimeBase(DateTime.UtcNow);
            }

            // Return the most recently computed values
            retVal = PendingValues;
            // The caller takes the returned list; a fresh list collects later results.
            PendingValues = new List<PointVQT>();

            return retVal;
        }
    }
}
