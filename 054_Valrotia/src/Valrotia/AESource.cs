using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// This is the container for the source of all events.  Sources associates
    /// events to a specific source name (and perhaps even an particular area).
    /// </summary>
    public class AESource : IComparable
    {
        /// <summary>
        /// The string representing the source's name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The areas the source belongs to (may be empty).
        /// </summary>
        public List<AEArea> Areas { get; set; }
        /// <summary>
        /// The list of conditions attached to the source.
        /// </summary>
        public Dictionary<string, AECondition> Conditions { get; set; }
        /// <summary>
        /// The list of events attached to the source (note that you
        /// can have many of the same events; events are not tied to 
        /// any condition).
        /// </summary>
        public List<AEEvent> Events { get; set; }

        /// <summary>
        /// Will initialize Conditions, Events and Areas containers.
        /// </summary>
        public AESource()
        {
            this.Conditions = new Dictionary<string, AECondition>();
            this.Events = new List<AEEvent>();
            this.Areas = new List<AEArea>();
        }

        /// <summary>
        /// Construct a named source
        /// </summary>
        /// <param name="name">cannot contain number signs or period characters</param>
        public AESource(string name)
            : this()
        {
            this.Name = name;
        }

        /// <summary>
        /// Merge a specified area to the source
        /// </summary>
        /// <param name="area">the area to add</param>
        /// <returns>the area</returns>
        public AEArea AddArea(AEArea area)
        {
            // AEArea does not override Equals, so this is an identity check. Each area is linked
            // back through AddSource only once.
            if (!this.Areas.Contains(area))
            {
                this.Areas.Add(area);
                // If the area already holds another source with this name, that one stays and the
                // link is one-sided.
                area.AddSource(this);
            }
            return area;
        }
        /// <summary>
        /// Merges a collection of areas.
        /// </summary>
        /// <param name="areas">the areas to add</param>
        public void AddArea(IEnumerable<AEArea> areas)
        {
            // A null collection throws before any area is added.
            foreach (AEArea area in areas)
                AddArea(area);
        }
        /// <summary>
        /// Merges a condition
        /// </summary>
        /// <param name="cond">the condition to add</param>
        public void AddCondition(AECondition cond)
        {
            // Keyed by condition name: the first condition wins and later ones with the same name
            // are dropped.
            if (!this.Conditions.ContainsKey(cond.Name))
            {
                this.Conditions.Add(cond.Name, cond);
            }
        }
        /// <summary>
        /// Get's the first known path of the source (in an areas
        /// hierarchical name).  Note that the first area the source
        /// belongs in may not be the first in the list of areas.
        /// </summary>
        public string GetPath()
        {
            // Areas keep insertion order, so this is the first area added, not necessarily the top
            // of any hierarchy.
            if (this.Areas.Count > 0)
                return this.Areas[0].Path + "." + Name;
            else
                return Name;
        }
        /// <summary>
        /// Get the path based on the area provided
        /// </summary>
        /// <param name="area">the area, or null for the bare name</param>
        public string GetPath(AEArea area)
        {
            if (area != null)
                return area.Path + "." + Name;
            else
                return Name;
        }

        /// <summary>
        /// Sorts by path. Any other object is compared with its ToString text, and null throws.
        /// </summary>
        public int CompareTo(Object obj)
        {
            if (obj is AESource)
                return this.GetPath().CompareTo((obj as AESource).GetPath());
            else
                return this.GetPath().CompareTo(obj.ToString());
        }
    }
}
