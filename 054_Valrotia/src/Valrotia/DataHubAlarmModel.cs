/*
 * Builds and maintains an in-memory alarm model (areas, sources, categories, conditions) for one
 * domain from string-valued data points, and reports changes through events. Incoming points pass
 * through ProcessAlarmModelPoint, which dispatches by name prefix: event-history points become
 * AEEvent objects, condition configuration points feed LookupOrBuildConditionFromDef, and status
 * points feed LookupOrBuildConditionFromEvent. Both condition paths end in LookupOrBuildCondition,
 * which parses area paths, finds or creates the source and condition, and indexes the condition by
 * its point names. Acknowledgements flow the other way: RequestAck formats an ack record and hands
 * it to AckRequested subscribers to write.
 */
namespace Valrotia
{
    using System;
    using System.Collections.Generic;
 
    public class DataHubAlarmModel<PointType> : IDisposable, IDataHubAlarmModel where PointType: DataPoint, new()
    {
        public event EventOccurredEventHandler EventOccurred;
        public event ConditionChangedEventHandler ConditionChanged;
        public event AckRequestEventHandler AckRequested;
        public event AreaCreatedEventHandler AreaCreatead;
        public event SourceCreatedEventHandler SourceCreated;
        public event ConditionChangedEventHandler ConditionCreated;
        /// <summary>
        /// Holds the last string value handled for each full point name, so a point whose text has
        /// not changed is ignored. Nothing in this class removes entries.
        /// </summary>
        private Dictionary<string, string> LastKnownGoodPointValue = new Dictionary<string, string>();
        public DataHubAlarmModel(DataModel<PointType> datamodel, string domain)
        {
            this.Areas = new Dictionary<string, AEArea>();
            this.AllConditions = new Dictionary<string, AECondition>();
            this.Categories = new Dictionary<string, AECategory>();
            this.Events = new List<AEEvent>();
            this.DataModel = datamodel;
            this.Domain = domain;

            this.ViewModel = new AlarmViewModel<PointType>(this);
            // RootArea is a parentless area that is not entered into Areas, so LookupOrCreateArea
            // never returns it. It holds sources created with no area.
            this.RootArea = new AEArea(this, "_root", null);
        }

        /// <summary>
        /// This matches a point-change callback shape; it ignores userdata and forwards the point.
        /// </summary>
        private void OPCAEPointChangeHandler(DataPoint point, object userdata)
        {
            this.ProcessAlarmModelPoint(point);
        }
 
        /// <summary>
        /// Returns true only when the point led to an event, a condition built or updated from a
        /// definition, or a condition status update. Points of bad quality, from another domain,
        /// with non-string values or with unchanged text return false.
        /// </summary>
        public bool ProcessAlarmModelPoint(DataPoint point)
        {
            bool handled = false;
            string leafname = point.UnqualifiedName;
            if (point.IsGoodQuality && (point.DomainName == this.Domain))
            {
                string oldstr;
                // an event was generated
                if (leafname.StartsWith("EventHistory.LastEvent"))
                {
                    if (point.Value is string)
                    {
                        // The cache is written before parsing, so text that fails to produce an
                        // event is not retried until the value changes. Example: when two
                        // identical updates arrive in a row, the second finds oldstr equal and
                        // returns false.
                        if (!LastKnownGoodPointValue.TryGetValue(point.FullName, out oldstr) || oldstr != point.StrVal)
                        {
                            LastKnownGoodPointValue[point.FullName] = point.StrVal;
                            AEEvent aEvent = AEEvent.CreateEvent(this, (string)point.Value);
                            if (aEvent != null)
                            {
                                EventOccurredEventHandler eoe = EventOccurred;
                                if (eoe != null)
                                    eoe(this, new EventOccurredEventArgs(aEvent, point));
                                handled = true;
                            }
                        }
                    }
                }
                // new condition configuration
                else if (leafname.StartsWith("Config.Conditions"))
                {
                    if (point.Value is string)
                    {
                        if (!LastKnownGoodPointValue.TryGetValue(point.FullName, out oldstr) || oldstr != point.StrVal)
                        {
                            LastKnownGoodPointValue[point.FullName] = point.StrVal;
                            // No event is raised here. LookupOrBuildCondition raises
                            // ConditionCreated itself when the definition names a new condition.
                            AECondition cond = LookupOrBuildConditionFromDef((string)point.Value);
                            handled = cond != null;
                        }
                    }
                }
                // condition state change
                else if (leafname.StartsWith("Status"))
                {
                    if (point.Value is string)
                    {
                        if (!LastKnownGoodPointValue.TryGetValue(point.FullName, out oldstr) || oldstr != point.StrVal)
                        {
                            LastKnownGoodPointValue[point.FullName] = point.StrVal;
                            // A malformed number in the status record throws out of this method,
                            // because nothing on this path catches it. By then the cache already
                            // holds the new text.
                            AECondition condition = LookupOrBuildConditionFromEvent((string)point.Value);
                            if (condition != null)
                            {
                                ConditionChangedEventHandler cch = ConditionChanged;
                                if (cch != null)
                                    cch(this, new ConditionChangedEventArgs(condition, point));
                                handled = true;
                            }
                        }
                    }
                }
            }
            return handled;
        }
 
