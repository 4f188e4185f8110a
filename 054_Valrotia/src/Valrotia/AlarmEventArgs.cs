/*
 * Argument objects for the alarm model's events. Each one carries the condition, event, area or
 * source involved, and where relevant the data point the change came from or the point name to
 * write to. AckRequestEventArgs holds a ready-made point name and value, and subscribers decide
 * how to write them.
 */
namespace Valrotia
{
    using System;
    using System.Collections.Generic;

    public class EventOccurredEventArgs : EventArgs
    {
        /// <summary>
        /// This is the event built from the point's text; StatusPoint is the point that carried it.
        /// </summary>
        public AEEvent Event;
        public DataPoint StatusPoint;

        public EventOccurredEventArgs(AEEvent newevent, DataPoint point)
        {
            this.StatusPoint = point;
            this.Event = newevent;
        }
    }

    public class ConditionChangedEventArgs : EventArgs
    {
        public AECondition Condition;
        public DataPoint StatusPoint;

        public ConditionChangedEventArgs(AECondition cond, DataPoint point)
        {
            this.Condition = cond;
            this.StatusPoint = point;
        }
    }

    public class ViewConditionChangedEventArgs : EventArgs
    {
        public AEViewCondition Condition;

        public ViewConditionChangedEventArgs(AEViewCondition cond)
        {
            this.Condition = cond;
        }
    }

    /// <summary>
    /// PointValue is the ack record built by DataHubAlarmModel.RequestAck, and PointName is the
    /// domain-qualified Ack point it is meant for.
    /// </summary>
    public class AckRequestEventArgs
    {
        public AECondition Condition;
        public string PointName;
        public string PointValue;

        public AckRequestEventArgs(AECondition cond, string point, string value)
        {
            this.Condition = cond;
            this.PointName = point;
            this.PointValue = value;
        }
    }

    public class AreaCreatedEventArgs
    {
        public string Name;
        public AEArea Area;
        public string DomainName;

        public AreaCreatedEventArgs(string domainName, AEArea area, string name)
        {
            this.DomainName = domainName;
            this.Name = name;
            this.Area = area;
        }
    }

    public class SourceCreatedEventArgs
    {
        public string Name;
        public string DomainName;
        public AESource Source;
        /// <summary>
        /// In DataHubAlarmModel.LookupOrCreateSource this is the same list the source was attached
        /// to, not a copy.
        /// </summary>
        public IEnumerable<AEArea> Areas;

        public SourceCreatedEventArgs(string domainName, AESource source, IEnumerable<AEArea> areas, string name)
        {
            this.DomainName = domainName;
            this.Areas = areas;
            this.Name = name;
            this.Source = source;
        }
    }
}
