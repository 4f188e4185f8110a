/*
 * Models one alarm-and-event notification parsed from a parenthesised expression: CreateEvent
 * builds an empty instance and runs ParseToEvent, which resolves areas, source and category
 * through the model and links the source back to its areas. Read-only string properties format the
 * time, attributes and source path for binding. CompareTo orders events by time first, then
 * severity, type, path, name, category, message and attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;

namespace Valrotia.DataHubAPI
{
    public class EventOccurredEventArgs : EventArgs
    {
        public EventOccurredEventArgs(AEEvent ev)
        {
            Event = ev;
        }
        public AEEvent Event { get; set; }
    }

    public delegate void EventOccurredEventHandler(object sender, EventOccurredEventArgs e);

    public class AEEvent : IComparable
    {
        IDataHubAlarmModel Model { get; set; }
        public string Name { get; set; }
        public AECategory Category { get; set; }
        public List<AEArea> Areas { get; set; }
        public AESource Source { get; set; }
        public FileTime TimeEvent { get; set; }
        public String Message { get; set; }
        public AEEventType EventType { get; set; }
        public int CategoryId { get; set; }
        public int Severity { get; set; }
        public List<AEAttribute> Attributes { get; set; }
        /// <summary>
        /// Read a pretty-printer of the TimeEvent object, for binding usage.
        /// </summary>
        public string Timestamp
        {
            get
            {
                // TimeEvent holds UTC, so it is converted to local time and then formatted with
                // the current culture's default pattern.
                DateTime dt = TimeEvent.ToDateTimeUtc().ToLocalTime();
                return dt.ToString();
            }
        }

        public void Clear()
        {
            Areas.Clear();
            // This clears the shared source's own areas, conditions and events, not just this
            // event's link to it.
            Source.Clear();
        }

        /// <summary>
        /// Read a pretty-printer of the Attributes collection, for binding usage.
        /// </summary>
        public string AttributeValues
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (AEAttribute attr in Attributes)
                {
                    // The separator goes before every entry but the first, so two attributes give
                    // e.g. "HI=1, LO=0" and an empty list gives an empty string.
                    if (sb.Length != 0)
                        sb.Append(", ");
                    sb.AppendFormat("{0}={1}", attr.Name,attr.Value);
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Read a pretty-printer of the Source path, for binding usage.
        /// If the Source is contained in an Area, the first Area's path
        /// prepends the Name of this Event's Source.
        /// </summary>
        public string SourcePath
        {
            get
            {
                // When the source sits in several areas, only the first one is used.
                if (Source.Areas.Count > 0)
                    return Source.Areas[0].Path + "." + Source.Name;
                return Source.Name;
            }
        }

        public AEEvent()
        {
            Attributes = new List<AEAttribute>();
        }

        public AEEvent(IDataHubAlarmModel model, string pointval)
            : this()
        {
            // Always throws; instances are built through CreateEvent, which uses the parameterless
            // constructor and then parses.
            throw new Exception("Do not instantiate AEEvent directly.  Use AEEvent.CreateEvent instead.");
        }

        private bool ParseToEvent(IDataHubAlarmModel model, string pointval)
        {
            LispString event1 = new LispString(pointval);
            string[] ev = event1.GetNextExpression();
            bool r = false;
            if (ev != null)
            {
                // The model must be set before the lookups below, which all go through it.
                Model = model;
                // Requires the head word "event" and at least nine fields; type, area paths,
                // source, message, time, category, severity and attributes follow in that order.
                if (ev.Length >= 9 && ev[0].Equals( "event"))
                {
                    EventType = (AEEventType)Int32.Parse(ev[1]);
                    Areas = Model.ParseAreaPaths(ev[2]);
                    Source = Model.LookupOrCreateSource(Areas, ev[3]);
                    Message = ev[4];
                    TimeEvent = new FileTime(ev[5]);
                    Category = Model.LookupOrCreateCategory(ev[6]);
                    Severity = Int32.Parse(ev[7]);
                    Attributes = Model.ParseAttributes(ev[8]);
                    // An empty name rather than null keeps the Name comparison in CompareTo from
                    // failing on parsed events.
                    Name = String.Empty;
                    // This links the source and each area in both directions, so the area tree can
                    // find the source later.
                    if (Source != null)
                        Source.AddArea(Areas);
                    r = true;
                }
            }
            return r;
        }

        public static AEEvent CreateEvent(IDataHubAlarmModel model, string pointval)
        {
            AEEvent ev = new AEEvent();
            // A malformed expression gives null, but a non-numeric type or severity field throws
            // from Int32.Parse instead.
            if (ev.ParseToEvent(model, pointval))
                return ev;
            else
                return null;
        }

        public int CompareTo(object obj)
        {
            int r = -1;
            if (obj is AEEvent)
            {
                AEEvent second = obj as AEEvent;
                // The first non-zero difference wins; e.g. equal times with severities 500 and 700
                // give -200, so the less severe event sorts first.
                if ((r = TimeEvent.CompareTo(second.TimeEvent)) != 0
                    || (r = Severity - second.Severity) != 0
                    || (r = EventType - second.EventType) != 0
                    || (r = SourcePath.CompareTo(second.SourcePath)) != 0
                    || (r = Name.CompareTo(second.Name)) != 0
                    || (r = Category.Name.CompareTo(second.Category.Name)) != 0
                    || (r = Message.CompareTo(second.Message)) != 0
                    || (r = AttributeValues.CompareTo(second.AttributeValues)) != 0)
                    return r;
                return 0;
            }
            // Anything that is not an AEEvent, including null, compares as less.
            return r;
        }
    }
}
