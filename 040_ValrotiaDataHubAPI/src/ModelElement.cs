/*
 * A node in a schema tree of domains, assemblies, attributes, properties and types, built up by
 * the static factories from model commands. Each element keeps its children in dictionaries keyed
 * by leaf name; the element passed as domain also indexes assemblies and attributes in
 * GlobalAssemblies and GlobalAttributes by unqualified name. The constructor links a new element
 * into its parent's matching dictionary through ReParent, which throws on a duplicate leaf name.
 * Full names are built by walking Parent links, and Point ties an element to the data point
 * instantiated from it.
 */
namespace Valrotia.DataHubAPI {
  using System;
  using System.Collections.Generic;

  public class ModelElement {
    /// <summary>
    /// Bit flags; the Is... properties test and set single bits, so one element can hold several
    /// roles.
    /// </summary>
    public ElementType ElementType;
    public ModelElement Parent;
    /// <summary>
    /// Filled only through the static factories on the element passed as domain, keyed by
    /// GetUnqualifiedName.
    /// </summary>
    public Dictionary<string, ModelElement> GlobalAssemblies;
    public Dictionary<string, ModelElement> GlobalAttributes;
    /// <summary>
    /// Direct children keyed by LeafName; a sub-assembly holds the same dictionary instances as its
    /// template.
    /// </summary>
    public Dictionary<string, ModelElement> Assemblies;
    public Dictionary<string, ModelElement> Attributes;
    public Dictionary<string, ModelElement> Properties;
    public Dictionary<string, ModelElement> Types;
    public ModelElement Domain;
    private string _VariantType;
    public string AccessFlags;
    public string DefaultValue;
    public string DefaultConfidence;
    public int PropertyId;
    private DataPointBase _Point;


    public bool IsAssembly {
      get { return ElementType.HasFlag(ElementType.Assembly); }
      set { SetElementType(ElementType.Assembly, value); }
    }

    public bool IsAttribute {
      get { return ElementType.HasFlag(ElementType.Attribute); }
      set { SetElementType(ElementType.Attribute, value); }
    }

    public bool IsProperty {
      get { return ElementType.HasFlag(ElementType.Property); }
      set { SetElementType(ElementType.Property, value); }
    }

    public bool IsType {
      get { return ElementType.HasFlag(ElementType.Type); }
      set { SetElementType(ElementType.Type, value); }
    }

    public bool IsDomain {
      get { return ElementType.HasFlag(ElementType.Domain); }
      set { SetElementType(ElementType.Domain, value); }
    }

    public string LeafName { get; set; }

    public string SuperName { get; private set; }

    public string InstanceName { get; private set; }

    public string VariantType {
      get { return _VariantType; }
      set {
        _VariantType = value;
      }
    }

    public DataPointBase Point {
      get { return _Point; }
      set { _Point = value; }
    }

    /// <summary>
    /// Parent is assigned before ReParent, so ReParent detaches from no earlier parent and only
    /// adds this element to the parent's collection for its role.
    /// </summary>
    public ModelElement(ModelElement domain, ElementType etype, ModelElement parent, string leafName) {
      Domain = domain;
      Parent = parent;
      LeafName = leafName;
      ElementType = etype;
      GlobalAssemblies = new Dictionary<string, ModelElement>();
      GlobalAttributes = new Dictionary<string, ModelElement>();
      Assemblies = new Dictionary<string, ModelElement>();
      Attributes = new Dictionary<string, ModelElement>();
      Properties = new Dictionary<string, ModelElement>();
      Types = new Dictionary<string, ModelElement>();
      ReParent(parent);
    }

    /// <summary>
    /// Looks up name directly, but registers a new element under its unqualified name, so a repeat
    /// call reuses the element only when those keys agree. SuperName and InstanceName are
    /// overwritten on every call, new or reused.
    /// </summary>
    public static ModelElement CreateAssembly(ModelElement domain, string name, string supername) {
      ModelElement asm;
      if (!domain.GlobalAssemblies.TryGetValue(name, out asm)) {
        asm = new ModelElement(domain, ElementType.Assembly, domain, name);
        var uname = asm.GetUnqualifiedName();
        domain.GlobalAssemblies.Add(uname, asm);
      }
      asm.SuperName = supername;
      asm.InstanceName = name;
      return asm;
    }

    private static string SubAssemblyQualifiedName(string name, string instanceName) {
      // E.g. "Pump" and "P1" give "Pump:P1".
      return $"{name}:{instanceName}";
    }

