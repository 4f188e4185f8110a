/*
 * Describes one manually selected OPC UA node by its browse path, which is a list of
 * namespace-and-name steps, plus its NodeId and element type. Only the path, the element type and
 * the Id string go through XML serialization. Name and NamespaceId are taken from the last path
 * step by Initialize and Clone, and by Equals when Name is empty. BuildManuallySelectNodeTree
 * turns a flat list of selections into a tree keyed by dot-joined step names. It creates one
 * shared node per path prefix and links each node into its parent's Children.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics;
using Opc.Ua;

namespace Plugin_OPCUA
{
    [DebuggerDisplay("NamespaceId = {NamespaceId}, Name = {Name}")]
    [Serializable]
    public class OpcUaClientManuallySelectNode : IEquatable<OpcUaClientManuallySelectNode>, IComparable<OpcUaClientManuallySelectNode>
    {
        /// <summary>
        /// These are the values stored in ElementType. StatusElementType.Variable below has the
        /// same value as AttributeType (1).
        /// </summary>
        public const uint BranchType = 0;
        public const uint AttributeType = 1;
        public const uint PropertyType = 2;

        /// <summary>
        /// The element type of a node chosen as a value.
        /// </summary>
        public static class StatusElementType
        {
            public const uint Variable = AttributeType;
        }

        public OpcUaClientManuallySelectNode()
        {
            this.PathElements = new List<PathElement>();
            this.NodeId = Opc.Ua.NodeId.Null;
            this.Children = new HashSet<OpcUaClientManuallySelectNode>();
            this.FullPath = "";
            this.ParentFullPath = "";
            this.PathElementHashSet = new HashSet<string>();
            this.Id = "";
        }

        [XmlIgnore]
        public int NamespaceId { get; set; }

        /// <summary>
        /// The serialized form of the node's location; the XmlIgnore members are rebuilt from it by
        /// Initialize or BuildManuallySelectNodeTree.
        /// </summary>
        [XmlArrayItem("PathElement", typeof(PathElement))]
        public List<PathElement> PathElements { get; set; }

        /// <summary>
        /// Backing field for the outer Name; PathElement declares its own _Name below.
        /// </summary>
        private string _Name;
        [Serializable]
        public class PathElement : IEquatable<PathElement>, IComparable<PathElement>
        {
            public int NamespaceId { get; set; }
            public string Name
            {
                get { return _Name; }
                // Colons become underscores, for example "a:b" is stored as "a_b", so the
                // "NamespaceId:Name" form from ToString has exactly one colon. Null stays null.
                set { _Name = value?.Replace(':', '_'); }
            }
            private string _Name;
            /// <summary>
            /// Expects a non-null other, and compares the already-converted Name along with
            /// NamespaceId.
            /// </summary>
            public bool Equals(PathElement other)
            {
                bool isTheSame = true;
                if (other.NamespaceId != this.NamespaceId || other.Name != this.Name)
                {
                    isTheSame = false;
                    return isTheSame;
                }
                return isTheSame;
            }

            /// <summary>
            /// Returns 0 for equal elements and -1 for anything else, including null. It tells
            /// equal from unequal but gives no ordering.
            /// </summary>
            public int CompareTo(PathElement other)
            {
                if (other == null)
                    return -1;

                if (Equals(other))
                {
                    return 0;
                }

                return -1;
            }

            public PathElement Clone()
            {
                return new PathElement()
                {
                    NamespaceId = this.NamespaceId,
                    Name = this.Name,
                };
            }

            public override string ToString()
            {
                return NamespaceId.ToString() + ":" + Name;
            }
        }

        [XmlIgnore]
        public string Name
        {
            get { return _Name; }
            // The same colon-to-underscore rule as PathElement.Name applies here.
            set { _Name = value?.Replace(':', '_'); }
        }

        [XmlIgnore]
        public string NamespaceUri { get; set; }

        [XmlIgnore]
        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }
        [XmlIgnore]
        private string fullPath;

        [XmlIgnore]
        public string ParentFullPath { get; set; }

        public uint ElementType { get; set; }

        [XmlIgnore]
        public NodeClass NodeClass { get; set; }

        /// <summary>
        /// The serialized text form of NodeId. The setter parses the string and swallows any parse
        /// exception, leaving NodeId as it was.
        /// </summary>
        public string Id
        {
            get
            {
                return this.NodeId.ToString();
            }
            set
            {
                try
                {
                    this.NodeId = NodeId.Parse(value);
                }
                catch { }
            }
        }

        [XmlIgnore]
        public NodeId NodeId
        {
            get;
            set;
        }

        [XmlIgnore]
        public HashSet<OpcUaClientManuallySelectNode> Children { get; set; }

        [XmlIgnore]
        public HashSet<string> PathElementHashSet { get; set; }

        /// <summary>
        /// If Name is empty, this first copies Name and NamespaceId from the last path element onto
        /// this instance, not onto other. It then compares NamespaceId, path length, Name, and each
        /// path element in order. Expects a non-null other.
        /// </summary>
        public bool Equals(OpcUaClientManuallySelectNode other)
        {
            bool isTheSame = true;
            if (string.IsNullOrEmpty(Name) && PathElements.Count > 0)
            {
                Name = PathElements[PathElements.Count - 1].Name;
                NamespaceId = PathElements[PathElements.Count - 1].NamespaceId;
            }
            if (other.NamespaceId != this.NamespaceId || other.PathElements.Count != this.PathElements.Count || other.Name != this.Name)
            {
                isTheSame = false;
                return isTheSame;
            }
            for (int index = 0; index < this.PathElements.Count; index++)
            {
                if (!this.PathElements[index].Equals(other.PathElements[index]))
                {
                    isTheSame = false;
                    return isTheSame;
                }
            }
            return isTheSame;
        }

        /// <summary>
        /// Like PathElement.CompareTo, this returns 0 only for equal nodes and -1 otherwise.
        /// </summary>
        public int CompareTo(OpcUaClientManuallySelectNode other)
        {
            if (other == null)
                return -1;

            if (Equals(other))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Path elements are cloned one by one, and Initialize then sets Name and NamespaceId from
        /// the last one, replacing the NamespaceId copied here. FullPath, ParentFullPath,
        /// NamespaceUri, NodeClass and Children are not copied.
        /// </summary>
        public OpcUaClientManuallySelectNode Clone()
        {
            var clone = new OpcUaClientManuallySelectNode()
            {
                NamespaceId = this.NamespaceId,
                NodeId = this.NodeId,
                ElementType = this.ElementType,
                Id = this.Id
            };
            // Falls back to the NodeId text when the copied Id string is empty while NodeId is
            // set.
            if (String.IsNullOrEmpty(clone.Id) && !Opc.Ua.NodeId.IsNull(this.NodeId))
            {
                clone.Id = this.NodeId.ToString();
            }
            foreach (var v in this.PathElements)
            {
                clone.PathElements.Add(v.Clone());
            }
            Initialize(clone);
            return clone;
        }
        /// <summary>
        /// Does nothing for an empty path, leaving Name and NamespaceId unchanged.
        /// </summary>
        public static void Initialize(OpcUaClientManuallySelectNode selectNode)
        {
            if (selectNode.PathElements.Count > 0)
            {
                selectNode.NamespaceId = selectNode.PathElements[selectNode.PathElements.Count - 1].NamespaceId;
                selectNode.Name = selectNode.PathElements[selectNode.PathElements.Count - 1].Name;
            }
        }

        /// <summary>
        /// For each selection, walks the path and joins the step names with dots, so steps A, B, C
        /// give the keys "A", "A.B" and "A.B.C". Each key maps to one node in flatNodes, created
        /// the first time it appears and reused afterwards, so selections that share a prefix share
        /// ancestors. Keys use names only, so equal names in different namespaces land on the same
        /// node. Null, pathless or nameless selections are traced and skipped, a conflicting NodeId
        /// throws, and otherwise the method returns true.
        /// </summary>
        public static bool BuildManuallySelectNodeTree(IList<OpcUaClientManuallySelectNode> selectConfig,
            IList<OpcUaClientManuallySelectNode> treeNodes,
            Dictionary<string, OpcUaClientManuallySelectNode> flatNodes)
        {
            String Prefix = "UA Client: ";
            for (int i = 0; i < selectConfig.Count; i++)
            {
                OpcUaClientManuallySelectNode selectNode = selectConfig[i];

                if (selectNode == null)
                {
                    Utils.Trace(Utils.TraceMasks.StackTrace, Prefix + "The select node is null.");
                    continue;
                }

                if (selectNode.PathElements.Count == 0)
                {
                    Utils.Trace(Utils.TraceMasks.StackTrace, Prefix + "The path element is empty.");
                    continue;
                }

                // handle for some exceptions (missing information for Name / ID)
                if (String.IsNullOrEmpty(selectNode.Name))
                {
                    // Fills a missing Name from the last step; this writes into the caller's
                    // selection object.
                    selectNode.Name = selectNode.PathElements[selectNode.PathElements.Count - 1].Name;
                }
                if (String.IsNullOrEmpty(selectNode.Name))
                {
                    Utils.Trace(Utils.TraceMasks.StackTrace, Prefix + "The browseName of select node is null.");
                    continue;
                }

                string currentLevel = "";
                OpcUaClientManuallySelectNode currentParentNode = null;
                for (int j = 0; j < selectNode.PathElements.Count; j++)
                {
                    if (!String.IsNullOrEmpty(currentLevel))
                        currentLevel += ".";
                    string name = selectNode.PathElements[j].Name;
                    currentLevel += name;

                    OpcUaClientManuallySelectNode currentNode = null;
                    if (!flatNodes.ContainsKey(currentLevel))
                    {
                        currentNode = new OpcUaClientManuallySelectNode();
                        currentNode.NamespaceId = selectNode.PathElements[j].NamespaceId;
                        currentNode.Name = selectNode.PathElements[j].Name;
                        // New nodes share the selection's whole PathElements list, so an
                        // intermediate node such as "A.B" holds the full A.B.C path rather than
                        // its own prefix.
                        currentNode.PathElements = selectNode.PathElements;
                        currentNode.FullPath = currentLevel;
                        flatNodes[currentLevel] = currentNode;
                    }
                    else
                    {
                        currentNode = flatNodes[currentLevel];
                    }
                    // Only the last step receives the selection's ElementType and Id.
                    if (j == selectNode.PathElements.Count - 1)
                    {
                        currentNode.ElementType = selectNode.ElementType;
                        // A newly created node has a Null NodeId, so the first definition passes.
                        // Defining leaf "A.B" as ns=2;i=5 and then as ns=2;i=6 throws, while
                        // repeating ns=2;i=5 does not.
                        if (currentNode.NodeId != Opc.Ua.NodeId.Null && currentNode.NodeId != selectNode.NodeId)
                        {
                            throw new System.InvalidProgramException(String.Format("Inconsistent manual node definition: point {0} defined as both NodeId {1} and {2}",
                                currentLevel, currentNode.Id, selectNode.Id));
                        }
                        currentNode.Id = selectNode.Id;
                    }

                    // A later step is attached once to the previous step's node and records that
                    // parent's FullPath. A first step becomes a root in treeNodes, where
                    // List.Contains uses this class's Equals.
                    if (currentParentNode != null)
                    {
                        if (!currentParentNode.Children.Contains(flatNodes[currentLevel]))
                        {
                            flatNodes[currentLevel].ParentFullPath = currentParentNode.FullPath;
                            currentParentNode.Children.Add(flatNodes[currentLevel]);
                        }
                    }
                    else
                    {
                        if (!treeNodes.Contains(currentNode))
                        {
                            treeNodes.Add(currentNode);
                        }
                    }
                    // The next step's node will be attached under this one.
                    currentParentNode = currentNode;

                }

            }
            return true;
        }

        /// <summary>
        /// Adds the step only if this instance hasn't seen fullPath before. A repeated fullPath is
        /// ignored even when namespaceId or name differ.
        /// </summary>
        public void AddPathElement(int namespaceId, string name, string fullPath)
        {
            PathElement pathElement = new PathElement() { NamespaceId = namespaceId, Name = name };

            if (!PathElementHashSet.Contains(fullPath))
            {
                PathElementHashSet.Add(fullPath);
                PathElements.Add(pathElement);
            }
        }
    }
}
