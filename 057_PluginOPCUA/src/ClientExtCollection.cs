/*
 * Extends the stack's browse types so results remember where they came from. A
 * ClientBrowseDescription carries a ClientPoint, and a ClientReferenceDescription copies a server
 * reference while keeping both the original and the request that produced it.
 */
namespace Plugin_OPCUA {
    using System.Collections.Generic;
    using Opc.Ua;

    public class ClientBrowseDescriptionCollection : List<ClientBrowseDescription> {}

    public class ClientBrowseDescription : BrowseDescription {
        public ClientPoint Point;
    }

    public class ClientReferenceDescriptionCollection : List<ClientReferenceDescription> {
        public ClientReferenceDescriptionCollection() { }

        public ClientReferenceDescriptionCollection(IEnumerable<ClientReferenceDescription> contents) {
            AddRange(contents);
        }
    }

    public class ClientReferenceDescription : ReferenceDescription {
        public ClientBrowseDescription Parent;
        public ReferenceDescription Ref;

        /// <summary>
        /// Copies each public field so the object can be used as a plain ReferenceDescription,
        /// while the encoding and type ids below are read from the wrapped original.
        /// </summary>
        public ClientReferenceDescription(ReferenceDescription orig, ClientBrowseDescription parent) {
            Parent = parent;
            Ref = orig;

            BrowseName = orig.BrowseName;
            DisplayName = orig.DisplayName;
            IsForward = orig.IsForward;
            NodeClass = orig.NodeClass;
            NodeId = orig.NodeId;
            ReferenceTypeId = orig.ReferenceTypeId;
            TypeDefinition = orig.TypeDefinition;
            Unfiltered = orig.Unfiltered;
        }

        public override ExpandedNodeId BinaryEncodingId {
            get { return Ref.BinaryEncodingId; }
        }

        public override ExpandedNodeId TypeId {
            get { return Ref.TypeId; }
        }

        public override ExpandedNodeId XmlEncodingId {
            get { return Ref.XmlEncodingId; }
        }
    }
}