    /// <summary>
    /// Creates a separate global assembly under the qualified name "name:instance" whose child
    /// dictionaries are the template's own instances, so children added to the template later also
    /// appear here. It is then moved under the parent assembly and removed from the domain's direct
    /// Assemblies, where its constructor had placed it.
    /// </summary>
    public static ModelElement AddSubAssembly(ModelElement domain, string parentName, string name, string instanceName) {
      var parAsm = domain.GetGlobalAssembly(parentName);
      ModelElement newAsm;
      var asm = domain.GetGlobalAssembly(name);
      newAsm = CreateAssembly(domain, SubAssemblyQualifiedName(name, instanceName), asm.SuperName);
      newAsm.InstanceName = instanceName;
      newAsm.Assemblies = asm.Assemblies;
      newAsm.Attributes = asm.Attributes;
      newAsm.Properties = asm.Properties;
      parAsm.AddAssembly(newAsm);
      domain.RemoveChild(newAsm);
      return newAsm;
    }

    /// <summary>
    /// An attribute that already exists under this assembly is updated in place. The domain indexes
    /// attributes by unqualified name. If that name is already registered under another assembly,
    /// the registered one is detached from that assembly, unless it is this very attribute (a
    /// sub-assembly shares its template's attributes).
    /// </summary>
    public static ModelElement CreatePrivateAttribute(ModelElement domain, string assemblyName, string attributName, string variantType, string accessFlags, string defaultValue, string defaultConfidence) {
      ModelElement att;
      var asm = domain.GetGlobalAssembly(assemblyName);
      if (asm.Attributes.ContainsKey(attributName)) {
        att = asm.Attributes[attributName];
      } else {
        // The constructor adds a new attribute to asm.Attributes; an existing one is reused and
        // its values overwritten below.
        att = new ModelElement(domain, ElementType.Attribute, asm, attributName);
      }
      att.VariantType = variantType;
      att.AccessFlags = accessFlags;
      att.DefaultConfidence = defaultConfidence;
      att.DefaultValue = defaultValue;
      var uname = att.GetUnqualifiedName();
      if (!domain.GlobalAttributes.ContainsKey(uname)) {
        domain.GlobalAttributes.Add(att.GetUnqualifiedName(), att);
      } else {
        var r = domain.GlobalAttributes[uname];
        if (r != att && r.Parent != asm) {
          r.Parent.RemoveChild(r);
        }
      }
      return att;
    }

    /// <summary>
    /// The owner is looked up as a global assembly first, then as a global attribute of the same
    /// name. A new element is always made, so a repeated property name under one owner throws in
    /// the constructor. PropertyId becomes 0 when propertyId does not parse.
    /// </summary>
    public static ModelElement CreateProperty(ModelElement domain, string attributeName, string propertyId, string propertyName, string variantType, string accessFlags, string defaultValue, string defaultConfidence) {
      ModelElement att;
      var asm = domain.GetGlobalAssembly(attributeName);
      if (asm == null) {
        asm = domain.GetGlobalAttribute(attributeName);
      }
      att = new ModelElement(domain, ElementType.Property, asm, propertyName);
      att.VariantType = variantType;
      att.AccessFlags = accessFlags;
      att.DefaultConfidence = defaultConfidence;
      att.DefaultValue = defaultValue;
      int.TryParse(propertyId, out att.PropertyId);
      return att;
    }

    /// <summary>
    /// Clears the bit, then sets it if requested; e.g. Assembly|Attribute with (Attribute, false)
    /// leaves Assembly. Returns isSet, not the previous state.
    /// </summary>
    public bool SetElementType(ElementType etype, bool isSet) {
      ElementType = ElementType & ~etype;
      ElementType |= isSet ? etype : 0;
      return isSet;
    }

    /// <summary>
    /// Removes by the child's LeafName from all three collections, so any entry with that name
    /// goes; Types is not touched.
    /// </summary>
    public void RemoveChild(ModelElement child) {
      if (Assemblies.ContainsKey(child.LeafName)) {
        Assemblies.Remove(child.LeafName);
      }
      if (Attributes.ContainsKey(child.LeafName)) {
        Attributes.Remove(child.LeafName);
      }
      if (Properties.ContainsKey(child.LeafName)) {
        Properties.Remove(child.LeafName);
      }
    }

    /// <summary>
    /// Checks assemblies, then attributes, then properties; the first match wins, or null.
    /// </summary>
    public ModelElement GetChild(string childLeafName) {
      if (Assemblies.ContainsKey(childLeafName)) {
        return Assemblies[childLeafName];
      }
      if (Attributes.ContainsKey(childLeafName)) {
        return Attributes[childLeafName];
      }
      if (Properties.ContainsKey(childLeafName)) {
        return Properties[childLeafName];
      }
      return null;
    }

