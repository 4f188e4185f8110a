/*
 * Models one node of a dotted tree of alarm areas. Each area adds itself to its parent's Children
 * on construction and builds its Path by walking up through its parents. For example, "Line1"
 * under root "Plant" gives "Plant.Line1". It also keeps a name-keyed set of sources, which
 * AESource.AddArea fills through AddSource.
 */
using System.Collections.Generic;

namespace Valrotia.DHSilverlightAPI
{
	public class AEArea
	{
		private DataHubAlarmModel _model;
		private DataHubAlarmModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		
		private AEArea _parent;
		public AEArea Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}

		private Dictionary<string, AEArea> _children;
		public Dictionary<string, AEArea> Children
		{
			get { return _children; }
			set { _children = value; }
		}

		private Dictionary<string, AESource> _sources;
		public Dictionary<string, AESource> Sources
		{
			get { return _sources; }
			set { _sources = value; }
		}

		public AEArea(DataHubAlarmModel model, string name, AEArea parent)
		{
			Model = model;
			Name = name;
			Parent = parent;
			Children = new Dictionary<string, AEArea>();
			Sources = new Dictionary<string, AESource>();
			// Dictionary.Add throws if the parent already holds a child under this name, so
			// sibling names must be unique.
			if (parent != null)
				parent.Children.Add(name, this);
		}

		public string Path
		{
			get
			{
				if (this.Parent != null)
					return this.Parent.Path + "." + this.Name;

				return this.Name;
			}
		}

		/// <summary>
		/// Keeps the first source stored under a name and returns that stored one, which may not be
		/// the argument passed in.
		/// </summary>
		public AESource AddSource(AESource source)
		{
			if (!this.Sources.ContainsKey(source.Name))
				this.Sources.Add(source.Name, source);

			return this.Sources[source.Name];
		}
	}
}
