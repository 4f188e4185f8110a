using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Provides a representation of the OPC A&E server configuration, state of all alarm conditions, event history,
    /// and delivery of event notifications and dynamic condition changes.  One instance per OPC server to
    /// be modeled.
    /// </summary>
    public class DataHubAlarmModel : IDisposable, IDataHubAlarmModel
    {
        /// <summary>
        /// OPC Area Tree under Root, with no parent.  The Areas of alarm conditions
        /// are attributes of conditions, but this tree shows their positioning within
        /// the OPC namespace.
        /// </summary>
        public Dictionary<string, AEArea> Areas { get; set; }
        public AEArea RootArea { get; set; }

        /// <summary>
        /// Dictionary of categories defined on the server, in no particular order, and each with its collection of
        /// attributes and collection of conditions.
        /// </summary>
        private Dictionary<string, AECategory> Categories { get; set; }

        private string Domain { get; set; }

        /// <summary>
        /// Rollup of every event that has been emitted by this data domain, stored in this instance.
        /// </summary>
        List<AEEvent> Events { get; set; }

        /// <summary>
        /// Provides enumerator to walk the collection of every defined alarm condition.
        /// </summary>
        public AlarmConditionEnumerator Conditions { get; private set; }

        /// <summary>
        /// View Model of all Alarm Conditions defined in this domain.
        /// </summary>
        public AlarmViewModel ViewModel { get; private set; }

        /// <summary>
        /// Creates instance of DataHubAlarmModel for parsing points from the indicated domain for
        /// Alarm & Event objects.
        /// Works best when given the entire domain name including server machine, e.g. DataHubSrv:DataHub
        /// </summary>
        /// <param name="domain"></param>
        public DataHubAlarmModel(string domain)
        {
            // Top-level areas live in this dictionary keyed by name and are not children of
            // RootArea; RootArea only holds sources that were given no area.
            Areas = new Dictionary<string, AEArea>();
            Categories = new Dictionary<string, AECategory>();
            Events = new List<AEEvent>();
            Domain = domain;

            // The root is built with a null parent, so it is never added to Areas; "_root" is only
            // its display name.
            RootArea = new AEArea(this, "_root", null);
            Conditions = new AlarmConditionEnumerator(this);
            ViewModel = new AlarmViewModel(this);
        }

        /// <summary>
        /// Attached to the __AlarmModel object in an OPCClient.  When points are synchronized
        /// or advised, this function will be called for any point in the __AlarmModel.* set.
        /// It should not be called from any other OPC domain, so all interpretations will be related
        /// to the alarm model.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="userdata"></param>
        private void OPCAEPointChangeHandler(DataPoint point, object userdata)
        {
            ProcessAlarmModelPoint(point);
        }

        /// <summary>
        /// Resets the state of the object.  Called if communications with the domain is lost.
        /// </summary>
        public void Clear(bool clearEvents = true)
        {
            // Areas is emptied before RootArea so that no top-level area is left that still points
            // at sources from before the reset.
            Areas.Clear();
            RootArea.Clear();
            Categories.Clear();
            ViewModel.Clear(true, clearEvents);
            if (clearEvents)
            {
                Events.Clear();
            }
        }

        public void SetDomain(string domain)
        {
            // Always clears events too, so objects parsed from the old domain cannot mix with
            // points from the new one.
            Clear(true);
            Domain = domain;
        }

        /// <summary>
        /// Handle sychronization or advise of points from the __AlarmModel.* tag objects on the server.
        /// Note that the _Last_Event points have increasing IDs, but the Config.Conditions.* and Status.*
        /// points have UUIDs.
        /// Raises specific events for NewEvent and ConditionChange.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public bool ProcessAlarmModelPoint(DataPoint point)
        {
            // Returns true when the point's prefix was recognised and its value was a string, even
            // if the condition built from it comes back null. Points with other prefixes, or with
            // non-string values, are ignored and return false.
            bool r = false;

            string shortname = point.UnqualifiedName;
            if (shortname.StartsWith("EventHistory.LastEvent"))
            {
                if (point.Value is string)
                {
                    // CreateEvent returns null when the text is not an "event" expression with at
                    // least 9 items; such a point raises no notification.
                    AEEvent ev = AEEvent.CreateEvent(this, (string)point.Value);
                    if( ev != null)
                    {
                        if (EventOccurred != null)
                            EventOccurred(this, new EventOccurredEventArgs(ev));
                        r = true;
                    }
                }
            }
            else if (shortname.StartsWith("Config.Conditions"))
            {
                if (point.Value is string)
                {
                    LookupOrBuildConditionFromDef((string)point.Value);
                    r = true;
                }
            }
            else if(shortname.StartsWith("Status"))
            {
                if (point.Value is string)
                {
                    // ConditionChanged is raised only when the status text parsed into a
                    // condition, which needs at least 23 fields.
                    AECondition cond = LookupOrBuildConditionFromEvent((string)point.Value);
                    if (cond != null && ConditionChanged != null)
                        ConditionChanged(this, new ConditionChangedEventArgs(cond));
                    r = true;
                }
            }
            return r;
        }

        private string MakePointValid(string s)
        {
            // Colons separate the domain from the point name, and line breaks or tabs would split
            // the point name, so each becomes an underscore. For example "Ack.Plant:A.Tank\t1"
            // becomes "Ack.Plant_A.Tank_1".
            return s.Replace(":", "_").Replace("\n", "_").Replace("\r", "_").Replace("\t", "_");
        }

        public bool RequestAck(AECondition cond, string actor, string message)
        {
            bool r = false;

            // The topic is built before the NeedAck test, but it is used only when an
            // acknowledgement is actually raised.
            String topic = Domain + ":" + MakePointValid("Ack." + cond.Source.GetPath() + "." + cond.Name);

            // A condition without NeedAck produces no request and returns false, so acknowledging
            // twice is harmless.
            if (cond.State.HasFlag(AEStateFlags.NeedAck))
            {
                if (string.IsNullOrEmpty(actor)) actor = "Operator";
                if (string.IsNullOrEmpty(message)) message = "Acknowledged";
                // syntax:          (ack actor comment cookie)	
                //     Post this as a (pointValue) to the Source:Ack.Source.Path.Cond.Name
                string msg = string.Format("(ack {0} {1} {2} {3})",
                    LispString.EscapedString(actor,true),
                    LispString.EscapedString(message,true),
                    cond.TimeLastSubcondActive.ToString(),
                    cond.Cookie);

                // This class only announces the request; a subscriber to AckRequested has to post
                // msg to topic.
                if (AckRequested != null)
                    AckRequested(this, new AckRequestEventArgs(cond, topic, msg));

                r = true;
            }


            return r;
        }

        /// <summary>
        /// Parsing progress notifications to attach a client application.
        /// Note the occurrence of weird sources and categories early in the parse of domains on the server.
        /// NB:  r3 domains have many weird entries at the first parse.  By the time all objects are constructed
        /// and the dynamic updates occur (Status.*, EventHistory.LastEvent.1, etc.) these weird
        /// definitions are fixed without this class taking any action.
        /// </summary>
        public event EventOccurredEventHandler EventOccurred;
        /// <summary>
        /// Notify client application that something has changed in the condition status
        /// for Active or Acked.
        /// </summary>
        public event ConditionChangedEventHandler ConditionChanged;
        public event AckRequestEventHandler AckRequested;

        public AEArea LookupOrCreateArea(string name, AEArea parent)
        {
            AEArea area;
            // With a null parent the area is top-level and is looked up in Areas. With a parent,
            // creating the area through the AEArea constructor already registers it in
            // parent.Children.
            if (parent == null)
            {
                if (Areas.ContainsKey(name))
                    area = Areas[name];
                else
                {
                    area = new AEArea(this, name, parent);
                    Areas.Add(name, area);
                }
            }
            else
            {
                if (parent.Children.ContainsKey(name))
                    area = parent.Children[name];
                else
                {
                    area = new AEArea(this, name, parent);
                }
            }
            // kill the paranoia here about the calling code using incompatible Parents.
            if (area.Parent != parent)
                throw new Exception("OPC A&E Area " + name + " attributed to different Parent " + parent.Name);

            return area;
        }

        public AESource LookupOrCreateSource(List<AEArea> areas, string name)
        {
            AESource source = null;
            // The first area that already holds a source with this name wins. The source is then
            // registered in every listed area, both ways.
            foreach (AEArea a in areas)
            {
                if (a.Sources.ContainsKey(name))
                {
                    source = a.Sources[name];
                    break;
                }
            }
            if (source == null)
            {
                if (RootArea.Sources.ContainsKey(name))
                    source = RootArea.Sources[name];
                else
                {
                    source = new AESource(name);
                    // A new source with no area is kept under RootArea so the condition enumerator
                    // can still reach it.
                    if (areas.Count == 0)
                        RootArea.AddSource(source);
                }
            }
            foreach (AEArea a in areas)
            {
                a.AddSource(source);
                source.AddArea(a);
            }
            return source;
        }

        public AECategory LookupOrCreateCategory(string name)
        {
            AECategory category;
            if (Categories.ContainsKey(name))
                category = Categories[name];
            else
            {
                category = new AECategory(name);
                Categories.Add(name, category);
            }
            return category;
        }

        public AEAttribute LookupOrCreateAttribute(string name)
        {
            // Always creates a new attribute; nothing is looked up or shared, despite the name.
            AEAttribute attr = new AEAttribute(name);
            return attr;
        }

        public AECondition LookupOrBuildCondition(string name, string areapath, string sourcename,
            string category, string attributes, string subconds)
        {
            AECondition condition = null;
            List<AEArea> areas = ParseAreaPaths(areapath);
            AESource source = LookupOrCreateSource(areas, sourcename);
            // Conditions are unique by name within a source. A repeated definition updates the
            // existing object in place, so subscribers keep the same reference.
            if (source.Conditions.ContainsKey(name))
                condition = source.Conditions[name];
            else
            {
                condition = new AECondition(this);
                condition.Name = name;
                source.AddCondition(condition);
            }
            condition.Areas = areas;
            condition.Source = source;
            // Null arguments keep the earlier category, attributes or subconditions. This lets a
            // status update, which passes nulls, refresh a condition without wiping its
            // definition.
            if (category != null)
                condition.Category = LookupOrCreateCategory(category);
            if (attributes != null)
                condition.Attributes = ParseAttributes(attributes);
            if (subconds != null)
                condition.Subconditions = ParseSubconditions(subconds);
            // Repeats the registration done for a new condition; AddCondition ignores a name
            // already present, so this is a no-op.
            source.AddCondition(condition);
            return condition;
        }

        public AECondition LookupOrBuildConditionFromDef(string def)
        {
            LispString toparse = new LispString(def);
            string[] def2 = toparse.GetNextExpression();
            AECondition condition = null;
            // Definition layout by index: 1 area paths, 2 source, 3 category, 4 condition name, 5
            // attributes, 6 subconditions. Shorter expressions are ignored and give null.
            if (def2 != null && def2.Length >= 7)
            {
                condition = LookupOrBuildCondition(def2[4], def2[1], def2[2], def2[3], def2[5], def2[6]);
            }
            return condition;
        }
        /// <summary>
        /// Parses the last event for a condition and the definition of the condition and creates all of these objects.
        /// </summary>
        /// <param name="event"></param>
        /// <returns></returns>
        public AECondition LookupOrBuildConditionFromEvent(string def)
        {
            LispString toparse = new LispString(def);
            string[] def2 = toparse.GetNextExpression();
            AECondition condition = null;
            // Status layout needs at least 23 fields. Malformed numbers in fields 4, 11, 14, 16 or
            // 17 throw FormatException.
            if (def2 != null && def2.Length >= 23)
            {
                condition = LookupOrBuildCondition(def2[3], def2[1], def2[2], null, null, null);
                condition.EventType = (AEEventType)Int32.Parse(def2[4]);
                // An unknown subcondition name leaves the previous ActiveSubcondition in place.
                if (condition.Subconditions.ContainsKey(def2[7]))
                    condition.ActiveSubcondition = condition.Subconditions[def2[7]];
                condition.Acknowleger = def2[8];
                condition.Comment = def2[9];
                condition.Message = def2[10];
                condition.Severity = Int32.Parse(def2[11]);
                condition.Quality = Int32.Parse(def2[14]);
                condition.State = AEStateFlags.Parse(def2[15]);
                // Field 16 is a separate need-ack flag; any non-zero value adds NeedAck on top of
                // the parsed state.
                condition.State |= (Int32.Parse(def2[16]) == 0) ? 0 : AEStateFlags.NeedAck;
                condition.Cookie = Int32.Parse(def2[17]);
                condition.TimeEvent = new FileTime(def2[18]);
                condition.TimeLastActive = new FileTime(def2[19]);
                condition.TimeLastInactive = new FileTime(def2[20]);
                condition.TimeLastAck = new FileTime(def2[21]);
                condition.TimeLastSubcondActive = new FileTime(def2[22]);
            }
            return condition;
        }
        /// <summary>
        /// Parse a single path
        /// </summary>
        /// <param name="areaNames"></param>
        /// <returns></returns>
        public AEArea ParseAreaPath(string areaNames)
        {
            LispString toparse = new LispString(areaNames);
            string[] areas = toparse.GetNextExpression();
            AEArea parent = null;
            AEArea child = null;
            // Each name becomes the child of the one before it. For example ("Plant" "Line1")
            // gives Plant with child Line1, and Line1 is returned. An empty path returns null.
            foreach (string area in areas)
            {
                child = parent = LookupOrCreateArea(area, parent);
            }
            return child;
        }

        public List<AEArea> ParseAreaPaths(string areaExpressions)
        {
            LispString toparse = new LispString(areaExpressions);
            string[] areapaths = toparse.GetNextExpression();
            List<AEArea> list = new List<AEArea>();
            foreach (string path in areapaths)
            {
                AEArea a = ParseAreaPath(path);
                // Empty paths give null and are dropped, so the list only holds areas that were
                // actually built.
                if (a != null)
                    list.Add(a);
            }
            return list;
        }

        public AEAttribute ParseAttribute(string attrNames)
        {
            LispString toparse = new LispString(attrNames);
            string[] attribs = toparse.GetNextExpression();
            // Attribute layout: name, id, vartype, and an optional value at index 3 that defaults
            // to "". Fewer than 3 items, or non-numeric ids, throw.
            AEAttribute attr = LookupOrCreateAttribute(attribs[0]);
            object value = (attribs.Length > 3) ? attribs[3] : "";
            attr.SetState(Int32.Parse(attribs[1]), Int32.Parse(attribs[2]), value);
            return attr;
        }

        public List<AEAttribute> ParseAttributes(string attrExpressions)
        {
            LispString toparse = new LispString(attrExpressions);
            string[] attrlist = toparse.GetNextExpression();
            List<AEAttribute> list = new List<AEAttribute>();
            foreach (string attrs in attrlist)
            {
                list.Add(ParseAttribute(attrs));
            }
            return list;
        }

        public AESubCondition ParseSubcondition(string sub)
        {
            LispString toparse = new LispString(sub);
            string[] s = toparse.GetNextExpression();
            AESubCondition attr = null;
            // Subconditions with fewer than 4 fields are skipped rather than failing the whole
            // list.
            if (s.Length >= 4)
            {
                attr = new AESubCondition();
                attr.Name = s[0];
                attr.Definition = s[1];
                attr.Description = s[2];
                attr.Severity = Int32.Parse(s[3]);
            }
            return attr;
        }

        public Dictionary<string, AESubCondition> ParseSubconditions(string expr)
        {
            LispString toparse = new LispString(expr);
            string[] s = toparse.GetNextExpression();
            Dictionary<string, AESubCondition> list = new Dictionary<string, AESubCondition>();
            foreach (string one in s)
            {
                AESubCondition sub = ParseSubcondition(one);
                if (sub != null)
                    list.Add(sub.Name, sub);
            }
            return list;
        }

        /// <summary>
        /// Drops everything parsed and every subscriber, the view model among them.
        /// </summary>
        public void Dispose()
        {
            Clear(true);
            EventOccurred = null;
            ConditionChanged = null;
            AckRequested = null;
        }
    }
}