    public ModelElement GetGlobalAssembly(string childName) {
      if (GlobalAssemblies.ContainsKey(childName)) {
        return GlobalAssemblies[childName];
      }
      return null;
    }

    public ModelElement GetGlobalAttribute(string childName) {
      if (GlobalAttributes.ContainsKey(childName)) {
        return GlobalAttributes[childName];
      }
      return null;
    }


    /// <summary>
    /// Reparents the modelelement and adds it the new parents child collection
    /// </summary>
    /// <param name="newParent"></param>
    public void ReParent(ModelElement newParent) {
      // The old parent is detached only when the parent really changes. Insertion follows the
      // first matching role in order assembly, attribute, property, type; an element with none of
      // these is not added anywhere.
      if ((Parent != null) && (Parent != newParent)) {
        Parent.RemoveChild(this);
      }
      Parent = newParent;
      if (Parent != null) {
        var worked = true;
        if (IsAssembly) {
          worked = Parent.AddAssembly(this);
        } else if (IsAttribute) {
          worked = Parent.AddAttribute(this);
        } else if (IsProperty) {
          worked = Parent.AddProperty(this);
        } else if (IsType) {
          worked = Parent.AddType(this);
        }
        if (!worked) {
          throw (new Exception("Could not add the same element twice"));
        }
      }
    }


    /// <summary>
    /// Adds the element as a child if its LeafName doesnt already exist
    /// </summary>
    /// <param name="element"></param>
    /// <param name="where"></param>
    /// <returns>Returns true if item added</returns>
    public bool AddElement(ModelElement element, Dictionary<string, ModelElement> where) {
      // On a duplicate leaf name the existing entry is kept and false is returned.
      if (!where.ContainsKey(element.LeafName)) {
        where.Add(element.LeafName, element);
        return true;
      }
      return false;
    }

    public bool AddAssembly(ModelElement element) {
      var added = AddElement(element, Assemblies);
      // Parent is set even when the add failed.
      element.Parent = this;
      return added;
    }

    public bool AddAttribute(ModelElement element) {
      var added = AddElement(element, Attributes);
      element.Parent = this;
      return added;
    }

    public bool AddProperty(ModelElement element) {
      var added = AddElement(element, Properties);
      element.Parent = this;
      return added;
    }

    /// <summary>
    /// Unlike the other Add methods, this leaves element.Parent unchanged.
    /// </summary>
    public bool AddType(ModelElement element) {
      return AddElement(element, Types);
    }

    private void BuildFullName(System.Text.StringBuilder sb) {
      BuildFullName(sb, LeafName);
    }

    /// <summary>
    /// Recurses up the Parent chain: an element that is a domain or has no parent contributes its
    /// name alone, a child of a domain is joined with ':', and deeper children with '.'. The
    /// override applies only to this element. For Speed under Pump under domain element plant this
    /// gives "plant:Pump.Speed".
    /// </summary>
    private void BuildFullName(System.Text.StringBuilder sb, string leafNameOverride) {
      if (IsDomain) {
        sb.AppendFormat("{0}", leafNameOverride);
      } else if (Parent == null) {
        sb.AppendFormat("{0}", leafNameOverride);
      } else if (Parent.IsDomain) {
        Parent.BuildFullName(sb);
        sb.AppendFormat(":{0}", leafNameOverride);
      } else {
        Parent.BuildFullName(sb);
        sb.AppendFormat(".{0}", leafNameOverride);
      }
    }

    public string GetFullName() {
      return GetFullName(LeafName);
    }

    public string GetFullName(string leafNameOverride) {
      var sb = new System.Text.StringBuilder();
      BuildFullName(sb, leafNameOverride);
      return sb.ToString();
    }

    /// <summary>
    /// Drops everything through the first ':'; "plant:Pump.Speed" gives "Pump.Speed". A name with
    /// no colon, or an empty one, is returned as is.
    /// </summary>
    public string GetUnqualifiedName(string leafNameOverride) {
      string name = GetFullName(leafNameOverride);
      if (!string.IsNullOrEmpty(name)) {
        int colon;
        if ((colon = name.IndexOf(':')) != -1) {
          name = name.Substring(colon + 1);
        }
      }
      return name;
    }
    public string GetUnqualifiedName() {
      return GetUnqualifiedName(LeafName);
    }

  }

}
