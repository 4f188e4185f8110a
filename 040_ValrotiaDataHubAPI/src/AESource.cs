using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Source of alarm conditions.  Several fields are required and populated
    /// into events.
    /// </summary>
    public class AESource : IComparable
    {
        /// <summary>
        /// Name of this device.  Note that this is clearly qualified if the Source is contained in Areas.
        /// Otherwise, the Source represents an independent device and is not contained in an Area.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The Areas containing the Source.
        /// </summary>
        public List<AEArea> Areas { get; set; }
        /// <summary>
        /// Alarm Conditions defined on the Source.
        /// </summary>
        public Dictionary<string, AECondition> Conditions { get; set; }
        /// <summary>
        /// Events that have occurred on this Source.
        /// </summary>
        public List<AEEvent> Events {get;set;}

        public AESource()
        {
            Conditions = new Dictionary<string, AECondition>();
            Events = new List<AEEvent>();
            Areas = new List<AEArea>();
        }

        public void Clear()
        {
            Areas.Clear();
            Conditions.Clear();
            Events.Clear();
        }
        public AESource(string name)
            : this()
        {
            Name = name;
        }

        public AEArea AddArea(AEArea area)
        {
            // AddArea and AEArea.AddSource each check membership first, so linking in both
            // directions cannot add duplicates or loop forever.
            if (!Areas.Contains(area))
            {
                Areas.Add(area);
                area.AddSource(this);
            }
            return area;
        }
        public void AddArea(IEnumerable<AEArea> areas)
        {
            foreach (AEArea a in areas)
                AddArea(a);
        }
        public void AddCondition(AECondition cond)
        {
            // The first condition with a given name stays; later ones with the same name are
            // ignored.
            if (!Conditions.ContainsKey(cond.Name))
                Conditions.Add(cond.Name, cond);
        }

        public string GetPath()
        {
            if (Areas.Count>0)
                return Areas[0].Path + "." + Name;
            return Name;
        }
        public string GetPath(AEArea area)
        {
            if (area != null)
                return area.Path + "." + Name;
            return Name;
        }

        public int CompareTo(object obj)
        {
            if (obj is AESource)
                return GetPath().CompareTo((obj as AESource).GetPath());
            // Anything else is compared by its ToString, so a plain path string can be matched; a
            // null obj throws.
            return GetPath().CompareTo(obj.ToString());
        }
    }
}