        /// <summary>
        /// Turns colons, newlines, carriage returns and tabs into underscores, so the name part
        /// cannot carry a second domain separator or a line break. Example: Ack.A:B.C becomes
        /// Ack.A_B.C.
        /// </summary>
        private string MakePointValid(string s)
        {
            return s.Replace(":", "_").Replace("\n", "_").Replace("\r", "_").Replace("\t", "_");
        }
 
        /// <summary>
        /// Returns true when an ack is requested, which needs the condition to require
        /// acknowledgement or ackFlags to share a bit with AEStateFlags.Ack_Operations. The point
        /// is not written here: AckRequested subscribers receive the name and value, and the method
        /// returns true even when no subscriber is attached.
        /// </summary>
        public bool RequestAck(AECondition cond, string actor, string message, int ackFlags)
        {
            bool handled = false;
            // MakePointValid runs only on the part after the domain prefix, so the domain's own
            // colon survives.
            string pointname = this.Domain + ":" + MakePointValid("Ack." + cond.Source.GetPath() + "." + cond.Name);
            if (cond.State.HasFlag(AEStateFlags.AcknowledgeRequired) || (ackFlags & AEStateFlags.Ack_Operations) != 0)
            {
                // A null or empty actor falls back to Operator, and a null or empty message falls
                // back to Acknowledged.
                if (string.IsNullOrEmpty(actor))
                    actor = "Operator";
                if (string.IsNullOrEmpty(message))
                    message = "Acknowledged";
                // The record layout is: ack, escaped actor, escaped message, last subcondition
                // active time, cookie, flags.
                string value = string.Format("(ack {0} {1} {2} {3} {4})",
                    LispString.EscapedString(actor, true),
                    LispString.EscapedString(message, true),
                    cond.TimeLastSubcondActive.ToString(),
                    cond.Cookie,
                    ackFlags);
                AckRequestEventHandler arh = this.AckRequested;
                if (arh!=null)
                    arh(this, new AckRequestEventArgs(cond, pointname, value));
                handled = true;
            }
            return handled;
        }

        private DataModel<PointType> DataModel { get; set; }

        private Dictionary<string, AEArea> Areas { get; set; }
        private AEArea RootArea {get;set;}
 
        private Dictionary<string, AECondition> AllConditions { get; set; }
        private Dictionary<string, AECategory> Categories { get; set; }
        public AlarmViewModel<PointType> ViewModel { get; private set; }
        private string Domain { get; set; }

        private List<AEEvent> Events { get; set; }
 
