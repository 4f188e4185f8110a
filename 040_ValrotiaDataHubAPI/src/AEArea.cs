using System.Collections.Generic;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// Provides a container in the OPC namespace to group multiple sources.
    /// </summary>
    public class AEArea
    {
        IDataHubAlarmModel Model { get; set; }
        public string Name { get; set; }
        public AEArea Parent { get; set; }
        /// <summary>
        /// Unordered set of sources contained in this Area.
        /// Can be indexed by the name of the source, which is unique in the collection.
        /// </summary>
        public Dictionary<string, AESource> Sources { get; set; }
        /// <summary>
        /// Unordered set of child areas parented in this one.
        /// Can be indexed by the name of the area, which is unique in the collection.
        /// </summary>
        public Dictionary<string, AEArea> Children { get; set; }

        public string Path
        {
            get
            {
                // The path is built recursively from the top-level area down, for example
                // "Plant.Line1". The root area's own name only appears in sources attached to it.
                if (Parent != null)
                    return (Parent.Path + "." + Name);
                return Name;
            }
        }

        public AEArea()
        {
            Children = new Dictionary<string, AEArea>();
            Sources = new Dictionary<string, AESource>();
        }

        public void Clear()
        {
            // Only drops the links; the children and sources themselves are not cleared.
            Children.Clear();
            Sources.Clear();
        }

        public AEArea(IDataHubAlarmModel model, string name, AEArea parentArea)
            : this()
        {
            Model = model;
            Parent = parentArea;
            Name = name;
            if (parentArea != null)
                parentArea.Children.Add(name, this);
        }

        public AESource AddSource(AESource source)
        {
            // Sources are unique by name per area; a second source with the same name is ignored
            // and the first one is kept.
            if(!Sources.ContainsKey(source.Name))
                Sources.Add(source.Name,source);
            // Always returns null, never the source that was stored.
            return null;
        }
    }
}
