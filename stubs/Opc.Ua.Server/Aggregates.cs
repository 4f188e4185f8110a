// Stand-in for the history aggregates of the OPC UA .NET stack's server (not served): a
// calculator takes raw values in time order and gives one processed value per processing
// interval (a time slice). The server's aggregate manager makes the calculator of an aggregate
// id with the factory registered for it; the OPC UA plugin (057) registers its own.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    public interface IAggregateCalculator
    {
        NodeId AggregateId { get; }
        bool QueueRawValue(DataValue value);
        DataValue GetProcessedValue(bool returnPartial);
        bool HasEndTimePassed(DateTime currentTime);
    }

    /// <summary>
    /// A calculator that asks the hub's historian: it knows its node manager and the node it
    /// calculates for.
    /// </summary>
    public interface IDataHubAggregateCalculator
    {
        INodeManager NodeManger { get; set; }
        NodeId TargetNodeId { get; set; }
    }

    public delegate IAggregateCalculator AggregatorFactory(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration);

    /// <summary>
    /// One processing interval and the raw values inside it.
    /// </summary>
    public class TimeSlice
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool Complete { get; set; }
        public bool Partial { get; set; }
        public List<DataValue> Values { get; } = new List<DataValue>();
    }

    public class ServerAggregateFilter
    {
        public NodeId AggregateType { get; set; }
        public DateTime StartTime { get; set; }
        public double ProcessingInterval { get; set; }
        public AggregateConfiguration AggregateConfiguration { get; set; }
        public bool Stepped { get; set; }
    }

    /// <summary>
    /// Slices the time between start and end by the processing interval; the values queued in a
    /// slice give its processed value. This base gives the value at the start of each slice (the
    /// interpolative aggregate); the others override ComputeValue.
    /// </summary>
    public class AggregateCalculator : IAggregateCalculator, IDataHubAggregateCalculator
    {
        readonly List<DataValue> m_values = new List<DataValue>();
        TimeSlice m_slice;

        public AggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
        {
            AggregateId = aggregateId;
            StartTime = startTime;
            EndTime = endTime;
            ProcessingInterval = processingInterval;
            Stepped = stepped;
            Configuration = configuration ?? new AggregateConfiguration();
            TimeFlowsBackward = endTime < startTime;
        }

        public NodeId AggregateId { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime EndTime { get; private set; }
        public double ProcessingInterval { get; private set; }
        public bool Stepped { get; private set; }
        public AggregateConfiguration Configuration { get; private set; }
        public bool TimeFlowsBackward { get; private set; }
        public virtual TimeSlice CurrentSlice { get { return m_slice; } set { m_slice = value; } }
        public virtual INodeManager NodeManger { get; set; }
        public NodeId TargetNodeId { get; set; }

        /// <summary>
        /// Takes a raw value (in time order).
        /// </summary>
        public virtual bool QueueRawValue(DataValue value)
        {
            lock (m_values) m_values.Add(value);
            return true;
        }

        /// <summary>
        /// The value of the current slice once it is complete (or at once, when a partial value
        /// is asked for); null when the slices are done or the slice is not complete.
        /// </summary>
        public virtual DataValue GetProcessedValue(bool returnPartial)
        {
            if (CurrentSlice == null) CurrentSlice = CreateSlice(null);
            if (CurrentSlice == null) return null;
            UpdateSlice(CurrentSlice);
            if (!CurrentSlice.Complete && !returnPartial) return null;
            DataValue value = ComputeValue(CurrentSlice);
            CurrentSlice = CreateSlice(CurrentSlice);
            return value;
        }

        public virtual bool HasEndTimePassed(DateTime currentTime) => TimeFlowsBackward ? EndTime >= currentTime : EndTime <= currentTime;

        /// <summary>
        /// The slice after the previous one; null after the end time.
        /// </summary>
        protected virtual TimeSlice CreateSlice(TimeSlice previousSlice)
        {
            DateTime start = previousSlice == null ? StartTime : previousSlice.EndTime;
            if (start >= EndTime) return null;
            DateTime end = ProcessingInterval > 0 ? start.AddMilliseconds(ProcessingInterval) : EndTime;
            if (end > EndTime) end = EndTime;
            return new TimeSlice { StartTime = start, EndTime = end };
        }

        /// <summary>
        /// Gathers the queued values inside the slice; the slice is complete once a value at or
        /// after its end has arrived.
        /// </summary>
        protected virtual bool UpdateSlice(TimeSlice slice)
        {
            lock (m_values)
            {
                slice.Values.Clear();
                slice.Values.AddRange(m_values.Where(v => v.SourceTimestamp >= slice.StartTime && v.SourceTimestamp < slice.EndTime));
                slice.Complete = m_values.Any(v => v.SourceTimestamp >= slice.EndTime) || slice.EndTime >= EndTime;
            }
            return slice.Complete;
        }

        protected IList<DataValue> GoodValues(TimeSlice slice) =>
            slice.Values.Where(v => StatusCode.IsGood(v.StatusCode) || (!Configuration.TreatUncertainAsBad && StatusCode.IsUncertain(v.StatusCode))).ToList();

        protected DataValue Result(object value, TimeSlice slice, AggregateBits bits)
        {
            StatusCode status = StatusCodes.Good;
            status.AggregateBits = bits;
            return new DataValue(new Variant(value), status, slice.StartTime, slice.StartTime);
        }

        /// <summary>
        /// The value at the start of the slice: the last value at or before it.
        /// </summary>
        protected virtual DataValue ComputeValue(TimeSlice slice)
        {
            DataValue last;
            lock (m_values) last = m_values.LastOrDefault(v => v.SourceTimestamp <= slice.StartTime && StatusCode.IsNotBad(v.StatusCode));
            if (last == null) return GetNoDataValue(slice);
            return Result(last.Value, slice, last.SourceTimestamp == slice.StartTime ? AggregateBits.Raw : AggregateBits.Interpolated);
        }

        protected DataValue GetNoDataValue(TimeSlice slice) => new DataValue(Variant.Null, StatusCodes.BadNoData, slice.StartTime, slice.StartTime);

        protected static double ToDouble(DataValue value)
        {
            try { return Convert.ToDouble(value.Value, System.Globalization.CultureInfo.InvariantCulture); }
            catch (Exception) { return double.NaN; }
        }
    }

    /// <summary>
    /// The average (or total) of the good values in a slice.
    /// </summary>
    public class AverageAggregateCalculator : AggregateCalculator
    {
        public AverageAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            var values = GoodValues(slice).Select(ToDouble).Where(d => !double.IsNaN(d)).ToList();
            if (values.Count == 0) return GetNoDataValue(slice);
            if (AggregateId == ObjectIds.AggregateFunction_Total || AggregateId == ObjectIds.AggregateFunction_Total2)
                return Result(values.Average() * (slice.EndTime - slice.StartTime).TotalSeconds, slice, AggregateBits.Calculated);
            return Result(values.Average(), slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// The minimum, maximum or range of the good values in a slice, or the time of the minimum or
    /// maximum.
    /// </summary>
    public class MinMaxAggregateCalculator : AggregateCalculator
    {
        public MinMaxAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            var values = GoodValues(slice).Where(v => !double.IsNaN(ToDouble(v))).ToList();
            if (values.Count == 0) return GetNoDataValue(slice);
            DataValue min = values.OrderBy(ToDouble).First(), max = values.OrderByDescending(ToDouble).First();
            NodeId id = AggregateId;
            if (id == ObjectIds.AggregateFunction_Minimum2 || id == ObjectIds.AggregateFunction_Minimum) return Result(min.Value, slice, AggregateBits.Calculated);
            if (id == ObjectIds.AggregateFunction_Maximum2 || id == ObjectIds.AggregateFunction_Maximum) return Result(max.Value, slice, AggregateBits.Calculated);
            if (id == ObjectIds.AggregateFunction_MinimumActualTime2 || id == ObjectIds.AggregateFunction_MinimumActualTime) return Result(min.SourceTimestamp, slice, AggregateBits.Calculated);
            if (id == ObjectIds.AggregateFunction_MaximumActualTime2 || id == ObjectIds.AggregateFunction_MaximumActualTime) return Result(max.SourceTimestamp, slice, AggregateBits.Calculated);
            return Result(ToDouble(max) - ToDouble(min), slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// Counts in a slice: the values, the transitions between values, or the time spent at zero
    /// or not at zero.
    /// </summary>
    public class CountAggregateCalculator : AggregateCalculator
    {
        public CountAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            var values = GoodValues(slice);
            NodeId id = AggregateId;
            if (id == ObjectIds.AggregateFunction_NumberOfTransitions)
            {
                int transitions = 0;
                for (int ii = 1; ii < values.Count; ii++) if (!Utils.IsEqual(values[ii].Value, values[ii - 1].Value)) transitions++;
                return Result(transitions, slice, AggregateBits.Calculated);
            }
            if (id == ObjectIds.AggregateFunction_DurationInStateZero || id == ObjectIds.AggregateFunction_DurationInStateNonZero)
            {
                bool zero = id == ObjectIds.AggregateFunction_DurationInStateZero;
                double duration = 0;
                for (int ii = 0; ii < values.Count; ii++)
                {
                    DateTime until = ii + 1 < values.Count ? values[ii + 1].SourceTimestamp : slice.EndTime;
                    if ((ToDouble(values[ii]) == 0) == zero) duration += (until - values[ii].SourceTimestamp).TotalMilliseconds;
                }
                return Result(duration, slice, AggregateBits.Calculated);
            }
            return Result(values.Count, slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// The first or last value of a slice, or the difference between them.
    /// </summary>
    public class StartEndAggregateCalculator : AggregateCalculator
    {
        public StartEndAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            var values = GoodValues(slice);
            if (values.Count == 0) return GetNoDataValue(slice);
            NodeId id = AggregateId;
            if (id == ObjectIds.AggregateFunction_StartBound || id == ObjectIds.AggregateFunction_Start) return Result(values[0].Value, slice, AggregateBits.Raw);
            if (id == ObjectIds.AggregateFunction_EndBound || id == ObjectIds.AggregateFunction_End) return Result(values[values.Count - 1].Value, slice, AggregateBits.Raw);
            return Result(ToDouble(values[values.Count - 1]) - ToDouble(values[0]), slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// The worst status of the values in a slice.
    /// </summary>
    public class StatusAggregateCalculator : AggregateCalculator
    {
        public StatusAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            if (slice.Values.Count == 0) return GetNoDataValue(slice);
            StatusCode worst = slice.Values.Select(v => v.StatusCode).OrderByDescending(s => StatusCode.IsBad(s) ? 2 : StatusCode.IsUncertain(s) ? 1 : 0).First();
            return Result(worst, slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// The sample or population standard deviation or variance of the good values in a slice.
    /// </summary>
    public class StdDevAggregateCalculator : AggregateCalculator
    {
        public StdDevAggregateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
            : base(aggregateId, startTime, endTime, processingInterval, stepped, configuration) { }

        protected override DataValue ComputeValue(TimeSlice slice)
        {
            var values = GoodValues(slice).Select(ToDouble).Where(d => !double.IsNaN(d)).ToList();
            bool sample = AggregateId == ObjectIds.AggregateFunction_StandardDeviationSample || AggregateId == ObjectIds.AggregateFunction_VarianceSample;
            if (values.Count == 0 || (sample && values.Count < 2)) return GetNoDataValue(slice);
            double mean = values.Average();
            double variance = values.Sum(d => (d - mean) * (d - mean)) / (sample ? values.Count - 1 : values.Count);
            bool isVariance = AggregateId == ObjectIds.AggregateFunction_VarianceSample || AggregateId == ObjectIds.AggregateFunction_VariancePopulation;
            return Result(isVariance ? variance : Math.Sqrt(variance), slice, AggregateBits.Calculated);
        }
    }

    /// <summary>
    /// The aggregates a server can calculate, by id, with the factory that makes each calculator.
    /// </summary>
    public class AggregateManager
    {
        readonly Dictionary<NodeId, AggregatorFactory> m_factories = new Dictionary<NodeId, AggregatorFactory>();
        readonly Dictionary<NodeId, string> m_names = new Dictionary<NodeId, string>();

        public void RegisterFactory(NodeId aggregateId, string aggregateName, AggregatorFactory factory)
        {
            lock (m_factories) { m_factories[aggregateId] = factory; m_names[aggregateId] = aggregateName; }
        }

        public bool IsSupported(NodeId aggregateId)
        {
            lock (m_factories) return aggregateId != null && m_factories.ContainsKey(aggregateId);
        }

        /// <summary>
        /// The calculator of the aggregate; null for one that is not supported.
        /// </summary>
        public IAggregateCalculator CreateCalculator(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
        {
            AggregatorFactory factory;
            lock (m_factories) if (aggregateId == null || !m_factories.TryGetValue(aggregateId, out factory)) return null;
            return factory(aggregateId, startTime, endTime, processingInterval, stepped, configuration);
        }
    }
}