        /// <summary>
        /// Either return the existing area in the tree that corresponds
        /// to this area and parent, or create a new one and add it
        /// to the graph.
        /// </summary>
        public AEArea LookupOrCreateArea(string name, AEArea parent)
        {
            AEArea area;
            bool newArea = false;

            // Top-level areas are looked up by name in Areas, and nested areas only in their
            // parent's Children, so the same name can exist under different parents.
            if (parent == null)
            {
                if (this.Areas.ContainsKey(name))
                {
                    area = this.Areas[name];
                }
                else
                {
                    area = new AEArea(this, name, parent);
                    this.Areas.Add(name, area);
                    newArea = true;
                }
            }
            else
            {
                if (parent.Children.ContainsKey(name))
                {
                    area = parent.Children[name];
                }
                else
                {
                    area = new AEArea(this, name, parent);
                    newArea = true;
                }
            }

            // An area found under a name must have the parent it was looked up with; otherwise an
            // exception is thrown.
            if (area.Parent != parent)
                throw new Exception("OPC A&E Area " + name + " attributed to different Parent " + parent.Name);

            // AreaCreatead fires only for an area built during this call.
            if (newArea)
            {
                AreaCreatead?.Invoke(this, new AreaCreatedEventArgs(Domain, area, name));
            }
            return area;
        }

        /// <summary>
        /// Finds without creating, but a found source is still attached to every given area.
        /// </summary>
        public AESource LookupSource(List<AEArea> areas, string name)
        {
            return LookupOrCreateSource(areas, name, false);
        }

        public AESource LookupOrCreateSource(List<AEArea> areas, string name, bool createIfNecessary)
        {
            AESource source = null;
            bool newSource = false;
            // The given areas are searched in order and the first match wins; the root area is
            // tried only after that.
            foreach(AEArea area in areas)
            {
                if (area.Sources.ContainsKey(name))
                {
                    source = area.Sources[name];
                    break;
                }
            }

            // search root area
            if (source == null)
            {
                // The root is searched only when no areas, or just the root, were given. Example:
                // with areas [Plant] and a source S held only by the root, the root copy is
                // skipped. A new S is created when createIfNecessary is true; otherwise null is
                // returned.
                if (this.RootArea.Sources.ContainsKey(name) && (areas.Count == 0 || (areas.Count == 1 && areas[0] == RootArea)))
                {
                    source = RootArea.Sources[name];
                }
                else if (createIfNecessary)
                {
                    source = new AESource(name);
                    // A new source joins the root only when it has no areas; otherwise it is
                    // attached to the given areas below.
                    if (areas.Count == 0)
                    {
                        RootArea.AddSource(source);
                    }
                    newSource = true;
                }
            }

            if (source != null)
            {
                // Links run both ways: each area lists the source and the source lists each area.
                foreach(AEArea area in areas)
                {
                    area.AddSource(source);
                    source.AddArea(area);
                }
                if (newSource)
                {
                    SourceCreated?.Invoke(this, new SourceCreatedEventArgs(Domain, source, areas, name));
                }
            }

            return source;
        }

        /// <summary>
        /// Categories are shared by name; the first request creates and stores one.
        /// </summary>
        public AECategory LookupOrCreateCategory(string name)
        {
            AECategory category;
            if (Categories.ContainsKey(name))
            {
                category = Categories[name];
            }
            else
            {
                category = new AECategory(name);
                Categories.Add(name, category);
            }
            return category;
        }

        /// <summary>
        /// Always returns a new attribute, because nothing is cached; conditions never share
        /// attribute objects.
        /// </summary>
        public AEAttribute LookupOrCreateAttribute(string name)
        {
            AEAttribute attr = new AEAttribute(name);
            return attr;
        }

