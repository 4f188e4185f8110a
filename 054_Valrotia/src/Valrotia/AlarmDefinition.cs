using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

// This file contains classes that are used to download alarm configurations to the DataHub.

namespace Valrotia
{
    /// <summary>
    /// Turns any value into an escaped list-text string; null becomes defaultValue, e.g.
    /// Escaped(null) gives the escaped form of an empty string.
    /// </summary>
    public static class ConditionHelper
    {
        public static string Escaped(object value, string defaultValue = "")
        {
            if (value == null)
                value = defaultValue;
            var s = value.ToString();
            return LispString.EscapedString(s, true, true);
        }
    }

    /// <summary>
    /// This class describes a condition source.  It is used to represent sources of normal events sent by the 
    /// alarm engine.  Condition sources can also be used in other instances where a source is needed.
    /// </summary>
    public class SourceDefinition
    {
        private List<List<string>> _AreaPaths;
        private string _SourceName;
        private string _LeafName;
        /// <summary>
        /// Setting the area paths rederives the leaf from the current source name, then rebuilds
        /// the source name from the first area path and that leaf.
        /// </summary>
        public List<List<string>> AreaPaths
        {
            get { return _AreaPaths; }
            set
            {
                this._AreaPaths = value;
                UpdateLeafNameFromSource();
                UpdateSourceNameFromLeaf();
            }
        }

        /// <summary>
        /// The full normalized-format section name.  The items are separated by the '.'
        /// character just as they are in the section_names key entry.
        /// </summary>
        public string SourceName
        {
            get { return _SourceName; }
            // Only the leaf is rederived; SourceName keeps the value given even if it does not
            // start with the first area path.
            set
            {
                this._SourceName = value;
                UpdateLeafNameFromSource();
            }
        }

        /// <summary>
        /// The leaf name of the section name, stripped of the first area path.  This is often
        /// the same as the source name.  In the case of hierarchical areas, there may be a distinction.
        /// </summary>
        public string LeafName
        {
            get { return this._LeafName; }
            // Setting the leaf rebuilds SourceName as the first area path plus the leaf, e.g. area
            // {"plant","line1"} and leaf "pump" give "plant.line1.pump".
            set
            {
                this._LeafName = value;
                UpdateSourceNameFromLeaf();
            }
        }

        public SourceDefinition()
        {
            // Goes through the property, so both names are initialised from an empty path list
            // while still null.
            this.AreaPaths = new List<List<string>>();
        }

        private void UpdateLeafNameFromSource()
        {
            var firstarea = AreaPathToDottedString(_AreaPaths.Count > 0 ? _AreaPaths[0] : null); // use the first area path to strip off the leaf
            // In the event that they have supplied an area path like this.a.b.c then the leaf
            // name can just stay as a.b.c. In the event that they have an area path
            // like this: {this}{this.a.b} then the leaf name "c" cannot be inferred from
            // the source name
            if (!string.IsNullOrEmpty(_SourceName))
            {
                // Default leaf is the last dotted part, e.g. "a.b.c" gives "c"; when the name
                // begins with the first area path plus a dot, everything after that prefix is used
                // instead.
                string newleaf = _SourceName.Split('.').Last();
                if (!string.IsNullOrEmpty(firstarea) && _SourceName.StartsWith(firstarea + "."))
                {
                    var leafoptions = _SourceName.Substring(firstarea.Length + 1);
                    if (!string.IsNullOrEmpty(leafoptions))
                        newleaf = leafoptions;
                }
                this._LeafName = newleaf;
            }
        }

        private void UpdateSourceNameFromLeaf()
        {
            var newname = AreaPathToDottedString(_AreaPaths.Count > 0 ? _AreaPaths[0] : null); // use first area path
            if (!string.IsNullOrEmpty(newname))
            {
                newname += "."; // create first part of new leaf name
            }
            // With no area paths the source name is just the leaf, with no leading dot.
            newname += this.LeafName;
            this._SourceName = newname;
        }

        /// <summary>
        /// Serialize this object as a condition source definition list.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var areapaths = AreaPathToString(AreaPaths);
            // Output shape: (source ((area1 part) (area2 part) ) leaf), with a trailing space
            // after each area path list.
            return "(source " + areapaths + " " + ConditionHelper.Escaped(LeafName) + ")";
        }

        public string AreaPathToDottedString(IEnumerable<string> path)
        {
            if (path != null && path.Count() > 0)
                return String.Join(".", path);
            return String.Empty;
        }

