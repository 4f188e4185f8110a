/*
 * Maps each OPC UA standard aggregate function id to a display name, a historian function name and
 * the calculator class that evaluates it, and builds calculators from that table. Ids with a
 * non-empty historian function name are evaluated by HistorianAggregateCalculator, which hands the
 * work to the node manager under that name. The other ids use the SDK's own calculators over raw
 * values. All three public methods scan the same array from the start and stop at the first
 * matching id, so they agree on an id's row. Each returns null for an id the table lacks.
 */
using System;
using System.Diagnostics;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{
    public static class HistorianAggregators
    {
        /// <summary>
        /// Rows show their id and both names in the debugger.
        /// </summary>
        [DebuggerDisplay("AggregateId = {AggregateId}, AggregateName = {AggregateName}, DataHubFunctionName = {DataHubFunctionName}")]
        private class FactoryMapping
        {
            public NodeId AggregateId { get; set; }
            public string AggregateName { get; set; }
            public string DataHubFunctionName { get; set; }
            /// <summary>
            /// Must have a public constructor taking the six factory arguments in order, since the
            /// factory builds it by reflection.
            /// </summary>
            public Type Calculator { get; set; }
        }

        /// <summary>
        /// 37 rows: 20 route to HistorianAggregateCalculator, each with a historian function name,
        /// and 17 go to SDK calculators with an empty function name. Most historian names repeat
        /// the aggregate name; Start, End, StandardDeviationPopulation and VariancePopulation map
        /// to First, Last, StDev and Variance. An id absent from here makes every lookup below
        /// return null.
        /// </summary>
        private static FactoryMapping[] s_Mappings = new FactoryMapping[] {
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Interpolative, AggregateName = "Interpolative", DataHubFunctionName = "", Calculator = typeof(AggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Average, AggregateName = "Average", DataHubFunctionName = "Average", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_TimeAverage, AggregateName = "TimeAverage", DataHubFunctionName = "TimeAverage", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_TimeAverage2, AggregateName = "TimeAverage2", DataHubFunctionName = "TimeAverage2", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Total, AggregateName = "Total", DataHubFunctionName = "Total", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Total2, AggregateName = "Total2", DataHubFunctionName = "", Calculator = typeof(AverageAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Minimum, AggregateName = "Minimum", DataHubFunctionName = "Minimum", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Maximum, AggregateName = "Maximum", DataHubFunctionName = "Maximum", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_MinimumActualTime, AggregateName = "MinimumActualTime", DataHubFunctionName = "MinimumActualTime", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_MaximumActualTime, AggregateName = "MaximumActualTime", DataHubFunctionName = "MaximumActualTime", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Range, AggregateName = "Range", DataHubFunctionName = "Range", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Minimum2, AggregateName = "Minimum2", DataHubFunctionName = "", Calculator = typeof(MinMaxAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Maximum2, AggregateName = "Maximum2", DataHubFunctionName = "", Calculator = typeof(MinMaxAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_MinimumActualTime2, AggregateName = "MinimumActualTime2", DataHubFunctionName = "", Calculator = typeof(MinMaxAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_MaximumActualTime2, AggregateName = "MaximumActualTime2", DataHubFunctionName = "", Calculator = typeof(MinMaxAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Range2, AggregateName = "Range2", DataHubFunctionName = "", Calculator = typeof(MinMaxAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Count, AggregateName = "Count", DataHubFunctionName = "Count", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_AnnotationCount, AggregateName = "AnnotationCount", DataHubFunctionName = "", Calculator = typeof(CountAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_DurationInStateZero, AggregateName = "DurationInStateZero", DataHubFunctionName = "", Calculator = typeof(CountAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_DurationInStateNonZero, AggregateName = "DurationInStateNonZero", DataHubFunctionName = "", Calculator = typeof(CountAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_NumberOfTransitions, AggregateName = "NumberOfTransitions", DataHubFunctionName = "", Calculator = typeof(CountAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Start, AggregateName = "Start", DataHubFunctionName = "First", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_End, AggregateName = "End", DataHubFunctionName = "Last", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_Delta, AggregateName = "Delta", DataHubFunctionName = "Delta", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_StartBound, AggregateName = "StartBound", DataHubFunctionName = "", Calculator = typeof(StartEndAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_EndBound, AggregateName = "EndBound", DataHubFunctionName = "", Calculator = typeof(StartEndAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_DeltaBounds, AggregateName = "DeltaBounds", DataHubFunctionName = "", Calculator = typeof(StartEndAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_DurationGood, AggregateName = "DurationGood", DataHubFunctionName = "DurationGood", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_DurationBad, AggregateName = "DurationBad", DataHubFunctionName = "DurationBad", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_PercentGood, AggregateName = "PercentGood", DataHubFunctionName = "PercentGood", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_PercentBad, AggregateName = "PercentBad", DataHubFunctionName = "PercentBad", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_WorstQuality, AggregateName = "WorstQuality", DataHubFunctionName = "WorstQuality", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_WorstQuality2, AggregateName = "WorstQuality2", DataHubFunctionName = "", Calculator = typeof(StatusAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_StandardDeviationPopulation, AggregateName = "StandardDeviationPopulation", DataHubFunctionName = "StDev", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_VariancePopulation, AggregateName = "VariancePopulation", DataHubFunctionName = "Variance", Calculator = typeof(HistorianAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_StandardDeviationSample, AggregateName = "StandardDeviationSample", DataHubFunctionName = "", Calculator = typeof(StdDevAggregateCalculator)},
            new FactoryMapping{AggregateId = ObjectIds.AggregateFunction_VarianceSample, AggregateName = "VarianceSample", DataHubFunctionName = "", Calculator = typeof(StdDevAggregateCalculator)},
        };
        /// <summary>
        /// Linear search returning the standard aggregate name of the first matching row, or null
        /// when none matches; the Range2 id, for example, yields Range2.
        /// </summary>
        public static string GetNameForStandardAggregate(NodeId aggregateId)
        {
            for (int ii = 0; ii < s_Mappings.Length; ii++)
            {
                // If an id were listed twice, the earlier row would win here and in the other two
                // lookups.
                if (s_Mappings[ii].AggregateId == aggregateId)
                {
                    return s_Mappings[ii].AggregateName;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the function name HistorianAggregateCalculator passes to the node manager; the
        /// Start id, for example, yields First. Null means the id is not in the table, which
        /// differs from the empty name stored on rows handled by SDK calculators.
        /// </summary>
        public static string GetNameForDataHubAggregate(NodeId aggregateId)
        {
            for (int ii = 0; ii < s_Mappings.Length; ii++)
            {
                if (s_Mappings[ii].AggregateId == aggregateId)
                {
                    return s_Mappings[ii].DataHubFunctionName;
                }
            }
            return null;
        }
        /// <summary>
        /// Builds a calculator for the id by reflection, passing all six arguments unchanged to the
        /// row's Calculator type, so every listed type is constructed with the same argument list
        /// as HistorianAggregateCalculator. An unmatched id returns null instead of throwing.
        /// </summary>
        public static IAggregateCalculator DataHub_Placeholder_Factory(NodeId aggregateId, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration)
        {
            for (int ii = 0; ii < s_Mappings.Length; ii++)
            {
                if (s_Mappings[ii].AggregateId == aggregateId)
                {
                    // Activator.CreateInstance picks the constructor from the runtime argument
                    // types; if none fits it throws MissingMethodException, and an exception
                    // thrown inside the constructor arrives wrapped in TargetInvocationException.
                    // The cast relies on each listed type implementing IAggregateCalculator.
                    return (IAggregateCalculator)Activator.CreateInstance(s_Mappings[ii].Calculator, aggregateId, startTime, endTime, processingInterval, stepped, configuration);
                }
            }

            // Reached only when no row matches; the caller must handle the null result, since no
            // calculator exists for this id.
            return null;
        }
    }
}