        // build the condition if it doesn't exist.  Set the configured 
        // properties either way 
		public AECondition LookupOrBuildCondition(string name, string areapath, 
            string sourcename, string category, string attributes, string subconds)
		{
			AECondition condition = null;
			
            // The area paths and the source are resolved first. The source is created if it is
            // missing, so it is not null below.
            List<AEArea> areas = ParseAreaPaths(areapath);
            AESource source = LookupOrCreateSource(areas, sourcename, true);

			bool newcondition = false;

			// Conditions are keyed by name within their source.
			if (source.Conditions.ContainsKey(name))
			{
				condition = source.Conditions[name];
			}
			else
			{
				condition = new AECondition(this);
                condition.Name = name;
				source.AddCondition(condition);
				newcondition = true;
			}

            // Areas and Source are overwritten on every call, while category, attributes and
            // subconditions change only when they are supplied. A status record passes null for
            // these three and so keeps the configured values.
            condition.Areas = areas;
            condition.Source = source;

            if (category != null)
            {
                AECategory aeCat = LookupOrCreateCategory(category);
                condition.Category = aeCat;
            }

            if (attributes != null)
            {
                condition.Attributes = ParseAttributes(attributes);
            }

            if (subconds != null)
            {
                condition.Subconditions = ParseSubconditions(subconds);
            }


            source.AddCondition(condition);

            // The status point lives in this model's domain.
            string ackpointname = 
                this.Domain + ":"  +
                "Status." + condition.Source.GetPath() + "." + condition.Name;
            // The status point is created in the data model if it does not exist yet, and it is
            // passed to ConditionCreated listeners.
            DataPoint ackpoint = DataModel.LookupOrCreatePoint(ackpointname, null);

            // Each point name of the condition maps back to it; a later condition with the same
            // point name replaces the entry.
            foreach (string condpoint in condition.GetPointNames())
			{
				this.AllConditions[condpoint] = condition;
			}

            if (newcondition)
            {
                ConditionChangedEventHandler cch = this.ConditionCreated;
                if (cch != null)
                    cch(this, new ConditionChangedEventArgs(condition, ackpoint));
            }

			return condition;
		}

        /// <summary>
        /// Expects the condition record layout: 1 areas, 2 source, 3 category, 4 name, 5
        /// attributes, 6 subconditions. Element 0 is not checked, and fewer than seven elements
        /// returns null.
        /// </summary>
        public AECondition LookupOrBuildConditionFromDef(string def)
        {
            LispString reader = new LispString(def);
            string[] vals = reader.GetNextExpression();
            AECondition condition = null;
            if (vals != null && vals.Length >= 7)
                condition = LookupOrBuildCondition(vals[4], vals[1], vals[2], vals[3], vals[5], vals[6]);
            return condition;
        }

        public AECondition LookupOrBuildConditionFromEvent(string def)
        {
            LispString reader = new LispString(def);
            string[] vals = reader.GetNextExpression();

            AECondition condition = null;

            // condstatus areas source conditionname eventtype description definition activesubcondition acknowledger Comment Message severiyty numattributes numsubconditions quality stateflags ackrequired cookie lasteventtime lastactivetime lastinactivetime lastacktime lastsubcondactivetime
            if (vals != null && vals.Length >= 23)
            {
                condition = LookupOrBuildCondition(vals[3], vals[1], vals[2], null, null, null);
                condition.EventType = (AEEventType)Int32.Parse(vals[4]);

                // An unknown subcondition name leaves ActiveSubcondition as it was.
                if (condition.Subconditions.ContainsKey(vals[7]))
                {
                    condition.ActiveSubcondition = condition.Subconditions[vals[7]];
                }
                condition.Acknowleger = vals[8];
                condition.Comment = vals[9];
                condition.Message = vals[10];
                condition.Severity = Int32.Parse(vals[11]);
                condition.Quality = Int32.Parse(vals[14]);
                condition.State = AEStateFlags.Parse(vals[15]);
                // Any nonzero ack-required value adds AcknowledgeRequired on top of the parsed
                // state flags. Zero adds nothing and does not clear that flag if the state already
                // has it.
                condition.State |= Int32.Parse(vals[16]) == 0 ? 0 : AEStateFlags.AcknowledgeRequired;
                condition.Cookie = Int32.Parse(vals[17]);
                condition.TimeEvent = new FileTime(vals[18]);
                condition.TimeLastActive = new FileTime(vals[19]);
                condition.TimeLastInactive = new FileTime(vals[20]);
                condition.TimeLastAck = new FileTime(vals[21]);
                condition.TimeLastSubcondActive = new FileTime(vals[22]);
            }
            return condition;
        }

