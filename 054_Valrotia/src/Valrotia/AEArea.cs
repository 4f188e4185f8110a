using System.Collections.Generic;

namespace Valrotia
{
    /// <summary>
    /// A AEArea represents an Area of responsibilities in the Alarm 
    /// and Event Server. Areas can be hierarchically associated to 
    /// capture relationships between other areas, such as areas that 
    /// represent manufacturing plant vs. manufacturing lines.<br />
    /// <br />
    /// Note that the "path" represents the Areas' hierarchy (i.e. 
    /// Area0.Area1.Area2). There is a reserved area called "root" 
    /// which points to the very top of the hierarchy.
    /// </summary>
    public class AEArea
    {
        /// <summary>
        /// Property that allows client to access the interface containing
        /// methods to RequestAck and RequestConfirm of a condition.
        /// </summary>
        private IDataHubAlarmModel Model { get; set; }
        /// <summary>
        /// Server-configured name for this area.  Note that path names CANNOT
        /// be used for the name of a branch area for uniqueness.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Pointer to the parent of this area, null for the root area.
        /// </summary>
        public AEArea Parent { get; set; }
        /// <summary>
        /// Pointer to the children on this area (if any).
        /// 
        /// Note that "child" points to a deeper level of the hierarchy,
        /// and conversely, "parent" points higher into the hierarchy.
        /// </summary>
        public Dictionary<string, AEArea> Children { get; set; }
        /// <summary>
        /// Pointer to the sources associated to this area, if any.
        /// </summary>
        public Dictionary<string, AESource> Sources { get; set; }
        /// <summary>
        /// Hierarchical name property of the area (Area0.Area1.Area2)
        /// </summary>
        public string Path
        {
            get
            {
                // Built recursively up to the root. Example: "Root" with child "Line1" gives
                // "Root.Line1". A period inside a name would make the path ambiguous.
                if (this.Parent != null)
                    return this.Parent.Path + "." + this.Name;
                else
                    return this.Name;
            }
        }
        /// <summary>
        /// Construct an uninitialized AEArea object
        /// </summary>
        public AEArea()
        {
            this.Children = new Dictionary<string, AEArea>();
            this.Sources = new Dictionary<string, AESource>();
        }
        /// <summary>
        /// Construction will also attach children to the parent.
        /// </summary>
        /// <param name="name">cannot contain number signs or period characters</param>
        /// <param name="parentArea">pointer to the parent area object, null for root</param>
        public AEArea(IDataHubAlarmModel model, string name, AEArea parentArea)
            : this()
        {
            this.Model = model;
            // Parent is set even when the Add below throws.
            this.Parent = parentArea;
            this.Name = name;
            if (parentArea != null)
            {
                // Dictionary.Add throws ArgumentException when the parent already has a child with
                // this name, so sibling names must be unique.
                parentArea.Children.Add(name, this);
            }
        }
        /// <summary>
        /// Merge a source (if one does not exist already)
        /// </summary>
        /// <returns>always null</returns>
        public AESource AddSource(AESource source)
        {
            // Keyed by name, so a later source with the same name is ignored and the first is
            // kept. A null name throws.
            if (!Sources.ContainsKey(source.Name))
            {
                Sources.Add(source.Name, source);
            }
            // The result is always null and carries no information for callers.
            return null;
        }
    }
}
