using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Valrotia
{
    /// <summary>
    /// Represents an alarm event (such as Condition Raised, Condition Updated, etc.)
    /// </summary>
    public class AEEvent : IComparable
    {
        /// <summary>
        /// Property that allows client to access the interface containing
        /// methods to RequestAck and RequestConfirm of a condition.
        /// </summary>
        private IDataHubAlarmModel Model { get; set; }
        /// <summary>
        /// Condition name as configured in the server
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Condition category (Alarm, Warning, etc.)
        /// </summary>
        public AECategory Category { get; set; }
        /// <summary>
        /// Area level in the server where the event was generated from
        /// </summary>
        public List<AEArea> Areas { get; set; }
        /// <summary>
        /// Underlying source for the condition as configured in the server
        /// </summary>
        public AESource Source { get; set; }
        /// <summary>
        /// Time as to when the event happened (FILETIME format).
        /// see http://msdn.microsoft.com/en-us/library/ms724284(VS.85).aspx.
        /// </summary>
        public FileTime TimeEvent { get; set; }
        /// <summary>
        /// Event message as configured in the server
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Type of alarm event (1001-RaiseCondition, 1003-UpdateCondition, etc.)
        /// </summary>
        public AEEventType EventType { get; set; }
        /// <summary>
        /// Numeric value for the condition's category
        /// </summary>
        public int CategoryId { get; set; }
        /// <summary>
        /// Alarm priority (0-lowest; 1000-highest)
        /// </summary>
        public int Severity { get; set; }
        /// <summary>
        /// Typed list containing extra event attributes as configured in the server.
        /// </summary>
        public List<AEAttribute> Attributes { get; set; }
        /// <summary>
        /// Formatted local time string as to when the event happened.
        /// </summary>
        public string Timestamp
        {
            get
            {
                // TimeEvent must be set before this is read; on an event built by the
                // parameterless constructor it is null and this getter throws.
                DateTime utc = TimeEvent.ToDateTimeUtc();
                DateTime local = utc.ToLocalTime();
                // ToString without a format uses the current culture, so the text differs between
                // machines and cannot be reliably parsed back.
                return local.ToString();
            }
        }
        /// <summary>
        /// Description parameter containing a flattened version
        /// of all extra event attributes as configured in the server.
        /// </summary>
        public string AttributeValues
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Example: attributes Att1=5 and Att2=6 give "Att1=5, Att2=6"; an empty list gives
                // an empty string.
                foreach (AEAttribute attr in Attributes)
                {
                    // The separator goes only between items, so there is no trailing comma.
                    if (sb.Length > 0)
                        sb.Append(", ");

                    sb.AppendFormat("{0}={1}", attr.Name, attr.Value);
                }
                return sb.ToString();
            }
        }
        public string SourcePath
        {
            get
            {
                // A missing source yields the literal "NoSource", which CompareTo then sorts like
                // any other path.
                if (Source != null)
                {
                    // Only the first area is used. Example: source CondSource1 in area Root gives
                    // "Root.CondSource1".
                    if (Source.Areas.Count > 0)
                        return Source.Areas[0].Path + "." + Source.Name;
                    else
                        return Source.Name;
                }
                else
                    return "NoSource";
            }
        }
        /// <summary>
        /// Construct an uninitialized event.
        /// </summary>
        public AEEvent()
        {
            // Attributes starts empty so that AttributeValues works on an event that never parsed.
            Attributes = new List<AEAttribute>();
        }
        /// <summary>
        /// Not to be used; always throws an Exception. Use CreateEvent instead.
        /// </summary>
        public AEEvent(IDataHubAlarmModel model, string pointval)
            : this()
        {
            // The chained this() runs first, but the object is never handed back to the caller.
            throw new Exception("Do not instantiate AEEvent directly.  Use AEEvent.CreateEvent instead.");
        }
        /// <summary>
        /// Parses a Lisp-styled event to fill-in  into event members
        /// </summary>
        /// <param name="model">the alarm model used to look up areas, sources and categories</param>
        /// <param name="pointval">the Lisp-styled event text</param>
        /// <returns>true if the event was parsed</returns>
        private bool ParseToEvent(IDataHubAlarmModel model, string pointval)
        {
            bool valid = false;

            LispString text = new LispString(pointval);

            //(event 1001 ("Root") "CondSource1" "" (filetime 3015560112 29977145) "Cond1" "No Category" 500 (("Att1" "5")("Att2" "6")))
            string[] pv = text.GetNextExpression();

            // A null expression leaves every member unset, and CreateEvent then returns null.
            if (pv != null)
            {
                // Model must be set before the lookups below, which all go through it. It is set
                // even when the head check then fails.
                Model = model;
                // At least nine fields with the head "event" are required and extra fields are
                // ignored. Anything shorter returns false without touching the other members.
                if (pv.Length >= 9 && pv[0].Equals("event"))
                {
                    // int.Parse throws on non-numeric text instead of returning false, so a
                    // malformed number escapes CreateEvent as an exception. The same holds for
                    // Severity and the time fields.
                    EventType = (AEEventType) int.Parse(pv[1]);
                    Areas = Model.ParseAreaPaths(pv[2]);
                    // This step depends on Areas from the line above, so the two cannot be
                    // swapped.
                    Source = Model.LookupOrCreateSource(Areas, pv[3], true);
                    Message = pv[4];
                    // pv[5] is passed on to FileTime, which parses it as its own expression text.
                    TimeEvent = new FileTime(pv[5]);
                    Category = Model.LookupOrCreateCategory(pv[6]);
                    Severity = int.Parse(pv[7]);
                    Attributes = Model.ParseAttributes(pv[8]);
                    // Name takes the same field as the category, so the two always match after
                    // parsing.
                    Name = pv[6];
                    // The lookup may return null. AddArea links each area and the source in both
                    // directions.
                    if (Source != null)
                        Source.AddArea(Areas);
                    valid = true;
                }
            }
            return valid;
        }
        /// <summary>
        /// Factory for creating AEEvents.  Will return null if pointval does not parse.
        /// </summary>
        /// <param name="model">the alarm model used to look up areas, sources and categories</param>
        /// <param name="pointval">the Lisp-styled event text</param>
        /// <returns>the new event, or null</returns>
        static public AEEvent CreateEvent(IDataHubAlarmModel model, string pointval)
        {
            AEEvent evt = new AEEvent();
            // ParseToEvent is private, so this factory is the only way a parsed event is produced.
            if (evt.ParseToEvent(model, pointval))
                return evt;
            return null;
        }
        /// <summary>
        /// Sorter of event primitives by time, severity, event type, source path,
        /// name, category, message, then attribute values
        /// </summary>
        /// <param name="obj">Object to be compared against</param>
        /// <returns>integer indicating sorting order</returns>
        public int CompareTo(object obj)
        {
            // Anything that is not an AEEvent, including null, makes this event sort first.
            int result = -1;
            if (obj is AEEvent)
            {
                AEEvent otherObj = obj as AEEvent;
                // Time is the primary key. Subtraction is safe for Severity within 0..1000, and
                // SourcePath never returns null. Name, Category and Message must be set, or the
                // string comparisons throw.
                if ((result = this.TimeEvent.CompareTo(otherObj.TimeEvent)) != 0)
                    return result;
                else if ((result = this.Severity - otherObj.Severity) != 0)
                    return result;
                else if ((result = this.EventType - otherObj.EventType) != 0)
                    return result;
                else if ((result = this.SourcePath.CompareTo(otherObj.SourcePath)) != 0)
                    return result;
                else if ((result = this.Name.CompareTo(otherObj.Name)) != 0)
                    return result;
                else if ((result = this.Category.Name.CompareTo(otherObj.Category.Name)) != 0)
                    return result;
                else if ((result = this.Message.CompareTo(otherObj.Message)) != 0)
                    return result;
                else if ((result = this.AttributeValues.CompareTo(otherObj.AttributeValues)) != 0)
                    return result;
                // Reached only when every key matches, so two such events are equal for sorting.
                return 0;
            }
            return result;
        }

    }
    /// <summary>
    /// Typed object representing a state value of a condition
    /// </summary>
    public class AEStateFlags : IComparable
    {
        /// <summary>
        /// Numeric flag indicating a condition that is currently enabled
        /// </summary>
        public const int Enabled = 1;
        /// <summary>
        /// Numeric flag indicating a condition that is currently raised
        /// </summary>
        public const int Active = 2;
        /// <summary>
        /// Numeric flag indicating a condition that has been acknowledged
        /// </summary>
        public const int Acked = 4;
        /// <summary>
        /// Numeric flag indicating a condition that is left unacknowledged
        /// </summary>
        public const int NeedAck = 8;
        /// <summary>
        /// Numeric flag indicating a request for acknowledgement
        /// </summary>
        public const int BeginAck = 16;
        /// <summary>
        /// Numeric flag indicating a condition that is confirmed (and may or may or not be acknowledged)
        /// </summary>
        public const int Confirmed = 32;
        /// <summary>
        /// Numeric flag indicating a condition whose alarms are suppressed
        /// </summary>
        public const int Suppressed = 64;
        /// <summary>
        /// The names the alarm model and view use for the same flags: a condition stays in the
        /// active list while it still needs an acknowledgement; confirming and requesting an
        /// acknowledgement are the ack operations that go out whatever the condition needs.
        /// </summary>
        public const int Acknowledged = Acked;
        public const int AcknowledgeRequired = NeedAck;
        public const int Retain = NeedAck;
        public const int Ack_Operations = BeginAck | Confirmed;
        /// <summary>
        /// Integer value to contain the actual state flag
        /// </summary>
        private int Value { get; set; }
        /// <summary>
        /// Parse string into state flag(s)
        /// </summary>
        /// <param name="s">a number or a list of flag names separated by ',' or '|'</param>
        /// <returns>the parsed state flags</returns>
        static public AEStateFlags Parse(string s)
        {
            // A new object starts with no flags set.
            AEStateFlags flags = new AEStateFlags();
            int val;
            // Numeric text is taken as a raw bit pattern. Example: "6" gives Active and Acked.
            if (int.TryParse(s, out val))
            {
                flags.SetFlag(val);
            }
            else
            {
                // Example: "Enabled|Active" gives 3. Parts are not trimmed, so in "Enabled,
                // Active" the part " Active" matches no word.
                string[] parts = s.Split(",|".ToCharArray());
                foreach (string part in parts)
                {
                    // Unknown words map to 0 and are silently ignored.
                    flags.SetFlag(WordToInt(part));
                }
            }
            return flags;
        }

        /// <summary>
        /// Matching ignores case, so "acked" and "ACKED" both give Acked.
        /// </summary>
        static private int WordToInt(string word)
        {
            if (word.Equals("Enabled", StringComparison.InvariantCultureIgnoreCase))
                return Enabled;
            if (word.Equals("Active", StringComparison.InvariantCultureIgnoreCase))
                return Active;
            if (word.Equals("Acked", StringComparison.InvariantCultureIgnoreCase))
                return Acked;
            if (word.Equals("NeedAck", StringComparison.InvariantCultureIgnoreCase))
                return NeedAck;
            if (word.Equals("BeginAck", StringComparison.InvariantCultureIgnoreCase))
                return BeginAck;
            if (word.Equals("Confirmed", StringComparison.InvariantCultureIgnoreCase))
                return Confirmed;
            return 0;
        }

        public AEStateFlags(int initialvalue)
        {
            Value = initialvalue;
        }
        public AEStateFlags()
            : this(0)
        {
        }
        /// <summary>
        /// Returns a new object and leaves both operands unchanged; a null operand throws.
        /// </summary>
        static public AEStateFlags operator |(AEStateFlags f1, AEStateFlags f2)
        {
            AEStateFlags flags = new AEStateFlags();
            flags.SetFlag(f1.Value | f2.Value);
            return flags;
        }
        static public AEStateFlags operator |(AEStateFlags f1, int f2)
        {
            AEStateFlags flags = new AEStateFlags();
            flags.SetFlag(f1.Value | f2);
            return flags;
        }

        /// <summary>
        /// Allows a state to be tested against the int constants directly.
        /// </summary>
        static public implicit operator int(AEStateFlags sf)
        {
            return sf.Value;
        }
        /// <summary>
        /// Inquire whether a flag is currently set.
        /// </summary>
        /// <param name="flag">the flag to test</param>
        /// <returns>true if the flag is set</returns>
        public bool HasFlag(int flag)
        {
            // With several bits in flag, this is true when any one of them is set.
            return (this.Value & flag) != 0;
        }
        /// <summary>
        /// Set a flag
        /// </summary>
        /// <param name="flag">the flag to set</param>
        /// <returns>the new value</returns>
        public int SetFlag(int flag)
        {
            this.Value |= flag;
            return this.Value;
        }
        /// <summary>
        /// Clear a flag
        /// </summary>
        /// <param name="flag">the flag to clear</param>
        /// <returns>the new value</returns>
        public int ClearFlag(int flag)
        {
            this.Value &= ~flag;
            return this.Value;
        }
        /// <summary>
        /// Generates a sorted index from the state:
        /// Disabled &lt; Enabled
        /// Inactive &lt; Active
        /// Acked &lt; Unacked
        /// </summary>
        /// <param name="obj">an AEStateFlags or an int to compare against</param>
        /// <returns>integer indicating sorting order</returns>
        public int CompareTo(object obj)
        {
            // Anything that is neither AEStateFlags nor a boxed int sorts after this one.
            int result = -1;
            AEStateFlags flags = obj as AEStateFlags;
            if (obj is int)
                flags = new AEStateFlags((int)obj);
            if (flags != null)
            {
                // The order of these checks sets priority: Enabled, Active, Acked, NeedAck,
                // BeginAck, then Confirmed.
                if (this.HasFlag(Enabled) != flags.HasFlag(Enabled))
                {
                    if (!this.HasFlag(Enabled))
                        return -1;
                    else
                        return 1;
                }
                else if (this.HasFlag(Active) != flags.HasFlag(Active))
                {
                    if (!this.HasFlag(Active))
                        return -1;
                    else
                        return 1;
                }
                else if (this.HasFlag(Acked) != flags.HasFlag(Acked))
                {
                    // This check is reversed, so an acked state sorts before an unacked one.
                    if (!this.HasFlag(Acked))
                        return 1;
                    else
                        return -1;
                }
                else if (this.HasFlag(NeedAck) != flags.HasFlag(NeedAck))
                {
                    if (!this.HasFlag(NeedAck))
                        return -1;
                    else
                        return 1;
                }
                else if (this.HasFlag(BeginAck) != flags.HasFlag(BeginAck))
                {
                    if (!this.HasFlag(BeginAck))
                        return -1;
                    else
                        return 1;
                }
                else if (this.HasFlag(Confirmed) != flags.HasFlag(Confirmed))
                {
                    if (!this.HasFlag(Confirmed))
                        return -1;
                    else
                        return 1;
                }
                else
                    return 0;
            }
            return result;
        }
        /// <summary>
        /// Describe the flags set
        /// </summary>
        /// <returns>String used in Lisp syntax</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // BeginAck is never written, so Parse of this text drops that bit. Example: 7 gives
            // "Enabled,Active,Acked", and 0 gives an empty string that Parse turns back into 0.
            if (HasFlag(Enabled))
                sb.Append("Enabled");

            if (HasFlag(Active))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("Active");
            }
            if (HasFlag(Acked))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("Acked");
            }
            if (HasFlag(NeedAck))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("NeedAck");
            }
            if (HasFlag(Confirmed))
            {
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append("Confirmed");
            }
            return sb.ToString();
        }
    }
}
