/*
 * Holds one OPC A&E event as plain properties and converts between it and a Lisp-style
 * parenthesised text form through LispString. ParseToEvent is the entry point: it splits the text
 * into top-level elements, checks for the event tag, and fills the properties, handing area lists
 * and attributes to the protected Parse helpers. Source, area paths and leaf name live in one
 * SourceDefinition, so Areas, SourceName and SourceLeafName are views onto it. The ListToString
 * helpers go the other way, escaping strings and wrapping lists in parentheses.
 */
using Valrotia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Plugin_Notification.Processors
{
    /// <summary>
    /// Named attribute with a numeric id, a numeric variant type and an optional text value;
    /// ToString emits the four as one parenthesised list.
    /// </summary>
    public class AEAttribute
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public int Vartype { get; set; }
        public string Value { get; set; }

        public AEAttribute(string name)
        {
            Name = name;
        }

        public void SetState(int id, int vartype, string value)
        {
            Id = id;
            Vartype = vartype;
            Value = value;
        }

        public override string ToString()
        {
            var escName = LispString.EscapedString(Name, true, true);
            // A null Value stays null, which string.Format prints as empty, so the last slot of
            // the list is left blank.
            var escVal = Value != null ? LispString.EscapedString(Value, true, true) : Value?.ToString();
            return string.Format("({0} {1} {2} {3})", escName, Id, Vartype, escVal);
        }
    }

    public class AEEvent
    {
        [Description("A string name")]
        [Scripting.SSharp.Runtime.Promote(false)]
        public string Name { get; set; }

        [Description("The alarm category for this event")]
        public string Category { get; set; }

        /// <summary>
        /// Reads and writes go straight to Source.AreaPaths, so Source has to exist before this
        /// property is touched.
        /// </summary>
        [Description("The area paths for this event")]
        public List<List<string>> Areas
        {
            get
            {
                return this.Source.AreaPaths;
            }
            set
            {
                this.Source.AreaPaths = value;
            }
        }

        [Description("A string naming the Source of the event")]
        public string SourceName
        {
            get
            {
                return this.Source.SourceName;
            }
            set
            {
                this.Source.SourceName = value;
            }
        }

        [Description("A string containing the leaf portion of Source of the event")]
        public string SourceLeafName
        {
            get
            {
                return this.Source.LeafName;
            }
            set
            {
                this.Source.LeafName = value;
            }
        }

        [Description("The time that this event occurred")]
        public DateTime EventTime { get; set; }

        [Description("The event message.  This is what the viewer should see first.")]
        public string Message { get; set; }

        [Description("The event type (4 = condition, 1 = simple event)")]
        public int EventType { get; set; }

        [Description("The numeric event category ID")]
        public int CategoryId { get; set; }

        [Description("The event severity, normally between 1 and 1000")]
        public int Severity { get; set; }

        [Description("A list of event attributes")]
        public List<AEAttribute> Attributes { get; set; }

        public SourceDefinition Source { get; set; }
        /// <summary>
        /// Formats EventTime after ToLocalTime with the current culture's default format; it has no
        /// setter.
        /// </summary>
        public string Timestamp
        {
            get
            {
                DateTime time = EventTime.ToLocalTime();
                return time.ToString();
            }
        }

        public AEEvent()
        {
            // Must come before the Areas assignment below, whose setter dereferences Source.
            this.Source = new SourceDefinition();
            this.Attributes = new List<AEAttribute>();
            this.Areas = new List<List<string>>();
        }

        /// <summary>
        /// Always throws once the default constructor has run; instances are made with the
        /// parameterless constructor and filled by ParseToEvent, as the alerter processors do.
        /// </summary>
        public AEEvent(string pointval) : this()
        {
            throw new Exception("Do not instantiate AEEvent directly.  Use AEEvent.CreateEvent instead.");
        }

        /// <summary>
        /// Expects a list of attribute lists, each parsed again and read as name, id, variant type
        /// and optional value. For ((Temp 5 8 42) (Flag 6 11)) it yields Temp with value 42 and
        /// Flag with a null Value.
        /// </summary>
        protected List<AEAttribute> ParseAttributes(string s)
        {
            var retval = new List<AEAttribute>();
            var ls = new LispString(s);
            foreach (var x in ls.GetNextExpression())
            {
                var z = new LispString(x);
                var vals = z.GetNextExpression();
                // Inner lists with fewer than three elements are skipped; a non-numeric id or type
                // makes int.Parse throw, which ParseToEvent catches and logs.
                if (vals.Length > 2)
                {
                    var attribute = new AEAttribute(vals[0]);
                    attribute.Id = int.Parse(vals[1]);
                    attribute.Vartype = int.Parse(vals[2]);
                    if (vals.Length > 3)
                    {
                        attribute.Value = vals[3];
                    }
                    retval.Add(attribute);
                }
            }
            return retval;
        }

        protected List<string> ParseStringList(string s)
        {
            var z = new LispString(s);
            var r = z.GetNextExpression();
            // A null parse result is passed on as null rather than as an empty list, and
            // ParseStringListList drops such entries.
            if (r == null) return null;
            return r.ToList();
        }

        /// <summary>
        /// Reads an outer list whose elements are each a list of strings, such as the area paths
        /// ((Plant Area1) (Plant Area2)), giving one List&lt;string&gt; per path.
        /// </summary>
        protected List<List<string>> ParseStringListList(string s)
        {
            var retval = new List<List<string>>();
            var ls = new LispString(s);
            var r = ls.GetNextExpression();
            foreach (var x in r)
            {
                var sl = ParseStringList(x);
                if (sl != null)
                    retval.Add(sl);
            }
            return retval;
        }

        protected string ListToString(List<string> list)
        {
            // Each element is escaped with the same flags AEAttribute uses, then joined by single
            // spaces; an empty list gives ().
            var t = list.Select(x => LispString.EscapedString(x, true, true)).ToArray();
            return "(" + string.Join(" ", t) + ")";
        }

        /// <summary>
        /// Strings are escaped, other values written with ToString and nulls as nothing; every
        /// element is followed by a space, so a string and the number 1 give (&lt;escaped
        /// string&gt; 1 ), and an empty list gives ().
        /// </summary>
        protected string ListToString(List<object> list)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            foreach (var x in list)
            {
                if (x is string s)
                {
                    sb.Append(LispString.EscapedString(s, true, true));
                }
                else
                {
                    sb.Append(x?.ToString());
                }
                sb.Append(" ");
            }
            sb.Append(")");
            return sb.ToString();
        }

        /// <summary>
        /// Each inner list is preceded by a space, so two paths give ( (a b) (c)) and no paths give
        /// ().
        /// </summary>
        protected string ListListToString(List<List<string>> listList)
        {
            StringBuilder retval = new StringBuilder();
            retval.Append("(");
            foreach (var x in listList)
            {
                retval.Append(" ");
                retval.Append(ListToString(x));
            }
            retval.Append(")");
            return retval.ToString();
        }

        /// <summary>
        /// Returns true only when the first expression is a list of at least nine elements tagged
        /// event, laid out as tag, event type, area paths, source, message, file time, category,
        /// severity and attributes, the layout AeEventProcessor writes. Any exception while parsing
        /// is logged through ownerThread and yields false.
        /// </summary>
        public virtual bool ParseToEvent(string pointval, NotificationThread ownerThread)
        {
            bool retval = false;
            try
            {
                var ls = new LispString(pointval);
                var eventStr = ls.GetNextExpression();
                if (eventStr != null && eventStr.Length >= 9 && eventStr[0].Equals("event"))
                {
                    // Attributes are parsed into a local before any property is assigned, so a bad
                    // attribute list leaves the object untouched; a failure further down can leave
                    // earlier fields already set.
                    var attributes = ParseAttributes(eventStr[8]);
                    this.EventType = int.Parse(eventStr[1]);
                    this.Areas = ParseStringListList(eventStr[2]);
                    this.SourceName = eventStr[3];
                    this.Message = eventStr[4];
                    this.EventTime = new FileTime(eventStr[5]).ToDateTimeLocal();
                    this.Category = eventStr[6];
                    this.Severity = int.Parse(eventStr[7]);
                    this.Attributes = attributes;
                    // The text carries no name, so Name is reset to empty on each successful
                    // parse.
                    this.Name = string.Empty;
                    retval = true;
                }
            }
            catch (Exception ex)
            {
                ownerThread.Log(LogLevel.Warning, "Could not parse event: {0}: {1}", pointval, ex.Message);
            }
            return retval;
        }
    }
}