        /// <summary>
        /// Parse an area path, creating any missing areas, and return
        /// the last area on the path.
        /// </summary>
        public AEArea ParseAreaPath(string areaNames)
        {
            // Each element is the child of the one before it, and missing areas are created.
            // Example: for the path Plant, Line1, Plant is found or made at top level, Line1 under
            // Plant, and Line1 is returned; an empty path returns null.
            LispString reader = new LispString(areaNames);
            string[] vals = reader.GetNextExpression();
            AEArea parent = null;
            AEArea lastArea = null;
            foreach (string area in vals)
            {
                AEArea current = LookupOrCreateArea(area, parent);
                parent = current;
                lastArea = current;
            }
            return lastArea;
        }

        /// <summary>
        /// Parse a list of area paths, and return the areas they lead to.
        /// </summary>
        public List<AEArea> ParseAreaPaths(string areaExpressions)
        {
            LispString reader = new LispString(areaExpressions);
            string[] vals = reader.GetNextExpression();

            List<AEArea> areas = new List<AEArea>();

            // Each element is a separate path. Empty paths yield null and are dropped, so the
            // result can be shorter than the input.
            foreach (string area in vals)
            {
                AEArea aeArea = ParseAreaPath(area);
                if (aeArea != null)
                {
                    areas.Add(aeArea);
                }
            }
            return areas;
        }

        /// <summary>
        /// Parse an attribute definition, and return the AEAttribute representation
        /// of it.  
        /// </summary>
        public AEAttribute ParseAttribute(string attrNames)
        {
            LispString reader = new LispString(attrNames);
            string[] vals = reader.GetNextExpression();

            // The elements are name, id, vartype and an optional value, and a missing value
            // becomes an empty string. Fewer than three elements, or a non-numeric id or vartype,
            // throws.
            AEAttribute attr = LookupOrCreateAttribute(vals[0]);
            string value = vals.Length > 3 ? vals[3] : string.Empty;
            attr.SetState(Int32.Parse(vals[1]), Int32.Parse(vals[2]), value);
            return attr;
        }

        /// <summary>
        /// Parse a list of attributes, and return the list of AEAttribute
        /// representations of it.  
        /// </summary>
        public List<AEAttribute> ParseAttributes(string attrExpressions)
        {
            LispString reader = new LispString(attrExpressions);
            string[] vals = reader.GetNextExpression();

            List<AEAttribute> attrs = new List<AEAttribute>();

            // The attributes keep the order of the input.
            foreach (string att in vals)
            {
                attrs.Add(ParseAttribute(att));
            }
            return attrs;
        }

        public AESubCondition ParseSubcondition(string sub)
        {
            LispString reader = new LispString(sub);
            string[] vals = reader.GetNextExpression();
            AESubCondition asub = null;
            // Fewer than four elements returns null, which ParseSubconditions skips. The elements
            // are read as name, definition, description, severity.
            if (vals.Length >= 4)
            {
                asub = new AESubCondition();
                asub.Name = vals[0];
                asub.Definition = vals[1];
                asub.Description = vals[2];
                asub.Severity = Int32.Parse(vals[3]);
            }
            return asub;
        }

        public Dictionary<string, AESubCondition> ParseSubconditions(string expr)
        {
            LispString reader = new LispString(expr);
            string[] vals = reader.GetNextExpression();

            Dictionary<string, AESubCondition> conds = new Dictionary<string, AESubCondition>();

            foreach (string sub in vals)
            {
                AESubCondition asub = ParseSubcondition(sub);
                if (asub != null)
                {
                    // Entries are keyed by name, so a repeated subcondition name makes
                    // Dictionary.Add throw ArgumentException.
                    conds.Add(asub.Name, asub);
                }
            }
            return conds;
		}

        /// <summary>
        /// Nothing is released; event subscriptions and collections stay as they are.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