        /// <summary>
        /// Translate an "area path" into a condition def string
        /// </summary>
        /// <returns></returns>
        public static string AreaPathToString(IEnumerable<IEnumerable<string>> areaPaths)
        {
            // Each area path becomes its own parenthesised list of escaped parts; an empty input
            // gives "()".
            var areapaths = new StringBuilder();
            areapaths.Append("(");
            foreach (var areapath in areaPaths)
            {
                areapaths.Append("(");
                areapaths.Append(string.Join(" ", areapath.Select(x => LispString.EscapedString(x, true, true)).ToArray()));
                areapaths.Append(") ");
            }
            areapaths.Append(")");
            return areapaths.ToString();
        }
    }

    /// <summary>
    /// A subcondition definition defines one subcondition of a condition definition.
    /// </summary>
    public class SubConditionDefinition
    {
        /// <summary>
        /// An arbitrary name for the subcondition - presented to the user as a label when the
        /// key subcondition is active.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A descriptive text for the subcondition.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The subcondition definition, which is a formula-style string expression.
        /// </summary>
        public string Definition { get; set; }

        /// <summary>
        /// The condition severity between 0 and 1000.
        /// </summary>
        public int Severity { get; set; }

        /// <summary>
        /// Severity starts at 0 unless set; the range 0 to 1000 is not enforced here.
        /// </summary>
        public SubConditionDefinition()
        {
        }

        /// <summary>
        /// Serialize this object to a subcondition definition.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // (name description definition severity)
            var str = String.Format("({0} {1} {2} {3})",
                ConditionHelper.Escaped(Name), 
                ConditionHelper.Escaped(Description), 
                ConditionHelper.Escaped(Definition),
                Severity);
            return str;
        }
    }

    /// <summary>
    /// A condition definition defines a condition so that it will be activated after loading.
    /// The areas, source, category and definition format are similar to an AEEvent.  The only
    /// difference is that this is configuration rather than data. 
    /// </summary>
    public class ConditionDefinition
    {
        /// <summary>
        /// The areas that this condition is declared in.
        /// </summary>
        public List<List<string>> AreaPaths { get; set; }

        /// <summary>
        /// The name of the source for this condition.  The source is defined by the driver
        /// that is supplying the event information.
        /// </summary>
        public string SourceName { get; set; }

        /// <summary>
        /// The category name for this condition.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// The condition name.  This becomes the unique name of the condition within the producing
        /// tag group.
        /// </summary>
        public string ConditionName { get; set; }

        /// <summary>
        /// A list of subcondition definitions.
        /// </summary>
        public List<SubConditionDefinition> SubConditions { get; set; }

        public ConditionDefinition()
        {
            this.AreaPaths = new List<List<string>>();
            this.SubConditions = new List<SubConditionDefinition>();
        }

        /// <summary>
        /// Format this object as a version 3 format condition creation event.
        /// </summary>
        public override string ToString()
        {
            // SubConditions is written in list order; an empty list yields "(condition ... ()
            // ())".
            var areasource = SourceDefinition.AreaPathToString(AreaPaths);
 
            var result = new StringBuilder();
            result.Append("(condition " + areasource + " " + ConditionHelper.Escaped(SourceName) + " " + ConditionHelper.Escaped(CategoryName) + " " + ConditionHelper.Escaped(ConditionName));
            // The empty list between the condition name and the subcondition list is written
            // always, so that field stays in its position.
            result.Append(" () (");
            foreach (SubConditionDefinition subcond in SubConditions)
            {
                result.Append(" " + subcond.ToString());
            }
            result.Append("))");
            return result.ToString();
        }
    }

    /// <summary>
    /// This class is not truly condition related, but it's used for download, so it goes here.
    /// It defines a category that is also implicitly defined by an alarm source or condition 
    /// definition.
    /// </summary>
    public class CategoryDefinition
    {
        /// <summary>
        /// A plain text unique name for the category.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// The event type is AE_SIMPLEEVENT or AE_TRACKINGEVENT
        /// </summary>
        public int EventType { get; set; }

        public CategoryDefinition()
        {
            
        }

        public override string ToString()
        {
            // (category "DIAGNOSTIC" 1 () ())
            return String.Format("(category {0} {1} () ())", ConditionHelper.Escaped(CategoryName), EventType);
        }
    }
}
