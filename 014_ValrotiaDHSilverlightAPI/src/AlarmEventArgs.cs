using System;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// A new event of a DataHubAlarmModel.
    /// </summary>
    public class EventOccurredEventArgs : EventArgs
    {
        public AEEvent Event { get; private set; }

        public EventOccurredEventArgs(AEEvent ev)
        {
            Event = ev;
        }
    }

    /// <summary>
    /// A condition of a DataHubAlarmModel whose state changed.
    /// </summary>
    public class ConditionChangedEventArgs : EventArgs
    {
        public AECondition Condition { get; private set; }

        public ConditionChangedEventArgs(AECondition condition)
        {
            Condition = condition;
        }
    }

    /// <summary>
    /// An acknowledgement of a condition, to be written as PointValue to the point PointName.
    /// </summary>
    public class AckRequestEventArgs : EventArgs
    {
        public AECondition Condition { get; private set; }

        public string PointName { get; private set; }

        public string PointValue { get; private set; }

        public AckRequestEventArgs(AECondition condition, string pointName, string pointValue)
        {
            Condition = condition;
            PointName = pointName;
            PointValue = pointValue;
        }
    }
}
