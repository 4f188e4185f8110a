/*
 * Represents the configuration and live status of one alarm condition, and converts it to and from
 * two parenthesized text records. ToConfigString writes a condition record (areas, source,
 * category, name, attributes, subconditions), which ParseToConfiguration reads back. ToString
 * writes a 23-element condstatus record, which ParseToEvent reads back by position. Both parsers
 * use LispString to split a record into element strings, and nested LispString readers for the
 * attribute and subcondition lists. NumAttributes and NumSubconditions are computed from the lists
 * rather than stored.
 */
namespace Valrotia
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Text;
 
    public class AEConditionStatus : AEEventStatus
    {
        /// <summary>
        /// A new instance gets a random GUID as its source name and a random cookie, so an unparsed
        /// instance still has a distinct source name. All timestamps start at DateTime.MinValue
        /// until ParseToEvent overwrites them.
        /// </summary>
        public AEConditionStatus()
        {
            this.SourceName = Guid.NewGuid().ToString();
            this.Areas = new List<List<string>>();
            this.Subconditions = new List<AESubCondition>();
            this.StateFlags = ConditionStateFlags.Enabled;
            this.EventType = 4;
            this.Quality = 0xc0;
            // Random.Next returns a non-negative int, so the conversion to uint cannot overflow.
            this.Cookie = Convert.ToUInt32(new Random().Next());
            this.LastEventTime = DateTime.MinValue;
            this.LastActiveTime = DateTime.MinValue;
            this.LastInactiveTime = DateTime.MinValue;
            this.LastAckTime = DateTime.MinValue;
            this.SubconditionLastActiveTime = DateTime.MinValue;
        }
 
        /// <summary>
        /// The element order here fixes the indices that ParseToEvent and
        /// DataHubAlarmModel.LookupOrBuildConditionFromEvent read: 0 condstatus, 1 areas, 2 source,
        /// 3 condition name, 4 event type, 5 to 10 the text fields, 11 severity, 12 and 13 the
        /// counts, 14 quality, 15 state flags, 16 ack-required, 17 cookie, and 18 to 22 the five
        /// timestamps.
        /// </summary>
        public override string ToString()
        {
            string str = ListListToString(this.Areas);
            StringBuilder builder = new StringBuilder();
            builder.Append(string.Format("(condstatus {0} {1} {2} {3}", new object[] { str, Esc(this.SourceLeafName, ""), Esc(this.ConditionName, ""), this.EventType }));
            builder.Append(" " + Esc(this.Description, "") + " " + Esc(this.Definition, "") + " " + Esc(this.ActiveSubcondition, "") + " " + Esc(this.Acknowledger, ""));
            builder.Append(string.Format(" {0} {1} {2} {3} {4}", new object[] { Esc(this.Comment, ""), Esc(this.Message, ""), this.Severity, this.NumAttributes, this.NumSubconditions }));
            // The enum fields are written as integers so that the parser can cast them straight
            // back.
            builder.Append(string.Format(" {0} {1} {2} {3}", new object[] { this.Quality, (int) this.StateFlags, (int) this.AckRequired, this.Cookie }));
            builder.Append(" " + Ts(this.LastEventTime) + " " + Ts(this.LastActiveTime) + " " + Ts(this.LastInactiveTime) + " " + Ts(this.LastAckTime) + " " + Ts(this.SubconditionLastActiveTime));
            builder.Append(")");
            return builder.ToString();
        }

 
        /// <summary>
        /// Writes the layout that ParseToConfiguration and
        /// DataHubAlarmModel.LookupOrBuildConditionFromDef expect: condition, areas, source,
        /// category, name, the AttributeString text, and then the subconditions in their own
        /// parentheses.
        /// </summary>
        public string ToConfigString()
        {
            bool flag;
            string str = ListListToString(this.Areas);
            StringBuilder builder = new StringBuilder();
            builder.Append("(condition " + str + " " + Esc(this.SourceLeafName, "") + " " + Esc(this.Category, "") + " " + Esc(this.ConditionName, "") + " ");
            builder.Append(this.AttributeString());
            builder.Append(" (");
            // The flag marks the first subcondition, so spaces go only between entries. With no
            // subconditions the list is written as () and the record ends in ()).
            flag = true;
            foreach (AESubCondition condition in this.Subconditions)
            {
                if (!flag)
                {
                    builder.Append(" ");
                }
                builder.Append(condition.ToString());
                flag = false;
            }
            builder.Append("))");
            return builder.ToString();
        }


        /// <summary>
        /// Reads a condition record into this object. Element 0 must be condition and at least
        /// seven elements are needed; otherwise it returns false and assigns nothing.
        /// </summary>
        public bool ParseToConfiguration(string pointval, ThreadClass ownerThread)
        {
            bool flag = false;
            try
            {
                LispString reader = new LispString(pointval);
                string[] strArray = reader.GetNextExpression();
                if (((strArray != null) && (strArray.Length >= 7)) && strArray[0].Equals("condition"))
                {
                    this.Areas = ParseStringListList(strArray[1]);
                    this.SourceName = strArray[2];
                    this.Category = strArray[3];
                    this.ConditionName = strArray[4];
                    // Element 5 holds the attributes. Each GetNextExpression call yields a group
                    // of attribute expressions, and each one is read again as name, id, vartype
                    // and an optional value. Entries shorter than three elements are skipped.
                    // Parsed attributes are appended, so a second call adds to the existing list
                    // rather than replacing it.
                    LispString str2 = new LispString(strArray[5]);
                    string[] vals;
                    do
                    {
                        vals = str2.GetNextExpression();
                        if (vals != null)
                        {
                            foreach (string str3 in vals)
                            {
                                LispString str4 = new LispString(str3);
                                string[] strArray3 = str4.GetNextExpression();
                                if ((strArray3 != null) && (strArray3.Length >= 3))
                                {
                                    AEAttribute item = new AEAttribute(strArray3[0]) {
                                        Id = Convert.ToInt32(strArray3[1]),
                                        Vartype = Convert.ToInt32(strArray3[2])
                                    };
                                    // Without a fourth element, Value keeps its default of null.
                                    if (strArray3.Length > 3)
                                    {
                                        item.Value = strArray3[3];
                                    }
                                    this.Attributes.Add(item);
                                }
                            }
                        }
                    }
                    while ((vals != null) && (vals.Length != 0));
                    // Element 6 holds the subconditions in the order AESubCondition.ToString
                    // writes them: name, description, definition, severity. Entries with fewer
                    // than four elements are skipped, and matches are appended to the existing
                    // list.
                    LispString str5 = new LispString(strArray[6]);
                    do
                    {
                        vals = str5.GetNextExpression();
                        if (vals != null)
                        {
                            foreach (string str6 in vals)
                            {
                                LispString str7 = new LispString(str6);
                                string[] strArray5 = str7.GetNextExpression();
                                if ((strArray5 != null) && (strArray5.Length >= 4))
                                {
                                    AESubCondition item = new AESubCondition {
                                        Name = strArray5[0],
                                        Description = strArray5[1],
                                        Definition = strArray5[2],
                                        Severity = Convert.ToInt32(strArray5[3])
                                    };
                                    this.Subconditions.Add(item);
                                }
                            }
                        }
                    }
                    while ((vals != null) && (vals.Length != 0));
                    flag = true;
                }
            }
            catch (Exception)
            {
            }
            // The flag is set to true only when a condition record is parsed in full; any
            // exception is swallowed, leaving the fields partly filled.
            return flag;
        }

        /// <summary>
        /// Reads a condstatus record laid out as ToString writes it, overwriting each status field
        /// it reaches. On failure it logs the raw text and the exception message to the owner
        /// thread and returns false.
        /// </summary>
        public override bool ParseToEvent(string pointval, ThreadClass ownerThread)
        {
            bool flag = false;
            try
            {
                LispString reader = new LispString(pointval);
                string[] strArray = reader.GetNextExpression();
                if (((strArray != null) && (strArray.Length >= 0x16)) && strArray[0].Equals("condstatus"))
                {
                    this.Areas = ParseStringListList(strArray[1]);
                    this.SourceName = strArray[2];
                    this.ConditionName = strArray[3];
                    this.EventType = int.Parse(strArray[4]);
                    this.Description = strArray[5];
                    this.Definition = strArray[6];
                    this.ActiveSubcondition = strArray[7];
                    this.Acknowledger = strArray[8];
                    this.Comment = strArray[9];
                    this.Message = strArray[10];
                    this.Severity = int.Parse(strArray[11]);
                    // Elements 12 and 13 are the attribute and subcondition counts. They are
                    // parsed only so that a non-numeric value rejects the record; the counts
                    // themselves come from the lists.
                    int.Parse(strArray[12]);
                    int.Parse(strArray[13]);
                    this.Quality = int.Parse(strArray[14]);
                    // State and ack flags arrive as integers and are cast straight to their enums,
                    // so bits without a named member are kept.
                    this.StateFlags = (ConditionStateFlags) int.Parse(strArray[15]);
                    this.AckRequired = (AckFlags) int.Parse(strArray[0x10]);
                    this.Cookie = uint.Parse(strArray[0x11]);
                    // Each timestamp string goes through FileTime and is stored as a local
                    // DateTime.
                    this.LastEventTime = new FileTime(strArray[0x12]).ToDateTimeLocal();
                    this.LastActiveTime = new FileTime(strArray[0x13]).ToDateTimeLocal();
                    this.LastInactiveTime = new FileTime(strArray[20]).ToDateTimeLocal();
                    this.LastAckTime = new FileTime(strArray[0x15]).ToDateTimeLocal();
                    this.SubconditionLastActiveTime = new FileTime(strArray[0x16]).ToDateTimeLocal();
                    flag = true;
                }
            }
            catch (Exception exception)
            {
                ownerThread.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_ERROR, string.Format("Could not parse condition event: {0}: {1}", pointval, exception.Message));
            }
            return flag;
        }

        [Description("This condition has been initialized and data points have been created")]
        public bool IsInitialized { get; set; }
 
        [Description("The state of the condition.  See ConditionStateFlags.")]
        public ConditionStateFlags StateFlags { get; set; }
 
        [Description("The condition category name")]
        public string ConditionName { get; set; }
        [Description("The condition description")]
        public string Description { get; set; }
        [Description("The condition definition - how the condition is determined to be active")]
        public string Definition { get; set; }
        [Description("The name of the active subcondition, if any")]
        public string ActiveSubcondition { get; set; }
        [Description("The name of the last actor to acknowledge this condition")]
        public string Acknowledger { get; set; }
        [Description("The comment supplied when the condition was acknowledged")]
        public string Comment { get; set; }
        /// <summary>
        /// This is computed from the list, so it reads 0 when Attributes is null and never has to
        /// be kept in step with it.
        /// </summary>
        [Description("The number of attributes in this condition")]
        public int NumAttributes
        {
            get
            {
                if (this.Attributes != null)
                {
                    return this.Attributes.Count;
                }
                return 0;
            }
        }
        /// <summary>
        /// Like NumAttributes, this reads 0 when Subconditions is null.
        /// </summary>
        [Description("The number of subconditions (states) in this condition")]
        public int NumSubconditions
        {
            get
            {
                if (this.Subconditions != null)
                {
                    return this.Subconditions.Count;
                }
                return 0;
            }
        }
        [Description("The event quality")]
        public int Quality { get; set; }
        [Description("True if the condition requires acknoledgement")]
        public AckFlags AckRequired { get; set; }
        [Description("A uniquely identifying cookie for this condition")]
        public uint Cookie { get; set; }
        [Description("The date when the last event occurred in this condition")]
        public DateTime LastEventTime { get; set; }
        [Description("The date when this condition became active")]
        public DateTime LastActiveTime { get; set; }
        [Description("The date when this condition became inactive")]
        public DateTime LastInactiveTime { get; set; }
        [Description("The date when this condition was acknowledged")]
        public DateTime LastAckTime { get; set; }
        [Description("The date when the current subcondition became active")]
        public DateTime SubconditionLastActiveTime { get; set; }
        [Description("A list of subconditions of this condition")]
        public List<AESubCondition> Subconditions { get; set; }
    }
}
