using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Valrotia.NancyApi.Model {
  /// <summary>
  /// A node in a tree: Children holds more nodes of this type, so copying descends through the
  /// whole subtree. Only members marked DataMember are serialized, and because EmitDefaultValue is
  /// false a null member is left out instead of being written as null.
  /// </summary>
  [DataContract]
  public class OpcUaManualNode : IEquatable<OpcUaManualNode>, IValidatableObject, INotifyPropertyChanged {
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaManualNode" /> class.
    /// </summary>
    public OpcUaManualNode() {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="OpcUaManualNode" /> class.
    /// </summary>
    /// <param name="Id">Id.</param>
    /// <param name="FullPath">FullPath.</param>
    /// <param name="ParentFullPath">ParentFullPath.</param>
    /// <param name="Name">Name.</param>
    /// <param name="NamespaceUri">NamespaceUri.</param>
    /// <param name="NamespaceId">NamespaceId.</param>
    /// <param name="NodeClass">NodeClass.</param>
    /// <param name="ElementType">ElementType.</param>
    /// <param name="IsSelected">IsSelected.</param>
    /// <param name="PathElements">PathElements.</param>
    /// <param name="Children">Children.</param>
    public OpcUaManualNode(string Id = null, string FullPath = null, string ParentFullPath = null, string Name = null, string NamespaceUri = null, int? NamespaceId = null, string NodeClass = null, int? ElementType = null, bool? IsSelected = null, ObservableCollection<OpcUaPathElement> PathElements = null, ObservableCollection<OpcUaManualNode> Children = null) {
      // Every assignment goes through its setter. A new instance has no subscribers yet, so none
      // of these change events reaches anyone.
      this.Id = Id;
      this.FullPath = FullPath;
      this.ParentFullPath = ParentFullPath;
      this.Name = Name;
      this.NamespaceUri = NamespaceUri;
      this.NamespaceId = NamespaceId;
      this.NodeClass = NodeClass;
      this.ElementType = ElementType;
      this.IsSelected = IsSelected;
      this.PathElements = PathElements;
      this.Children = Children;
    }



    private string _id = default(string);
    /// <summary>
    /// Gets or Sets Id
    /// </summary>
    [DataMember(Name = "Id", EmitDefaultValue = false)]
    public string Id {
      get {
        return _id;
      }
      set {
        // string.Equals is ordinal and case-sensitive, so a change of case alone counts as a
        // change and raises the event. Null replaced by null does not.
        if (!string.Equals(_id, value)) {
          _id = value;
          OnPropertyChanged("Id");
        }
      }
    }

    private string _fullPath = default(string);
    /// <summary>
    /// Gets or Sets FullPath
    /// </summary>
    [DataMember(Name = "FullPath", EmitDefaultValue = false)]
    public string FullPath {
      get {
        return _fullPath;
      }
      set {
        if (!string.Equals(_fullPath, value)) {
          _fullPath = value;
          OnPropertyChanged("FullPath");
        }
      }
    }

    private string _parentFullPath = default(string);
    /// <summary>
    /// Gets or Sets ParentFullPath
    /// </summary>
    [DataMember(Name = "ParentFullPath", EmitDefaultValue = false)]
    public string ParentFullPath {
      get {
        return _parentFullPath;
      }
      set {
        if (!string.Equals(_parentFullPath, value)) {
          _parentFullPath = value;
          OnPropertyChanged("ParentFullPath");
        }
      }
    }

    private string _name = default(string);
    /// <summary>
    /// Gets or Sets Name
    /// </summary>
    [DataMember(Name = "Name", EmitDefaultValue = false)]
    public string Name {
      get {
        return _name;
      }
      set {
        if (!string.Equals(_name, value)) {
          _name = value;
          OnPropertyChanged("Name");
        }
      }
    }

    private string _namespaceUri = default(string);
    /// <summary>
    /// Gets or Sets NamespaceUri
    /// </summary>
    [DataMember(Name = "NamespaceUri", EmitDefaultValue = false)]
    public string NamespaceUri {
      get {
        return _namespaceUri;
      }
      set {
        if (!string.Equals(_namespaceUri, value)) {
          _namespaceUri = value;
          OnPropertyChanged("NamespaceUri");
        }
      }
    }

    private int? _namespaceId = default(int?);
    /// <summary>
    /// Gets or Sets NamespaceId
    /// </summary>
    [DataMember(Name = "NamespaceId", EmitDefaultValue = false)]
    public int? NamespaceId {
      get {
        return _namespaceId;
      }
      set {
        // Static object.Equals on the boxed values treats two nulls as equal, so the event fires
        // only when the value really differs.
        if (!Equals(_namespaceId, value)) {
          _namespaceId = value;
          OnPropertyChanged("NamespaceId");
        }
      }
    }

    private string _nodeClass = default(string);
    /// <summary>
    /// Gets or Sets NodeClass
    /// </summary>
    [DataMember(Name = "NodeClass", EmitDefaultValue = false)]
    public string NodeClass {
      get {
        return _nodeClass;
      }
      set {
        if (!string.Equals(_nodeClass, value)) {
          _nodeClass = value;
          OnPropertyChanged("NodeClass");
        }
      }
    }

    private int? _elementType = default(int?);
    /// <summary>
    /// Gets or Sets ElementType
    /// </summary>
    [DataMember(Name = "ElementType", EmitDefaultValue = false)]
    public int? ElementType {
      get {
        return _elementType;
      }
      set {
        if (!Equals(_elementType, value)) {
          _elementType = value;
          OnPropertyChanged("ElementType");
        }
      }
    }

    private bool? _isSelected = default(bool?);
    /// <summary>
    /// Gets or Sets IsSelected
    /// </summary>
    [DataMember(Name = "IsSelected", EmitDefaultValue = false)]
    public bool? IsSelected {
      get {
        return _isSelected;
      }
      set {
        if (!Equals(_isSelected, value)) {
          _isSelected = value;
          OnPropertyChanged("IsSelected");
        }
      }
    }

    private ObservableCollection<OpcUaPathElement> _pathElements = default(ObservableCollection<OpcUaPathElement>);
    /// <summary>
    /// Gets or Sets PathElements
    /// </summary>
    [DataMember(Name = "PathElements", EmitDefaultValue = false)]
    public ObservableCollection<OpcUaPathElement> PathElements {
      get {
        return _pathElements;
      }
      set {
        // For a collection this compares instances, not contents. Assigning another collection
        // with the same items still raises the event, and edits inside the current collection
        // never raise it here.
        if (!Equals(_pathElements, value)) {
          _pathElements = value;
          OnPropertyChanged("PathElements");
        }
      }
    }

    private ObservableCollection<OpcUaManualNode> _children = default(ObservableCollection<OpcUaManualNode>);
    /// <summary>
    /// Gets or Sets Children
    /// </summary>
    [DataMember(Name = "Children", EmitDefaultValue = false)]
    public ObservableCollection<OpcUaManualNode> Children {
      get {
        return _children;
      }
      set {
        if (!Equals(_children, value)) {
          _children = value;
          OnPropertyChanged("Children");
        }
      }
    }

    /// <summary>
    /// Returns the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class OpcUaManualNode {\n");
      sb.Append("  Id: ").Append(Id).Append("\n");
      sb.Append("  FullPath: ").Append(FullPath).Append("\n");
      sb.Append("  ParentFullPath: ").Append(ParentFullPath).Append("\n");
      sb.Append("  Name: ").Append(Name).Append("\n");
      sb.Append("  NamespaceUri: ").Append(NamespaceUri).Append("\n");
      sb.Append("  NamespaceId: ").Append(NamespaceId).Append("\n");
      sb.Append("  NodeClass: ").Append(NodeClass).Append("\n");
      sb.Append("  ElementType: ").Append(ElementType).Append("\n");
      sb.Append("  IsSelected: ").Append(IsSelected).Append("\n");
      sb.Append("  PathElements: ").Append(PathElements).Append("\n");
      // The collections print their type name, not their items. A null value leaves nothing after
      // the label.
      sb.Append("  Children: ").Append(Children).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }

    /// <summary>
    /// Returns the JSON string presentation of the object
    /// </summary>
    /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      // Newtonsoft.Json honours the DataContract attributes, so names come from DataMember and
      // null members are dropped. The PropertyChanged event is not a serialized member.
      return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
    }

    /// <summary>
    /// Returns true if objects are equal
    /// </summary>
    /// <param name="obj">Object to be compared</param>
    /// <returns>Boolean</returns>
    public override bool Equals(object obj) {
      return Equals(obj as OpcUaManualNode);
    }

    /// <summary>
    /// Returns true if OpcUaManualNode instances are equal
    /// </summary>
    /// <param name="other">Instance of OpcUaManualNode to be compared</param>
    /// <returns>Boolean</returns>
    public virtual bool Equals(OpcUaManualNode other) {
      if (other == null)
        return false;
      // Equality falls back to object identity: two nodes holding identical values are unequal
      // unless they are the same instance. GetHashCode follows the same rule, so the two must
      // change together.
      return
        base.Equals(other);
    }

    /// <summary>
    /// Gets the hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode() {
      return base.GetHashCode();
    }

    /// <summary>
    /// Primitives, enums and strings are immutable and are shared as they are. Any other type needs
    /// a parameterless Copy method, bound at run time through dynamic, or a RuntimeBinderException
    /// is thrown. Null comes back unchanged.
    /// </summary>
    private T CopyProperty<T>(T other) {
      if (other == null)
        return other;

      Type other_type = other.GetType();
      if (Nullable.GetUnderlyingType(other_type) != null)
        other_type = Nullable.GetUnderlyingType(other_type);

      if (other_type.IsPrimitive || other_type.IsEnum || other_type == typeof(string))
        return other;
      return ((dynamic)other).Copy();
    }

    /// <summary>
    /// Copy values from other
    /// </summary>
    /// <param name="other">Instance of OpcUaManualNode to be copied</param>
    public virtual void CopyFrom(OpcUaManualNode other) {
      // other must not be null. Each scalar that changes raises PropertyChanged on this instance,
      // because assignment goes through the setters.
      Id = CopyProperty(other.Id);
      FullPath = CopyProperty(other.FullPath);
      ParentFullPath = CopyProperty(other.ParentFullPath);
      Name = CopyProperty(other.Name);
      NamespaceUri = CopyProperty(other.NamespaceUri);
      NamespaceId = CopyProperty(other.NamespaceId);
      NodeClass = CopyProperty(other.NodeClass);
      ElementType = CopyProperty(other.ElementType);
      IsSelected = CopyProperty(other.IsSelected);
      // The existing collection is kept and cleared, not replaced, so anyone observing it sees the
      // reset and the new items. PropertyChanged for PathElements fires only when it was null
      // before. A null source leaves an empty collection here, not null.
      if (PathElements == null)
        PathElements = new ObservableCollection<OpcUaPathElement>();
      PathElements.Clear();
      // Each path element is copied, none shared. A null item in the source would throw.
      if (other.PathElements != null)
        foreach (var current_pathElements in other.PathElements)
          PathElements.Add(current_pathElements.Copy());
      if (Children == null)
        Children = new ObservableCollection<OpcUaManualNode>();
      Children.Clear();
      // Each child's Copy runs this method again, so the copy recurses through the whole subtree.
      // The tree must hold no cycles and no null children.
      if (other.Children != null)
        foreach (var current_children in other.Children)
          Children.Add(current_children.Copy());
    }

    /// <summary>
    /// Final copy of this Instance of OpcUaManualNode
    /// </summary>
    /// <returns>Copy of OpcUaManualNode</returns>
    public virtual OpcUaManualNode Copy() {
      // The new node has no subscribers, so the events raised inside CopyFrom go nowhere.
      var copy = new OpcUaManualNode();
      copy.CopyFrom(this);
      return copy;
    }

    #region NotifyPropertyChanged
    public event PropertyChangedEventHandler PropertyChanged;
    public virtual void OnPropertyChanged(string propertyName) {
      // The delegate is read once so that a handler removed on another thread between the check
      // and the call cannot leave a null to invoke.
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    

    #region IValidatableObject

    /// <summary>
    /// This yields no results, so every validation run over a node succeeds.
    /// </summary>
    IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext) {
      yield break;
    }
    #endregion
  }
}
