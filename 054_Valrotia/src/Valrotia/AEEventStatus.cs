/*
 * Holds one alarm-and-event record and converts it to and from a Lisp-style list of the form
 * (event type areas source message time category severity attributes). ToString builds that list
 * with ListListToString, Esc, Ts and AttributeString, and ParseToEvent reads the same nine
 * positions back through LispString, ParseStringListList and ParseAttributes. Areas, SourceName
 * and SourceLeafName store nothing themselves: they read and write the Source object, whose
 * setters keep the source name and leaf name consistent with the first area path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Scripting.SSharp.Runtime;

namespace Valrotia
{
    public class AEEventStatus
    {
        [Description("A string name")]
        [PromoteAttribute(false)]
        public string Name { get; set; }

        [Description("The data domain name for this event data")]
        public string DomainName { get; set; }

        [Description("The alarm category for this event")]
        public string Category { get; set; }

        /// <summary>
        /// Setting this replaces Source.AreaPaths, which recomputes the leaf name and then rebuilds
        /// the source name from the first area path plus that leaf.
        /// </summary>
        [Description("The area paths for this event")]
        public List<List<string>> Areas
        {
            get { return Source.AreaPaths; }
            set { this.Source.AreaPaths = value; }
        }

        /// <summary>
        /// Setting the source name recomputes the leaf: with first area path plant.line1,
        /// plant.line1.pump gives leaf pump; without that prefix the leaf is the text after the
        /// last dot.
        /// </summary>
        [Description("A string naming the Source of the event")]
        public string SourceName
        {
            get { return Source.SourceName; }
            set { Source.SourceName = value; }
        }

        /// <summary>
        /// Setting the leaf rebuilds SourceName as the first area path joined by dots, a dot, then
        /// the leaf, e.g. [plant, line1] and pump give plant.line1.pump.
        /// </summary>
        [Description("A string containing the leaf portion of Source of the event")]
        public string SourceLeafName
        {
            get { return Source.LeafName; }
            set { Source.LeafName = value; }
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
        /// Converts with ToLocalTime and formats with the current culture's default format, so the
        /// text depends on machine settings.
        /// </summary>
        public string Timestamp
        {
            get
            {
                var time = EventTime.ToLocalTime();
                return time.ToString();
            }
        }

        /// <summary>
        /// Source is created first because the Areas setter writes through Source and would throw
        /// on a null Source.
        /// </summary>
        public AEEventStatus()
        {
            Source = new SourceDefinition();
            Attributes = new List<AEAttribute>();
            Areas = new List<List<string>>();
        }

        /// <summary>
        /// Runs the default constructor and then always throws, so this overload never yields an
        /// instance.
        /// </summary>
        public AEEventStatus(string pointval)
            : this()
        {
            throw new Exception("Do not instantiate AEEvent directly.  Use AEEvent.CreateEvent instead.");
        }

        protected string Esc(object s, string defaultValue = "")
        {
            return ConditionHelper.Escaped(s, defaultValue);
        }

        protected string Ts(DateTime dt)
        {
            return FileTime.FileTimeString(dt);
        }

        /// <summary>
        /// The nine elements are exactly the positions ParseToEvent reads back: 0 event, 1 type, 2
        /// areas, 3 source, 4 message, 5 time, 6 category, 7 severity, 8 attributes.
        /// </summary>
        public override string ToString()
        {
            var al = this.ListListToString(Areas);
            var eventdata = String.Format("(event {0} {1} {2} {3} {4} {5} {6} {7})",
                EventType, al, Esc(SourceName), Esc(Message), Ts(EventTime), Esc(Category), Severity, AttributeString());
            return eventdata;
        }

        public string AttributeString()
        {
            var result = new StringBuilder();
            result.Append("(");
            
            var first = true;
            foreach (var attr in Attributes)
            {
                if (!first)
                    result.Append(" ");
                result.Append(attr.ToString());
                first = false;
            }
            result.Append(")");
            return result.ToString();
        }

        /// <summary>
        /// Each outer element is parsed again as name, id, vartype and optional value; items with
        /// fewer than three parts are skipped, and a non-numeric id or vartype makes Int32.Parse
        /// throw to the caller.
        /// </summary>
        protected List<AEAttribute> ParseAttributes(string s)
        {
            var result = new List<AEAttribute>();
            var parse = new LispString(s);
            var swords = parse.GetNextExpression();
            foreach (var sword in swords)
            {
                parse = new LispString(sword);
                var attrs = parse.GetNextExpression();
                if (attrs.Length > 2)
                {
                    AEAttribute newattr = new AEAttribute(attrs[0]);
                    newattr.Id = Int32.Parse(attrs[1]);
                    newattr.Vartype = Int32.Parse(attrs[2]);
                    if (attrs.Length > 3)
                        newattr.Value = attrs[3];
                    result.Add(newattr);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null instead of an empty list when no expression is found, which
        /// ParseStringListList uses to drop that entry.
        /// </summary>
        protected List<string> ParseStringList(string s)
        {
            var parse = new LispString(s);
            var sl = parse.GetNextExpression();
            if (sl == null) return null;
            return sl.ToList();
        }

        protected List<List<string>> ParseStringListList(string s)
        {
            var parse = new LispString(s);
            List<List<string>> result = new List<List<string>>();
            var swords = parse.GetNextExpression();
            foreach (var sword in swords)
            {
                var sl = ParseStringList(sword);
                if (sl != null)
                    result.Add(sl);
            }
            return result;
        }

        protected string ListToString(List<string> list)
        {
            return "(" + String.Join(" ", list.Select(x => LispString.EscapedString(x, true, true)).ToArray()) + ")";
        }

        /// <summary>
        /// Unlike the string overload, every item, including the last, is followed by a space, and
        /// non-string items are written unescaped with their ToString.
        /// </summary>
        protected string ListToString(List<object> list)
        {
            var result = new StringBuilder();
            result.Append("(");
            foreach (var l in list)
            {
                if (l is string)
                    result.Append(LispString.EscapedString(l as string, true, true));
                else result.Append(l);
                result.Append(" ");
            }
            result.Append(")");
            return result.ToString();
        }

        /// <summary>
        /// Each inner list is preceded by a space, so [[a],[b, c]] becomes ( (a) (b c)), apart from
        /// how items are escaped.
        /// </summary>
        protected string ListListToString(List<List<string>> listList)
        {
            var result = new StringBuilder();
            result.Append("(");
            foreach (var list in listList)
            {
                result.Append(" ");
                result.Append(ListToString(list));
            }
            result.Append(")");
            return result.ToString();
        }

        /// <summary>
        /// Returns false without throwing when the text is not a list of at least nine elements
        /// headed by event, or when any step throws; the error is logged only if ownerThread is
        /// given.
        /// </summary>
        public virtual bool ParseToEvent(string pointval, ThreadClass ownerThread)
        {
            var success = false;
            try
            {
                var parse = new LispString(pointval);
                var swords = parse.GetNextExpression();
                if (swords != null && swords.Length >= 9 && swords[0].Equals("event"))
                {
                    // Attributes are parsed before any property is assigned, so a bad attribute
                    // list leaves the object untouched; a later failure, such as a non-numeric
                    // severity, leaves the earlier fields already overwritten.
                    var attributes = ParseAttributes(swords[8]);
                    this.EventType = Int32.Parse(swords[1]);
                    // Areas is set before SourceName so the leaf derived by the SourceName setter
                    // strips the new first area path rather than the old one.
                    this.Areas = ParseStringListList(swords[2]);
                    this.SourceName = swords[3];
                    this.Message = swords[4];
                    this.EventTime = new FileTime(swords[5]).ToDateTimeLocal();
                    this.Category = swords[6];
                    this.Severity = Int32.Parse(swords[7]);
                    this.Attributes = attributes;
                    Name = String.Empty;
                    success = true;
                }
            }
            catch (Exception e)
            {
                if (ownerThread != null)
                    ownerThread.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_ERROR,
                        String.Format("Could not parse event: {0}: {1}", pointval, e.Message));
            }
            return success;
        }
    }
}
