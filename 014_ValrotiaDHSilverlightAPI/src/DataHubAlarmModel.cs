/*
 * Builds an in-memory alarm model for one domain from DataHub points whose names begin with that
 * domain and a colon. The constructor registers a pattern binding that sends each matching point
 * change to ProcessAlarmModelPoint. That method dispatches on the point's unqualified name:
 * last-event strings become AEEvent objects raised through EventOccurred, condition definitions
 * build or update conditions, and status strings update condition state and raise
 * ConditionChanged. Conditions are resolved through a chain of lookups: area paths become area
 * trees, one source is shared by those areas, and the condition is keyed by name under that
 * source. RequestAck only composes an acknowledgement point name and expression and passes them to
 * AckRequested subscribers; Dispose removes the binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.ComponentModel;
using System.Windows.Threading;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.DHSilverlightAPI
{
    public class DataHubAlarmModel : IDisposable
    {
        public event EventOccurredEventHandler EventOccurred;
        public delegate void EventOccurredEventHandler(object sender, EventOccurredEventArgs e);

        public event ConditionChangedEventHandler ConditionChanged;
        public delegate void ConditionChangedEventHandler(object sender, ConditionChangedEventArgs e); 

        public event AckRequestEventHandler AckRequested;
        public delegate void AckRequestEventHandler(object sender, AckRequestEventArgs e);

        /// <summary>
        /// Stored from the constructor; no member shown here reads it.
        /// </summary>
        private DataHubModel DataModel { get; set; }
        // access to areas (don't know if we need this) we use it to update the tree of alarms.
        private Dictionary<string, AEArea> Areas { get; set; }
        // categories don't have a parent child relationship. so I did not bother to exposed them
        private Dictionary<string, AECategory> Categories { get; set; }
        /// <summary>
        /// Kept so Dispose can remove the binding; it is set to null after removal.
        /// </summary>
        private RegexBinding PointRegexBinding;
        /// <summary>
        /// Created in the constructor with this model as its argument, so it exists for the whole
        /// lifetime of the model.
        /// </summary>
        public AlarmViewModel ViewModel { get; private set; }
        private string Domain { get; set; }

        private List<AEEvent> Events { get; set; }

        /// <summary>
        /// The alarm model of a domain: it follows the domain's points through a pattern binding.
        /// </summary>
        public DataHubAlarmModel(DataHubModel dataModel, string domain)
        {
            DataModel = dataModel;
            Domain = domain;
            Areas = new Dictionary<string, AEArea>();
            Categories = new Dictionary<string, AECategory>();
            Events = new List<AEEvent>();
            ViewModel = new AlarmViewModel(this);
            // The domain is escaped so characters such as '.' match literally. The pattern is
            // anchored at the start and ends with ':'. For example, domain "Plant" gives
            // "^Plant:", which matches "Plant:Status" but not "Plant2:Status". No user data is
            // passed, so the handler receives null.
            PointRegexBinding = DataHubAPI.addRegexBinding("^" + System.Text.RegularExpressions.Regex.Escape(domain) + ":", OPCAEPointChangeHandler, null);
        }

        private void OPCAEPointChangeHandler(DataHubPoint point, object userdata)
        {
            ProcessAlarmModelPoint(point);
        }

        /// <summary>
        /// Returns true only when the point was recognised and handled. A point whose value is not
        /// a string always returns false. The prefixes are tested in order with StartsWith, so any
        /// name beginning with "Status" reaches the last branch.
        /// </summary>
        public bool ProcessAlarmModelPoint(DataHubPoint point)
        {
            bool result = false;
            if (point.UnqualifiedName.StartsWith("EventHistory.LastEvent"))
            {
                if(point.Value is string)
                {
                    //create a new Event
                    AEEvent newEvent = AEEvent.CreateEvent(this, (string)point.Value);
                    // An event is raised, and true returned, only when CreateEvent yields an
                    // event.
                    if (newEvent != null)
                    {
                        if (EventOccurred != null)
                        {
                            EventOccurred(this, new EventOccurredEventArgs(newEvent));
                        }
                        result = true;
                    }
                }
            }
            else if (point.UnqualifiedName.StartsWith("Config.Conditions"))
            {
                if (point.Value is string)
                {
                    // The lookup chain registers the definition in the model. No event is raised
                    // here, and the result is true even when the definition could not be parsed.
                    AECondition newCond = LookupOrBuildConditionFromDef((string)point.Value);
                    result = true;
                }
            }
            else if (point.UnqualifiedName.StartsWith("Status"))
            {
                if (point.Value is string)
                {
                    // When the status string cannot be parsed the lookup returns null, so no
                    // ConditionChanged is raised, although the method still returns true.
                    AECondition newCond = LookupOrBuildConditionFromEvent((string)point.Value);
                    if (newCond != null)
                    {
                        if (ConditionChanged != null)
                        {
                            ConditionChanged(this, new ConditionChangedEventArgs(newCond));
                        }
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false, without raising anything, unless the condition's state carries
        /// RTN_NOT_ACK. Otherwise it raises AckRequested and returns true, even when there are no
        /// subscribers.
        /// </summary>
        public bool RequestAck(AECondition cond, string actor, string message)
        {
            bool result = false;
            //compose the ack point
            string ackPointName = Domain + ":Ack." + cond.Source.GetPath() + "." + cond.Name;
            //compose the value

            string ackExpression;
            if (cond.State.HasFlag(AEStateFlags.RTN_NOT_ACK) == false)
            {
                //there is nothing to do, The condition is not in ack in rquired mode.
                return result;
            }
            else
            {

                if (string.IsNullOrEmpty(actor))
                {
                    actor = "Operator";
                    //we use the default.
                }
                if (string.IsNullOrEmpty(message))
                {
                    message = "Acknowledged";
                }
                // Produces "(ack A M T C)", where A and M are the escaped actor and message, T is
                // the string form of the last-active time and C is the condition cookie.
                ackExpression = string.Format("(ack {0} {1} {2} {3})", LispString.EscapedString(actor,true),LispString.EscapedString(message, true), cond.TimeLastActive.ToString(), cond.Cookie);
            }
            if (AckRequested != null)
            {
                AckRequested(this, new AckRequestEventArgs(cond, ackPointName, ackExpression));
            }
            result = true; 
            return result;
        }

        #region Methods to build the Alarm Model

        /// <summary>
        /// this method is used to create the area directly and building the tree structure from the root.
        /// it is used initilly to create the Alarm Model tree 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public AEArea LookupOrCreateArea(string name, AEArea parent)
        {
            // Root areas live in the Areas dictionary, while child areas are looked up only in
            // their parent's Children. Each name is therefore unique among its siblings, not
            // across the whole tree.
            AEArea result;
            if (parent == null)
            {
                if (Areas.ContainsKey(name))
                {
                    result = Areas[name];
                }
                else
                {
                    result = new AEArea(this, name, parent);
                    Areas.Add(name, result);
                }
            }
            else
            {
                if (parent.Children.ContainsKey(name))
                {
                    result = parent.Children[name];
                }
                else
                {
                    result = new AEArea(this, name, parent);
                }
            }
            // Guards the tree shape: an area found by name must have the parent that was
            // requested, otherwise the lookup throws.
            if (result.Parent != parent)
            {
                //wow, this is an error. we must make the reconciliation
                throw new Exception("OPC A&E Area " + name + " attributed to different Parent " + parent.Name); 
            }
            return result;
        }

        /// <summary>
        /// The first area that already holds a source with this name supplies it. Otherwise a new
        /// source is created. Either way the source and every listed area are then linked in both
        /// directions. An empty list yields a new source with no areas.
        /// </summary>
        public AESource LookupOrCreateSource(List<AEArea> areas, string name)
        {
            AESource source = null;
            // try loking up the source in one of the areas. If it does exist then we are in a good position to eventually add it to the other areas (may it won't be necessary)
            foreach (AEArea area in areas)
            {
                if (area.Sources.ContainsKey(name))
                {
                    source = area.Sources[name];
                    break;
                }
            }
            //if not we will create a source and add it to the areas that don't have it yet.
            if (source == null)
            {
                source = new AESource(name);
                //the areas will take care in the Add Source to add cross references if they don't exist.
             }
            foreach (AEArea area in areas)
            {
                //insure that the source has its area registered.
                area.AddSource(source);
                //insure that the area has its source registered.
                source.AddArea(area);
            }                 
            return source;
        }

        /// <summary>
        /// Categories form a flat, name-keyed set within this model.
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
        /// Each call returns a new attribute; nothing is cached.
        /// </summary>
        public AEAttribute LookupOrCreateAttribute(string name)
        {
            AEAttribute attr = new AEAttribute(name);
            return attr;
        }

        /// <summary>
        /// Conditions are keyed by name within their source. A null category, attributes or
        /// subconds leaves the existing value unchanged, so status updates, which pass nulls, keep
        /// the data set by a definition. Areas and Source are replaced on every call.
        /// </summary>
        public AECondition LookupOrBuildCondition(string name, string areapath, string sourcename, string category, string attributes, string subconds)
        {
            AECondition result;
            List<AEArea> areas = ParseAreaPaths(areapath);
            AESource source = LookupOrCreateSource(areas, sourcename);
            if (source.Conditions.ContainsKey(name))
            {
                result = source.Conditions[name];
            }
            else
            {
                result = new AECondition(this);
                result.Name = name;
                source.AddCondition(result);
            }
            result.Areas = areas;
            result.Source = source;
            if (category != null)
            {
                result.Category = LookupOrCreateCategory(category);
            }
            if (attributes != null)
            {
                result.Attributes = ParseAttributes(attributes);
            }
            if (subconds != null)
            {
                result.Subconditions = ParseSubconditions(subconds);
            }
            source.AddCondition(result);
            return result;
        }

        /// <summary>
        /// The outer expression must have at least seven fields, otherwise the method returns null.
        /// Field 1 holds the area paths, 2 the source, 3 the category, 4 the condition name, 5 the
        /// attributes and 6 the subconditions.
        /// </summary>
        public AECondition LookupOrBuildConditionFromDef(string def)
        {
            AECondition result = null;
            LispString ca = new LispString(def);
            string[] opf = ca.GetNextExpression();
            if (opf != null)
            {
                if (opf.Length >= 7)
                {
                    // Parse the parameters.
                    // String 1:	Condition Name.
                    // String 2:	Source List.
                    // String 3:	Source
                    // String 4:	Category Name
                    // String 5:	Attribute Boolean Field.
                    // String 6:	Array of Subcondition Definition
                    // The rest is Arbitrary attributes.
                    result = LookupOrBuildCondition(opf[4], opf[1], opf[2], opf[3], opf[5], opf[6]);
                }
            }
            return result;
        }

        /// <summary>
        /// Needs at least 23 fields, otherwise the method returns null. Field 3 is the name, 1 the
        /// area paths and 2 the source. Numeric fields go through int.Parse, which throws on text
        /// that is not an integer.
        /// </summary>
        public AECondition LookupOrBuildConditionFromEvent(string def)
        {
            AECondition result = null;
            LispString ca = new LispString(def);
            string[] opf = ca.GetNextExpression();
            if (opf != null)
            {
                if (opf.Length >= 23)
                {
                    result = LookupOrBuildCondition(opf[3],opf[1], opf[2], null,null,null);
                    result.EventType = (AEEventType)int.Parse(opf[4]);  
                    //important: We need to insure that the right comparison will be in place before.
                    result.State = AEStateFlags.Parse(opf[15]) | (int.Parse(opf[16]) == 0 ? AEStateFlags.NONE : AEStateFlags.ACTIVE);
                    result.Cookie = int.Parse(opf[17]) ;
                    result.TimeEvent = new FileTime(opf[18]);
                    result.TimeLastActive = new FileTime(opf[19]);
                    //we should set the active subcondition before
                    // in some cases (ievent subconditions can be empty)
                    if (result.Subconditions.ContainsKey(opf[7]))
                    {
                        result.ActiveSubcondition = result.Subconditions[opf[7]];
                    }
                    result.Acknowleger = opf[8];
                    result.Comment = opf[9];
                    result.Message = opf[10];
                    result.Severity = int.Parse(opf[11]);
                    result.Quality = int.Parse(opf[14]);
                    result.TimeLastInactive = new FileTime(opf[20]);
                    result.TimeLastAck = new FileTime(opf[21]);
                    result.TimeLastSubcondActive = new FileTime(opf[22]);
                }
            }
            return result;
        }


        /// <summary>
        /// Takes one expression of names listed from the root downward. Each name is resolved under
        /// the previous one, and the deepest area is returned. For example, (A B) finds or creates
        /// root A and child B, and returns B. An empty list returns null.
        /// </summary>
        public AEArea ParseAreaPath(string areaNames)
        {
            LispString ca = new LispString(areaNames);
            string[] ops = ca.GetNextExpression();
            AEArea parent = null;
            AEArea result = null;
            for (int i = 0; i < ops.Length; i++)
            {
                result = parent = LookupOrCreateArea(ops[i], parent);
            }
            return result;
        }

        /// <summary>
        /// Each element is itself an area-path expression, so the result holds the leaf area of
        /// every path in input order.
        /// </summary>
        public List<AEArea> ParseAreaPaths(string areaExpressions)
        {
            LispString ca = new LispString(areaExpressions);
            string[] ops = ca.GetNextExpression();
            List<AEArea> result = new List<AEArea>();
            for (int i = 0; i < ops.Length; i++)
            {
                result.Add(ParseAreaPath(ops[i]));
            }
            return result;
        }

        /// <summary>
        /// Expects a name, two integers and a string; the last three are passed to SetState.
        /// </summary>
        public AEAttribute ParseAttribute(string attrNames)
        {
            LispString ca = new LispString(attrNames);
            string[] ops = ca.GetNextExpression();
            AEAttribute result = LookupOrCreateAttribute(ops[0]);
            result.SetState(int.Parse(ops[1]), int.Parse(ops[2]), ops[3]);
            return result;
        }

        /// <summary>
        /// transform a list of attribute expressions into attributes
        /// </summary>
        /// <param name="attrExpressions"></param>
        /// <returns></returns>
        public List<AEAttribute> ParseAttributes(string attrExpressions)
        {
            LispString ca = new LispString(attrExpressions);
            string[] ops = ca.GetNextExpression();
            List<AEAttribute> result = new List<AEAttribute>();
            for (int i = 0; i < ops.Length; i++)
            {
                result.Add(ParseAttribute(ops[i]));
            }
            return result;
        }


        /// <summary>
        /// Fields are the name, definition, description and integer severity. An expression with
        /// fewer than four fields yields null, and the caller drops it.
        /// </summary>
        public AESubCondition ParseSubcondition(string sub)
        {
            AESubCondition result = null;
            LispString ca = new LispString(sub);
            string[] st = ca.GetNextExpression();
            if (st.Length >= 4)
            {
                result = new AESubCondition();
                result.Name = st[0];
                result.Definition = st[1];
                result.Description = st[2];
                result.Severity = int.Parse(st[3]);
            }
            return result;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when two subconditions share a name.
        /// </summary>
        public Dictionary<string, AESubCondition> ParseSubconditions(string expr)
        {
            Dictionary<string, AESubCondition> result = new Dictionary<string, AESubCondition>();
            LispString ca = new LispString(expr);
            string[] st = ca.GetNextExpression();
            foreach (string subExpr in st)
            {
                AESubCondition cond = ParseSubcondition(subExpr);
                if (cond != null)
                {
                    result.Add(cond.Name, cond);
                }
            }
            return result;
        }


        public void Dispose()
        {
            // The null check and reset make repeated Dispose calls do nothing after the first one.
            if (PointRegexBinding != null)
            {
                DataHubAPI.removeRegexBinding(PointRegexBinding);
                PointRegexBinding = null;
            }
        }
        #endregion 
    }
}
