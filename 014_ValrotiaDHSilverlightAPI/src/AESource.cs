/*
 * Represents an alarm source linked to any number of areas, with name-keyed conditions and a list
 * of events. The link goes both ways: AddArea records the area and calls its AddSource. Paths and
 * sort order use the first linked area's dotted path plus the source name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
	public class AESource : IComparable
	{
		private string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		private List<AEArea> _areas;
		public List<AEArea> Areas
		{
			get { return _areas; }
			set { _areas = value; }
		}
		
		private Dictionary<string, AECondition> _conditions;

		public Dictionary<string, AECondition> Conditions
		{
			get { return _conditions; }
			set { _conditions = value; }
		}
		
		private List<AEEvent> _events;
		public List<AEEvent> Events
		{
			get { return _events; }
			set { _events = value; }
		}

		public AESource(string name)
		{
			Name = name;
			Areas = new List<AEArea>();
			Conditions = new Dictionary<string, AECondition>();
			Events = new List<AEEvent>();
		}

		public AEArea AddArea(AEArea area)
		{
			// The Contains check stops the two-way link from adding an area twice. It compares by
			// reference, because AEArea does not override Equals.
			if (!this.Areas.Contains(area))
			{
				this.Areas.Add(area);
				area.AddSource(this);
			}

			return area;
		}
		public void AddArea(IEnumerable<AEArea> areas)
		{
			foreach (AEArea area in areas)
				this.AddArea(area);
		}

		public void AddCondition(AECondition cond)
		{
			// A later condition with a Name already present is ignored, and the first one is kept.
			if (!Conditions.ContainsKey(cond.Name))
				Conditions.Add(cond.Name, cond);
		}

		public string GetPath()
		{
			// For example, source "Pump" whose first area path is "Plant.Line1" gives
			// "Plant.Line1.Pump". With no areas the path is just the name.
			if (this.Areas.Count > 0)
				return Areas[0].Path + "." + this.Name;

			return this.Name;
		}
		public string GetPath(AEArea area)
		{
			if (area != null)
				return area.Path + "." + this.Name;

			return this.Name;
		}

		public int CompareTo(object obj)
		{
			if (obj is AESource)
				return this.GetPath().CompareTo((obj as AESource).GetPath());

			return this.GetPath().CompareTo(obj.ToString());
		}
	}
}
