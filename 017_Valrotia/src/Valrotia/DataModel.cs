using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia
{
    /// <summary>
    /// A thread's own model of the hub's points: one T per point name, made on first use and
    /// tied to this model, so that the changes the thread receives reach the model's listeners.
    /// </summary>
    public class DataModel<T> : DataModelBase, IDisposable
        where T : DataPoint, new()
    {
        /// <summary>
        /// The thread whose hub the model reads.
        /// </summary>
        public ThreadClass m_Thread;

        public PointCache<T> Points { get; private set; }

        /// <summary>
        /// The domains in the order they were added, for binding.
        /// </summary>
        public ObservableCollection<DataDomain> BindableDomains { get; private set; }

        public DataModel(ThreadClass thread)
        {
            m_Thread = thread;
            Points = new PointCache<T>();
            BindableDomains = new ObservableCollection<DataDomain>();
            OnDomainAdded += domain => BindableDomains.Add(domain);
        }

        /// <summary>
        /// Returns null for an unknown name and never creates a point.
        /// </summary>
        public T LookupPoint(string name)
        {
            return Points.Lookup(name);
        }

        /// <summary>
        /// An existing point is returned unchanged; a new one is tied to this model and its
        /// domain, and OnPointCreated is raised for it. A given referencePoints map also records
        /// the point under its name.
        /// </summary>
        public T LookupOrCreatePoint(string name, Dictionary<string, DataPoint> referencePoints = null)
        {
            T point = Points.Lookup(name);
            if (point == null) {
                point = Points.LookupOrCreate(name);
                point.m_Model = this;
                point.Domain = LookupDomain(point.DomainName);
                FireOnPointCreated(point);
            }
            if (referencePoints != null) {
                referencePoints[name] = point;
            }
            return point;
        }

        public T[] LookupOrCreatePoint(string[] names, Dictionary<string, DataPoint> referencePoints = null)
        {
            T[] points = new T[names.Length];
            for (int i = 0; i < names.Length; i++)
                points[i] = LookupOrCreatePoint(names[i], referencePoints);
            return points;
        }

        /// <summary>
        /// Reads every point of the domain from the hub into the model, with its current value,
        /// quality and time.
        /// </summary>
        public void LoadDataModelFromDataHub(string domainName)
        {
            DataPoint[] points = m_Thread.GetChildren(domainName + ":", "*", true);
            if (points == null) {
                return;
            }
            foreach (DataPoint source in points) {
                T point = LookupOrCreatePoint(source.Name);
                if (point != source) {
                    point.Value = source.Value;
                    point.Quality = source.Quality;
                    point.Timestamp = source.Timestamp;
                }
            }
        }

        /// <summary>
        /// Places the point in the model's tree as a branch (an assembly) below parent, or at the
        /// top of its domain when parent is null.
        /// </summary>
        public void AddBranch(T point, T parent)
        {
            point.Flags |= PointFlags.DH_ITEM_ASSEMBLY;
            Place(point, parent);
        }

        /// <summary>
        /// Places the point in the model's tree as an attribute (a value) of parent, or at the
        /// top of its domain when parent is null.
        /// </summary>
        public void AddAttribute(T point, T parent)
        {
            point.Flags |= PointFlags.DH_ITEM_ATTRIBUTE;
            Place(point, parent);
        }

        /// <summary>
        /// Places the point in the model's tree as a property of parent.
        /// </summary>
        public void AddProperty(T point, T parent)
        {
            point.Flags |= PointFlags.DH_ITEM_PROPERTY;
            Place(point, parent);
        }

        /// <summary>
        /// Moves the point below parent; a point at the top of its domain is one of the domain's
        /// points.
        /// </summary>
        void Place(T point, T parent)
        {
            point.Reparent(parent);
            if (point.Domain != null) {
                if (parent == null) {
                    point.Domain.Points[point.Name] = point;
                }
                else {
                    point.Domain.Points.Remove(point.Name);
                }
            }
        }

        /// <summary>
        /// Puts the point into the tree its name describes: the name after the domain is split at
        /// splitChar, each part but the last a branch below the one before (named with the hub's
        /// '.'), the last an attribute of the last branch, with flags.
        /// </summary>
        public T AddToDataModel(string name, char splitChar, PointFlags flags)
        {
            int colon = name.IndexOf(':');
            string path = name.Substring(0, colon + 1);
            string[] parts = name.Substring(colon + 1).Split(splitChar);
            T parent = null;
            for (int i = 0; i < parts.Length - 1; i++) {
                path += (parent == null ? "" : ".") + parts[i];
                T branch = LookupOrCreatePoint(path);
                AddBranch(branch, parent);
                parent = branch;
            }
            T point = LookupOrCreatePoint(path + (parent == null ? "" : ".") + parts[parts.Length - 1]);
            point.Flags |= flags;
            AddAttribute(point, parent);
            return point;
        }

        /// <summary>
        /// As above; the point takes the value type unless it is Invalid, and a property is
        /// marked as one.
        /// </summary>
        public T AddToDataModel(string name, char splitChar, PointFlags flags, VariantType varType, bool isProperty = false)
        {
            T point = AddToDataModel(name, splitChar, isProperty ? flags | PointFlags.DH_ITEM_PROPERTY : flags);
            if (varType != VariantType.Invalid) {
                point.CanonicalType = (short)varType;
            }
            // The hub's name of the value type.
            point.VariantTypeName = varType == VariantType.BString ? "bstr" : varType == VariantType.VARIANT ? "variant" : null;
            return point;
        }

        /// <summary>
        /// Places the named points again, after the hub reported that their place in its tree
        /// changed.
        /// </summary>
        public void ProcessHierarchyChange(List<string> pointNames)
        {
            foreach (string name in pointNames) {
                T point = LookupPoint(name);
                if (point != null) {
                    AddToDataModel(name, '.', point.Flags);
                }
            }
        }

        /// <summary>
        /// Sends the hub the commands that declare the domain's tree.
        /// </summary>
        public void Emit(string domain)
        {
            foreach (string command in BuildDataHubModel(domain)) {
                m_Thread.DataHubCommand(command);
            }
        }

        /// <summary>
        /// The points at the top of the tree, branches and attributes, by name.
        /// </summary>
        public Dictionary<string, DataPointBase> m_RootNodes
        {
            get { return Points.Where(p => p.Parent == null && (p.IsAssembly || p.IsAttribute)).ToDictionary(p => p.Name, p => (DataPointBase)p); }
        }

        public ObservableCollection<DataPointBase> BindableRootNodes
        {
            get { return new ObservableCollection<DataPointBase>(m_RootNodes.Values); }
        }

        /// <summary>
        /// The hub made a point: the model takes it (raising OnPointCreated when it is new).
        /// </summary>
        public void ProcessCorePointCreation(string pointName)
        {
            LookupOrCreatePoint(pointName);
        }

        /// <summary>
        /// The point takes the metadata, and OnPointMetadataChanged tells the model's listeners.
        /// </summary>
        public void SetMetadata(string pointName, PointMetaInfo metadata, bool emitEvents)
        {
            T point = LookupPoint(pointName);
            if (point == null) {
                return;
            }
            point.MetaInfo = metadata;
            FireOnPointMetadataChanged(point, emitEvents);
        }

        /// <summary>
        /// The hub commands that declare the domain's tree: an assembly per branch with its
        /// attributes and sub-branches and an instance of each top branch; attributes at the top
        /// belong to one "_root" instance.
        /// </summary>
        public string[] BuildDataHubModel(string domain)
        {
            List<string> commands = new List<string>();
            List<T> top = Points.Where(p => p.DomainName == domain && p.Parent == null && (p.IsAssembly || p.IsAttribute)).ToList();
            foreach (T branch in top.Where(p => p.IsAssembly)) {
                AddAssemblyCommands(commands, domain, branch);
                commands.Add(string.Format("(instance {0} {1} {1})", Quoted(domain), Quoted(branch.BaseName)));
            }
            if (top.Any(p => !p.IsAssembly)) {
                commands.Add(string.Format("(assembly {0} _root)", Quoted(domain)));
                top.Where(p => !p.IsAssembly).ToList().ForEach(p => commands.Add(AttributeCommand(domain, "_root", p)));
                commands.Add(string.Format("(instance {0} _root _root)", Quoted(domain)));
            }
            return commands.ToArray();
        }

        static void AddAssemblyCommands(List<string> commands, string domain, DataPointBase branch)
        {
            commands.Add(string.Format("(assembly {0} {1})", Quoted(domain), Quoted(branch.BaseName)));
            foreach (DataPointBase child in branch.Children == null ? new DataPointBase[0] : branch.Children.Values.ToArray()) {
                if (child.IsAssembly) {
                    AddAssemblyCommands(commands, domain, child);
                    commands.Add(string.Format("(subassembly {0} {1} {2} {2})", Quoted(domain), Quoted(branch.BaseName), Quoted(child.BaseName)));
                }
                else {
                    commands.Add(AttributeCommand(domain, branch.BaseName, child));
                }
            }
        }

        static string AttributeCommand(string domain, string assembly, DataPointBase attribute)
        {
            return string.Format("(private_attribute {0} {1} {2} {3} {4} \"\" 0)", Quoted(domain), Quoted(assembly), Quoted(attribute.BaseName),
                Quoted(attribute.VariantTypeName ?? "empty"), (attribute.Flags & PointFlags.Writable) != 0 ? "rw" : "r");
        }

        static string Quoted(string s)
        {
            return LispString.EscapedString(s, true);
        }

        /// <summary>
        /// Unties the points from the model, so their later changes no longer reach its
        /// listeners.
        /// </summary>
        public void Dispose()
        {
            foreach (T point in Points) {
                point.m_Model = null;
            }
        }
    }
}
