/*
 * Keeps a cache of data points keyed by full name and builds a parent/child hierarchy over them,
 * both from point names and from text model commands. Points are created lazily by
 * LookupOrCreatePoint, which wires the model's change handlers and places each point under its
 * parent or in its domain's root collections; the FireOn... calls on DataModelBase report each
 * change to listeners. ProcessCommand turns commands such as assembly, subassembly,
 * private_attribute, property and instance into ModelElement templates hung under per-domain
 * elements, then instantiates templates as points. BuildDataHubModel goes the other way and emits
 * command strings from the current point hierarchy. The point cache and the domain element
 * registry are reset together by ClearHierarchy.
 */
namespace Valrotia.DataHubAPI {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Windows;

  /// <summary>
  /// Handles any logic for any model built from hub point db queries
  /// <remarks>
  /// Each application will probably have its own derived DataModel, but
  /// this base class handles generic aspects such as connectivity handling
  /// and notifications when data updates come in from the Hub.
  /// </remarks>
  /// </summary>
  public class DataModel<T> : DataModelBase, INotifyPropertyChanged, IDisposable
    where T : DataPoint, new() {
    private PointCache<T> _Points;
    /// <summary>
    /// One root ModelElement per domain name, added by AddDomain the first time a domain is looked
    /// up; command templates are attached beneath these.
    /// </summary>
    private Dictionary<string, ModelElement> DomainElements;

    /// <summary>
    /// The collection of known data points in the system
    /// </summary>
    public PointCache<T> Points {
      get { return _Points; }
      private set {
        // Assigning the same cache again raises no PropertyChanged notification.
        if (Equals(_Points, value)) {
          return;
        }
        _Points = value;
        OnPropertyChanged("Points");
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public virtual void OnPropertyChanged(string propertyName) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public DataModel() {
      Points = new PointCache<T>();
      DomainElements = new Dictionary<string, ModelElement>();
      // Both collections must exist before this call, since ClearHierarchy clears them.
      ClearHierarchy();
    }

    /// <summary>
    /// Resets the datamodel clearing all the cached points
    /// </summary>
    public void ClearHierarchy() {
      // Clears the element registry, the point cache and the base class domains before firing the
      // cleared event, so listeners already see an empty model.
      DomainElements.Clear();
      Points.Clear();
      Domains.Clear();
      FireOnCleared();
    }

    public T LookupPoint(string name) {
      return Points.Lookup(name);
    }

    /// <summary>
    /// Returns an existing point unchanged; creates one only when IsValidPointName accepts the
    /// name, and otherwise returns null. Resolving the parent can recursively create the parent
    /// point first, and the hierarchy event from SetParent can fire before the point-created event.
    /// </summary>
    public T LookupOrCreatePoint(string name) {
      T point = Points.Lookup(name);
      if (point == null) {
        if (IsValidPointName(name)) {
          point = Points.LookupOrCreate(name);
          point.Domain = LookupDomain(point.DomainName);
          point.m_Model = this;
          point.OnChanged += point_OnChanged;
          point.OnFlagsChanged += Point_OnFlagsChanged;
          SetParent(point.Domain, point, point.ParentName);
          FireOnPointCreated(point);
        }
      }
      return point;
    }

    /// <summary>
    /// A flags change is reported as a hierarchy change, with the point's current parent passed in
    /// the old-parent slot; sender must be a DataPointBase.
    /// </summary>
    private void Point_OnFlagsChanged(object sender, int e) {
      this.FireOnHierarchyChange(sender as DataPointBase, (sender as DataPointBase).Parent);
    }

    /// <summary>
    /// Sets all points in the system to have an initial value
    /// </summary>
    /// <param name="haveValue"></param>
    public void SetPointFirstUpdate(bool haveValue) {
      // Only sets HaveValue on each cached point; no model event is fired from here.
      foreach (T point in Points) {
        point.HaveValue = haveValue;
      }
    }

    public void ProcessCorePointCreation(string pointname) {
      LookupOrCreatePoint(pointname);
    }

    /// <summary>
    /// A null info is ignored; the point is created if needed and the values are copied into its
    /// existing MetaInfo object rather than replacing it.
    /// </summary>
    public void SetMetadata(string pointname, PointMetaInfo info) {
      if (info != null) {
        DataPoint point = LookupOrCreatePoint(pointname);
        if (point == null) {
          return;
        }
        if (point.MetaInfo == null) {
          point.MetaInfo = new PointMetaInfo();
        }
        point.MetaInfo.CopyFrom(info);
        FireOnPointMetadataChanged(point);
      }
    }

    /// <summary>
    /// An empty or null parent name makes the point a root. A name without ':' is taken as relative
    /// to the point's domain, e.g. point "plant:Line1.Pump" with parent "Line1" resolves to
    /// "plant:Line1". If the parent name is rejected as invalid, parent stays null and the point
    /// becomes a root.
    /// </summary>
    private void SetParent(DataDomain domain, DataPointBase point, string parentname) {
      T parent = default(T);
      if (!string.IsNullOrEmpty(parentname)) {
        if (!parentname.Contains(":")) {
          parentname = point.DomainName + ":" + parentname;
        }
        parent = LookupOrCreatePoint(parentname);
      }
      SetParent(domain, point, parent);
    }

    private void SetParent(DataDomain domain, DataPointBase point, DataPointBase parent) {
      SetParent(domain, point, parent, true);
    }

    /// <summary>
    /// Reparents the point, then keeps the domain's RootPoints and RootAssemblies in step, keyed by
    /// point name. A root is added once, even if called again; a point that gains a parent after
    /// having none is removed from both.
    /// </summary>
    private void SetParent(DataDomain domain, DataPointBase point, DataPointBase parent, bool emitEvent) {
      DataPointBase old = point.Parent;
      point.Reparent(parent);
      if (parent == null) {
        if (!domain.RootPoints.ContainsKey(point.Name)) {
          domain.RootPoints.Add(point.Name, point);
        }
        if (point.IsAssembly && !domain.RootAssemblies.ContainsKey(point.Name)) {
          domain.RootAssemblies.Add(point.Name, point);
        }
      } else if ((old == null) && domain.RootPoints.ContainsKey(point.Name)) {
        domain.RootPoints.Remove(point.Name);
        if (domain.RootAssemblies.ContainsKey(point.Name)) {
          domain.RootAssemblies.Remove(point.Name);
        }
      }
      if (parent == null) {
        // For a root the domain prefix is dropped: "plant:Line1" gives "Line1"; a name with no ':'
        // gives IndexOf -1, so the whole name is kept.
        point.ShortName = point.Name.Substring(point.Name.IndexOf(':') + 1);
      } else {
        // For a child the parent's name and one separator are stripped: parent "plant:Line1",
        // child "plant:Line1.Pump" gives "Pump"; the child name must begin with the parent name.
        point.ShortName = point.Name.Substring(parent.Name.Length + 1);
      }
      // Fires only when the parent reference actually changed, passing the previous parent.
      if (emitEvent && (point.Parent != old)) {
        FireOnHierarchyChange(point, old);
      }
    }

    /// <summary>
    /// On every point change the parent link is checked again, and the point is reparented when it
    /// has no parent or its parent's BaseName no longer matches ParentName; only then is the change
    /// forwarded.
    /// </summary>
    protected void point_OnChanged(DataPointBase point, PointVQT previous, ChangeFlags flags) {
      if (point.ParentName != null) {
        if ((point.Parent == null) || (point.Parent.BaseName != point.ParentName)) {
          SetParent(point.Domain, point, point.ParentName);
        }
      }
      FireOnPointChange((DataPoint)point, previous, flags);
    }



    /// <summary>
    /// Runs each name through LispString.EscapedString before it is embedded in the command strings
    /// built below.
    /// </summary>
    private string escaped(string s) {
      return LispString.EscapedString(s, true);
    }

    /// <summary>
    /// Recursively emits commands for parent and its subtree, in the same syntax ProcessCommand
    /// reads. An attribute is declared under its grandparent's BaseName, or "_root" with no
    /// grandparent. A branch emits an assembly plus a subassembly line linking it to the
    /// grandparent. Children recurse if branches; the rest emit property or private_attribute
    /// lines.
    /// </summary>
    public List<string> BuildSubModel(string domain, DataPointBase grandparent, DataPointBase parent) {
      var copy = 0;
      var result = new List<string>();
      if (parent.IsAttribute) {
        var parentname = (grandparent == null) ? "_root" : grandparent.BaseName;
        var vartype = ((parent as DataPoint)?.GetVariantTypeName()) ?? "empty";
        var access = "r";
        // "rw" when Writable is set or when neither Readable nor Writable is; "r" only for
        // Readable alone. Flags Readable gives "r", flags 0 gives "rw", Readable|Writable gives
        // "rw".
        if (((parent.Flags & (int)PointAccess.Writable) != 0) || ((parent.Flags & (int)(PointAccess.Readable | PointAccess.Writable)) == 0)) {
          access = "rw";
        }
        result.Add($"(private_attribute {escaped(domain)} {escaped(parentname)} {escaped(parent.ShortName)} \"{vartype}\" {access} \"\" {copy})");
      } else if (parent.IsBranch) {
        result.Add($"(assembly {escaped(domain)} {escaped(parent.BaseName)})");
        // Arguments run domain, parent assembly, assembly, instance name, matching
        // ProcessCommand's args[1] to args[4] for subassembly.
        result.Add($"(subassembly {escaped(domain)} {escaped(grandparent.BaseName)} {escaped(parent.BaseName)} {escaped(parent.ShortName)})");
      }
      if (parent.Children != null) {
        foreach (var child in parent.Children.Values) {
          var vartype = "empty";
          if (child.IsBranch) {
            result.AddRange(BuildSubModel(domain, parent, child));
          } else if (child.IsProperty) {
            result.Add($"(private_property {escaped(domain)})");
          } else {
            var access = "r";
            if (((child.Flags & (int)PointAccess.Writable) != 0) || ((child.Flags & (int)(PointAccess.Readable | PointAccess.Writable)) == 0)) {
              access = "rw";
            }
            result.Add($"(private_attribute {escaped(domain)} {escaped(parent.BaseName)} {escaped(child.ShortName)} {vartype} {access} \"\" {copy})");
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Emits the domain line, then each root point: non-branch roots are gathered under the "_root"
    /// pseudo-assembly, while branch roots get an assembly line, their children, and an instance
    /// line. The "_root" instance line is added once at the end, only if some non-branch root was
    /// seen.
    /// </summary>
    public List<string> BuildDataHubModel(DataDomain domain) {
      var result = new List<string>();
      var hasroot = false;
      result.Add($"(domain {escaped(domain.Name)})");
      foreach (var p in domain.RootPoints.Values) {
        if (!p.IsBranch) {
          result.AddRange(BuildSubModel(domain.Name, null, p));
          hasroot = true;
        } else {
          result.Add($"(assembly {escaped(domain.Name)} {escaped(p.BaseName)})");
          if (p.Children != null) {
            foreach (var child in p.Children.Values) {
              result.AddRange(BuildSubModel(domain.Name, p, child));
            }
            // ProcessCommand reads args[2] as the root point name and args[3] as the assembly, so
            // both slots carry BaseName here.
            result.Add($"(instance {escaped(domain.Name)} {escaped(p.BaseName)} {escaped(p.BaseName)})");
          }
        }
      }
      if (hasroot) {
        result.Add($"(instance {escaped(domain.Name)} _root _root)");
      }
      return result;
    }


    /// <summary>
    /// Registers the domain element before the base lookup, so HasDomain is true for every domain a
    /// point has referenced.
    /// </summary>
    public override DataDomain LookupDomain(string name) {
      AddDomain(name);
      return base.LookupDomain(name);
    }

    public bool HasDomain(string domain) {
      return DomainElements.ContainsKey(domain);
    }

    /// <summary>
    /// Idempotent; the domain element has no parent, so its constructor adds it to no collection.
    /// </summary>
    private ModelElement AddDomain(string domain) {
      if (!HasDomain(domain)) {
        var e = new ModelElement(null, ElementType.Type, null, domain);
        DomainElements.Add(domain, e);
      }
      return DomainElements[domain];
    }

    public static T GetDataPoint(DataModel<T> dataModel, string fullName) {
      return dataModel.LookupOrCreatePoint(fullName);
    }

    /// <summary>
    /// With rootPointName "_root" under a domain element, no point is made for the assembly itself
    /// and its children are instantiated with an empty parent point name. Otherwise a point is
    /// named "domain:" plus rootPointName when rootParentPointName is empty, or rootParentPointName
    /// plus "." plus rootPointName, e.g. "plant:Line1" and "Pump1" give "plant:Line1.Pump1".
    /// Returns null on the "_root" path.
    /// </summary>
    private T InstantiateAssembly(ModelElement domain, ModelElement parent, string rootParentPointName, string assemblyName, string rootPointName) {
      T newpoint = default(T);
      var ddomain = LookupDomain(domain.LeafName);
      string currentPointName;
      var currentAssemblyName = "";
      if ((rootPointName == "_root") && parent.IsDomain) {
        currentAssemblyName = assemblyName;
        var gassem = parent.GetGlobalAssembly(currentAssemblyName);
        foreach (var childAssembly in gassem.Assemblies.Values) {
          InstantiateAssembly(domain, gassem, "", childAssembly.LeafName, childAssembly.InstanceName);
        }
        foreach (var att in gassem.Attributes.Values) {
          InstantiateAttribute(domain, gassem, "", att.LeafName);
        }
        foreach (var prop in gassem.Properties.Values) {
          InstantiateProperty(domain, gassem, "", prop.LeafName);
        }
      } else {
        currentPointName = (string.IsNullOrEmpty(rootParentPointName) ? $"{domain.LeafName}:" : $"{rootParentPointName}.") + rootPointName;
        var asm = domain.GetGlobalAssembly(assemblyName);
        newpoint = GetDataPoint(this, currentPointName);
        newpoint.IsAssembly = true;
        // Must be set before the loops below: children pass asm as their parent, and SetParent
        // reads parent.Point.
        asm.Point = newpoint;
        currentAssemblyName = newpoint.Name;
        newpoint.CanonicalType = DataPointBase.GetCanonicalTypeFromString(parent.VariantType);
        SetParent(ddomain, newpoint, parent.Point);
        if (parent.Point != null) {
          // Any assembly instantiated under another point is flagged as a child.
          newpoint.Flags |= (int)PointAccess.Child;
        }
        foreach (var childAssembly in asm.Assemblies.Values) {
          InstantiateAssembly(domain, asm, currentAssemblyName, childAssembly.LeafName, childAssembly.InstanceName);
        }
        foreach (var att in asm.Attributes.Values) {
          InstantiateAttribute(domain, asm, currentPointName, att.LeafName);
        }
        foreach (var prop in asm.Properties.Values) {
          InstantiateProperty(domain, asm, currentPointName, prop.LeafName);
        }
      }
      return newpoint;
    }

    /// <summary>
    /// The point name is the parent point name, ".", then the attribute name; the template must
    /// exist in parent.Attributes or the indexer throws.
    /// </summary>
    private T InstantiateAttribute(ModelElement domain, ModelElement parent, string parentPointName, string attributeName) {
      T newpoint;
      var ddomain = LookupDomain(domain.LeafName);
      var currentPointName = parentPointName + "." + attributeName;
      var att = parent.Attributes[attributeName];
      newpoint = GetDataPoint(this, currentPointName);
      newpoint.IsAttribute = true;
      newpoint.CanonicalType = DataPointBase.GetCanonicalTypeFromString(att.VariantType);
      // Set before properties are instantiated, since they take att as parent and read its Point.
      att.Point = newpoint;
      if (parent.Point != null) {
        SetParent(ddomain, newpoint, parent.Point);
      }
      foreach (var prop in att.Properties.Values) {
        InstantiateProperty(domain, att, currentPointName, prop.LeafName);
      }
      return newpoint;
    }

    /// <summary>
    /// Same naming and parenting rule as InstantiateAttribute, for a property template.
    /// </summary>
    private T InstantiateProperty(ModelElement domain, ModelElement parent, string parentPointName, string propertyName) {
      T newpoint;
      var ddomain = LookupDomain(domain.LeafName);
      var currentPointName = parentPointName + "." + propertyName;
      var prop = parent.Properties[propertyName];
      newpoint = GetDataPoint(this, currentPointName);
      newpoint.CanonicalType = DataPointBase.GetCanonicalTypeFromString(prop.VariantType);
      newpoint.IsProperty = true;
      prop.Point = newpoint;
      if (parent.Point != null) {
        SetParent(ddomain, newpoint, parent.Point);
      }
      return newpoint;
    }

    /// <summary>
    /// Inspects the arguments and performs the operation if recognized
    /// </summary>
    /// <remarks>
    /// Derived models must call this to support command recognition and call base method
    /// if it wishes to auto-handle any commands
    /// </remarks>
    /// <param name="args"></param>
    public virtual bool ProcessCommand(params string[] args) {
      var result = true;
      ModelElement domain;
      // Keywords match case-insensitively. Each branch indexes a fixed argument count (assembly 3
      // or 4, subassembly 5, private_attribute 8, property 9, instance 4, set_meta at least 3);
      // shorter arrays throw IndexOutOfRangeException.
      if (args[0].Equals("assembly", StringComparison.InvariantCultureIgnoreCase)) {
        domain = AddDomain(args[1]);
        ModelElement.CreateAssembly(domain, args[2], (args.Length > 3) ? args[3] : null);
      } else if (args[0].Equals("subassembly", StringComparison.InvariantCultureIgnoreCase)) {
        domain = AddDomain(args[1]);
        ModelElement.AddSubAssembly(domain, args[2], args[3], args[4]);
      } else if (args[0].Equals("private_attribute", StringComparison.InvariantCultureIgnoreCase)) {
        domain = AddDomain(args[1]);
        ModelElement.CreatePrivateAttribute(domain, args[2], args[3], args[4], args[5], args[6], args[7]);
      } else if (args[0].Equals("property", StringComparison.InvariantCultureIgnoreCase)) {
        domain = AddDomain(args[1]);
        ModelElement.CreateProperty(domain, args[2], args[3], args[4], args[5], args[6], args[7], args[8]);
      } else if (args[0].Equals("instance", StringComparison.InvariantCultureIgnoreCase)) {
        domain = AddDomain(args[1]);
        // The domain element acts as both domain and parent; args[3] is the assembly template and
        // args[2] the root point name, e.g. "_root".
        InstantiateAssembly(domain, domain, null, args[3], args[2]);
      } else if (args[0].Equals("set_meta", StringComparison.InvariantCultureIgnoreCase)) {
        // args[2] must be an integer or int.Parse throws; every argument after it is passed on as
        // a metadata value.
        var point = LookupOrCreatePoint(args[1]);
        if (point != null) {
          ((DataPoint)point).SetMetadata((MetadataFlags)int.Parse(args[2]), args.Skip(3).Take(args.Length - 3));
          FireOnPointMetadataChanged(point);
        }
      } else {
        // Unrecognised commands return false so a derived model can handle them.
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Detaches this model's change handler from each cached point.
    /// </summary>
    public void Dispose() {
      foreach (var point in Points) {
        point.OnChanged -= point_OnChanged;
      }
    }
  }
}
