/*
 * Computes OPC UA processed-history values by asking a DataAccessServerNodeManager for each time
 * slice's aggregate result, instead of folding raw samples. Whenever the assigned node manager is
 * not of that type, every override falls back to the base AggregateCalculator behaviour. The
 * constructor resolves the historian function name and builds the first slice. GetProcessedValue
 * then marks the current slice complete once its end lies in the past, takes ComputeValue's result
 * for it and replaces it with the adjoining next slice. HasEndTimePassed judges against that
 * current slice's end.
 */
using System;
using System.Threading;
using Opc.Ua;
using Opc.Ua.Server;

namespace Plugin_OPCUA
{
    public class HistorianAggregateCalculator : AggregateCalculator
    {
            private string m_functionName;
            private INodeManager m_baseNodeManager;
            private DataAccessServerNodeManager m_nodeManager;
            /// <summary>
            /// Guard flag: 1 while a thread is inside GetProcessedValue's update block, 0
            /// otherwise.
            /// </summary>
            private int m_calculateInterlock = 0;

            private TimeSlice m_currentSlice { get; set; }
            public HistorianAggregateCalculator(NodeId nodeID, DateTime startTime, DateTime endTime, double processingInterval, bool stepped, AggregateConfiguration configuration) 
                : base(nodeID, startTime, endTime, processingInterval, stepped, configuration)
            {
                // Looked up from the aggregate id; null if the id is not in the
                // HistorianAggregators table.
                m_functionName = HistorianAggregators.GetNameForDataHubAggregate(nodeID);
                // Built before NodeManger is assigned, which works because CreateSlice2 reads only
                // StartTime and ProcessingInterval.
                m_currentSlice = CreateSlice2(null);
            }

            public string FunctionName { get { return m_functionName; } }
            public override TimeSlice CurrentSlice { get { return m_currentSlice; } set { m_currentSlice = value; } }
            /// <summary>
            /// The setter keeps the node manager only as a DataAccessServerNodeManager; any other
            /// type leaves m_nodeManager null, which sends every override below to the base
            /// calculator, and the getter then reads null too.
            /// </summary>
            public override INodeManager NodeManger { get { return m_nodeManager; } set  { m_baseNodeManager = value; m_nodeManager = value as DataAccessServerNodeManager;  } }

            /// <summary>
            /// Raw values are discarded; the historian computes from its own stored data. Without a
            /// DataAccessServerNodeManager they go to the base calculator.
            /// </summary>
            public override bool QueueRawValue(DataValue value)
            {
                if (m_nodeManager == null)
                {
                    return base.QueueRawValue(value);
                }
                return true;
            }
        public override DataValue GetProcessedValue(bool returnPartial)
        {
            if (m_nodeManager == null)
            {
                return base.GetProcessedValue(returnPartial);
            }

            DataValue value = null;

            // only one thread should try to update the values.
            if (Interlocked.CompareExchange(ref m_calculateInterlock, 1, 0) == 0)
            {
                try
                {
                    // update current slice.
                    UpdateSlice2(m_currentSlice);

                    // An unfinished slice yields null unless a partial value was asked for; the
                    // finally block still clears the flag on this early return.
                    if (!m_currentSlice.Complete && !returnPartial)
                    {
                        return null;
                    }

                    // compute the value.
                    value = ComputeValue(m_currentSlice);

                    // create a new slice.
                    m_currentSlice = CreateSlice2(m_currentSlice);
                }
                finally
                {
                    Interlocked.Exchange(ref m_calculateInterlock, 0);
                }
            }
            return value;
        }



        protected override DataValue ComputeValue(TimeSlice slice)
        {
            if (m_nodeManager == null)
            {
                return base.ComputeValue(slice);
            }

            // The historian is asked for one interval spanning exactly this slice: a slice from
            // 10:00:00 to 10:01:00 passes 60 as the seconds argument, and the function name is
            // wrapped as a string NodeId.
            HistoryData historyData = m_nodeManager.GetProcessedResultBuffer(new ReadProcessedDetails()
            {
                ProcessingInterval = this.ProcessingInterval,
            }, slice.StartTime, slice.EndTime, (slice.EndTime - slice.StartTime).TotalSeconds, new HistoryReadValueId()
            {
                NodeId = this.TargetNodeId,
                }, new NodeId( this.FunctionName));
            if (historyData != null)
            {
                // Only the first returned value is used, and only if its status is not Bad;
                // otherwise, or when nothing comes back, the slice gets the base class's no-data
                // value.
                if ((historyData.DataValues.Count > 0) && StatusCode.IsNotBad(historyData.DataValues[0].StatusCode))
                {
                    return historyData.DataValues[0];
                }
            }

            return GetNoDataValue(slice);
        }

        protected TimeSlice CreateSlice2(TimeSlice previousSlice)
        {
            // initialize slice.
            TimeSlice slice = new TimeSlice();

            if (previousSlice == null)
            {
                slice.StartTime = this.StartTime;
            }
            else
            {
                slice.StartTime = previousSlice.EndTime;
            }

            // ProcessingInterval is applied as milliseconds: StartTime 10:00:00 with 60000 gives
            // 10:00:00 to 10:01:00, and the next slice starts at 10:01:00, so slices adjoin
            // without gaps or overlap.
            slice.EndTime = slice.StartTime.AddMilliseconds(ProcessingInterval);
            UpdateSlice2(slice);
            return slice;
        }

        protected bool UpdateSlice2(TimeSlice slice)
        {
            if (slice == null)
            {
                CreateSlice2(null);
                return true;
            }

            // A slice is complete only once its end is earlier than the UTC clock, so a slice
            // reaching into the future stays open.
            if (slice.EndTime < DateTime.UtcNow)
            {
                slice.Complete = true;
            }

            return slice.Complete;
        }

    public override bool HasEndTimePassed(DateTime currentTime)
    {
        if (this.CurrentSlice == null)
        {
            return false;
        }

        // For a backward query the slices run toward earlier times, so the comparison is reversed.
        if (this.TimeFlowsBackward)
        {
            return this.CurrentSlice.EndTime >= currentTime;
        }

        return this.CurrentSlice.EndTime <= currentTime;
    }
        /// <summary>
        /// With a DataAccessServerNodeManager, slices are built only by CreateSlice2, and this
        /// override just hands back the current one; UpdateSlice below never reports completion.
        /// Without one, both are the base calculator's.
        /// </summary>
        protected override TimeSlice CreateSlice(TimeSlice previousSlice)
        {
            if (m_nodeManager == null)
            {
                return base.CreateSlice(previousSlice);
            }
            return m_currentSlice;
        }

        protected override bool UpdateSlice(TimeSlice slice)
        {
            if (m_nodeManager == null)
            {
                return base.UpdateSlice(slice);
            }
            return false;
        }


    }
}
