/*
 * Builds an in-memory model of one domain from a stream of text commands, and turns assembly
 * definitions into trees of instance points. ProcessCommand reads a verb and a domain name from
 * each command and routes it to CreateAssembly, AddSubAssembly, CreatePrivateAttribute,
 * CreateProperty or InstantiateAssembly. The dictionaries here are shared registries keyed by
 * name, so the order of commands matters: an assembly must be registered before a subassembly,
 * attribute or instance command names it, and an attribute must exist before its properties. Root
 * points of instances are also kept in two observable collections for data binding.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Xml.Linq;

using Valrotia.DHSilverlightAPI;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// Root of a model tree. It reports itself as the domain model and owns the lookup tables that
    /// assemblies, attributes and points are registered in.
    /// </summary>
    public class DataHubModel : DataHubModelInstance {
        public override bool IsDomainModel
        {
            get { return true; }
        }

        /// <summary>
        /// In DataHub, this will normally be the "Model" but the root
        /// point might have a different name during tests.
        /// </summary>
        public string DomainName { get; set; }

        /// <summary>
        /// Set only by SetAlarmDomain, and null until that is called.
        /// </summary>
        public DataHubAlarmModel AlarmModel { get; set; }

        /// <summary>
        /// Holds assemblies that have no parent. CreateAssembly adds to it, and AddSubAssembly
        /// removes the child once it is nested.
        /// </summary>
        public Dictionary<string, DataHubAssembly> TopLevelAssemblies { get; set; }

        /// <summary>
        /// Filled by ProcessCommand after CreateAssembly, not by CreateAssembly itself.
        /// LookupAssembly finds an assembly only once it has been put here.
        /// </summary>
        public Dictionary<string, DataHubAssembly> AllAssemblies { get; set; }

        public Dictionary<string, DataHubModelPoint> TopLevelPoints { get; set; }

        /// <summary>
        /// Holds every point created by LookupOrCreatePoint, keyed by "domain:unqualified.name", so
        /// a repeated call returns the same object.
        /// </summary>
        public Dictionary<string, DataHubModelPoint> AllPoints { get; set; }

        /// <summary>
        /// Read by LookupType, but nothing in this class adds entries. CreateAttribute therefore
        /// passes a null type for any name a caller has not put here.
        /// </summary>
        public Dictionary<string, DataHubModelType> AllTypes { get; set; }

        public Dictionary<string, DataHubAttribute> TopLevelAttributes { get; set; }

        /// <summary>
        /// Bound list of instance roots added by the "instance" command.
        /// </summary>
        public ObservableCollection<DataHubModelPoint> BindableBranchChildren { get; set; }

        /// <summary>
        /// Bound list of top-level points that are not assemblies, filled by LookupOrCreatePoint
        /// when it gets no parent.
        /// </summary>
        public ObservableCollection<DataHubModelPoint> BindableChildLeaves { get; set; }

        /// <summary>
        /// Every collection starts empty rather than null, so lookups and Contains checks work
        /// before any command arrives.
        /// </summary>
        public DataHubModel() {
            TopLevelAssemblies = new Dictionary<string, DataHubAssembly>();
            AllAssemblies = new Dictionary<string, DataHubAssembly>();
            TopLevelPoints = new Dictionary<string, DataHubModelPoint>();
            AllPoints = new Dictionary<string, DataHubModelPoint>();
            AllTypes = new Dictionary<string, DataHubModelType>();
            TopLevelAttributes = new Dictionary<string, DataHubAttribute>();
            BindableBranchChildren = new ObservableCollection<DataHubModelPoint>();
            BindableChildLeaves = new ObservableCollection<DataHubModelPoint>();
        }

        /// <summary>
        /// Replaces any earlier alarm model. The new one receives this model and the domain string.
        /// </summary>
        public DataHubAlarmModel SetAlarmDomain(string domain) {
            AlarmModel = new DataHubAlarmModel(this, domain);
            return AlarmModel;
        }

        /// <summary>
        /// Returns the existing assembly if LookupAssembly finds it; otherwise it makes one and
        /// puts it in TopLevelAssemblies. A non-empty supername throws, but only after a new
        /// assembly has already been added there.
        /// </summary>
        public DataHubAssembly CreateAssembly(string name, string supername) {
            DataHubAssembly assy;
            if ((assy = LookupAssembly(name)) == null) {
                assy = new DataHubAssembly(name, this);
                TopLevelAssemblies.Add(name, assy);
            }
            if (!string.IsNullOrEmpty(supername))
                throw new NotImplementedException("No support for assemblies with superclasses");
            return assy;
        }

        /// <summary>
        /// The assembly must be in AllAssemblies or this throws. An existing attribute of the same
        /// name is reused, so repeating the call returns the same object, and its type may be null
        /// when typeName is unknown.
        /// </summary>
        public DataHubAttribute CreateAttribute(string assemblyName, string attributeName, string typeName) {
            DataHubAssembly assy;
            DataHubAttribute attr;
            DataHubModelType type;

            assy = LookupAssembly(assemblyName);
            type = LookupType(typeName);
            attr = null;
            if (assy == null)
                throw new KeyNotFoundException("Assembly name " + assemblyName + " not found");
            if ((attr = assy.LookupAttribute(attributeName)) == null) {
                attr = new DataHubAttribute(this, attributeName, type);
                assy.AddAttribute(attr);
            }
            return attr;
        }

        /// <summary>
        /// Moves a registered assembly under another one. The child may be attached again to the
        /// same parent but not taken from a different one; after these checks it leaves the top
        /// level and the parent attaches it under instancename.
        /// </summary>
        public DataHubAssembly AddSubAssembly(string parent, string sub, string instancename) {
            DataHubAssembly p = LookupAssembly(parent);
            DataHubAssembly subAssy = LookupAssembly(sub);
            if (p == null)
                throw new KeyNotFoundException("Parent assembly not found");
            if (subAssy == null)
                throw new KeyNotFoundException("Child assembly not found");
            if (subAssy.ParentElement != null) {
                // Casting to object forces a reference comparison, so an overloaded == cannot make
                // two distinct assemblies count as the same parent.
                if (! ((object)subAssy.ParentElement == (object)p))
                    throw new Exception("Subassembly is already a child of another parent");
            }
            TopLevelAssemblies.Remove(subAssy.FullName);
            p.AddSubAssembly(subAssy, instancename);
            return subAssy;
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing; the create methods turn that null
        /// into their own errors.
        /// </summary>
        public DataHubAssembly LookupAssembly(string name) {
            return AllAssemblies.ContainsKey(name) ? AllAssemblies[name] : null;
        }

        public DataHubModelType LookupType(string name) {
            return AllTypes.ContainsKey(name) ? AllTypes[name] : null;
        }

        /// <summary>
        /// Drops a point from the top-level tables and bound lists once it has gained a parent, so
        /// it is no longer shown as a root. Names that are not found are ignored.
        /// </summary>
        public void PointIsReparented(string pointFullName) {
            if (TopLevelAttributes.ContainsKey(pointFullName)) {
                BindableBranchChildren.Remove(TopLevelPoints[pointFullName]);
                TopLevelAttributes.Remove(pointFullName);
            }
            if (TopLevelPoints.ContainsKey(pointFullName)) {
                DataHubModelPoint point = TopLevelPoints[pointFullName];
                BindableBranchChildren.Remove(point);
                TopLevelPoints.Remove(pointFullName);
                BindableChildLeaves.Remove(point);
            }
        }

        /// <summary>
        /// Fetch an instance model point if it exists, or create it if it does not.
        /// The unqualified name is enough to determine whether the point already exists.
        /// (DataHub boilerplate requires providing the whole name, which must be consistent.)
        /// Note: does not create subassembly points.
        /// </summary>
        /// <param name="parent">The parent point, if it exists</param>
        /// <param name="domainName">Normally the root element is "Model" but there are replicate tests</param>
        /// <param name="shortPointName">Name relative to parent, or relative to root if no parent</param>
        /// <returns>Point object that can be reflected back to DataHub</returns>
        public DataHubModelPoint LookupOrCreatePoint(DataHubModelPoint parent, string domainName, string shortPointName) {
            DataHubModelPoint point;
            string name;
            string fullname;

            // Example: parent "Pump1", shortPointName "Speed" and domain "Model" give name
            // "Pump1.Speed" and fullname "Model:Pump1.Speed".
            if (parent != null)
                name = parent.UnqualifiedName + "." + shortPointName;
            else
                name = shortPointName;
            fullname = domainName + ":" + name;

            if (AllPoints.ContainsKey(fullname)) {
                point = AllPoints[fullname];
            } else {
                point = new DataHubModelPoint();
                point.ShortName = shortPointName;
                point.UnqualifiedName = name;
                point.FullName = fullname;
                AllPoints.Add(point.FullName, point);
            }

            // If the point found hangs under a different parent, it is unlinked from that parent's
            // three tables by its unqualified name. Attaching it to the new parent is left to the
            // caller.
            if (point.Parent != null && !((object)point.Parent == (object)parent)) {
                if (point.Parent.Subassemblies.ContainsKey(name))
                    point.Parent.Subassemblies.Remove(name);
                if (point.Parent.Properties.ContainsKey(name))
                    point.Parent.Properties.Remove(name);
                if (point.Parent.Attributes.ContainsKey(name))
                    point.Parent.Attributes.Remove(name);
                point.Parent = null;
            }

            // Root points go in TopLevelPoints. Only roots that are not assemblies become bindable
            // leaves, since the instance command lists assembly roots in BindableBranchChildren.
            if (parent == null) {
                if (!TopLevelPoints.ContainsKey(fullname))
                    TopLevelPoints.Add(fullname, point);
                if (!point.IsAssembly && !BindableChildLeaves.Contains(point))
                    BindableChildLeaves.Add(point);
            }
            return point;
        }

        /// <summary>
        /// Works like CreateAttribute, but the type, access flags and default value arrive as
        /// strings and confidence is parsed from defaultConfidence. Throws if the assembly is not
        /// registered.
        /// </summary>
        public DataHubAttribute CreatePrivateAttribute(string assemblyName, String attributName,
                                                              string variantType, string accessFlags, string defaultValue,
                                                              string defaultConfidence) {
            DataHubAssembly assy;
            DataHubAttribute attr;
            assy = LookupAssembly(assemblyName);
            attr = null;
            string fullName = assemblyName + "." + attributName;
            if (assy == null)
                throw new KeyNotFoundException("Parent assembly not found");
            if ((attr = assy.LookupAttribute(fullName)) == null) {
                int confidence = 100;
                int.TryParse(defaultConfidence, out confidence);
                attr = new DataHubAttribute(this, attributName, variantType, accessFlags, defaultValue, confidence);
                assy.AddAttribute(attr);
            }
            return attr;
        }

        /// <summary>
        /// attributeName must be fully qualified, because it is resolved through
        /// LookupFullyQualifiedAttribute. An existing property of the same name is returned
        /// unchanged, so a repeat's propertyId and defaults are not applied.
        /// </summary>
        public DataHubProperty CreateProperty(string attributeName, int propertyId, string propertyName,
                                                     string variantType, string accessFlags, string defaultValue,
                                                     string defaultConfidence) {
            DataHubProperty attr;
            DataHubAttribute ep;
            ep = LookupFullyQualifiedAttribute(attributeName);
            if (ep == null)
                throw new KeyNotFoundException("Attribute name not defined: " + attributeName);
            if ((attr = ep.LookupProperty(propertyName)) == null) {
                int confidence = 100;
                int.TryParse(defaultConfidence, out confidence);
                attr = new DataHubProperty(this, propertyName, variantType, accessFlags, defaultValue, confidence, propertyId);
                ep.AddProperty(attr);
            }
            return attr;
        }

        /// <summary>
        /// Finds an assembly, attribute or property by its fully qualified name.
        /// </summary>
        /// <param name="name">fully qualified name of an assembly or attribute</param>
        private DataHubModelElement LookupFullyQualifiedElement(string name) {
            // Searches in order: assembly names, then top-level attributes, then each assembly
            // whose full name is a dotted prefix of name, looking in its attributes, its
            // properties and then each attribute's properties. Example: "Pump.Speed.Max" is
            // searched under assembly "Pump".
            DataHubModelElement elt = null;
            if (AllAssemblies.ContainsKey(name)) {
                elt = AllAssemblies[name];
            } else if (TopLevelAttributes.ContainsKey(name)) {
                elt = TopLevelAttributes[name];
            } else {
                foreach (DataHubAssembly a in AllAssemblies.Values) {
                    // The '.' check keeps assembly "Pump" from matching "Pumping.Rate".
                    if (name.StartsWith(a.FullName) && (name[a.FullName.Length] == '.')) {
                        if (a.Attributes.ContainsKey(name))
                            elt = a.Attributes[name];
                        else if (a.Properties.ContainsKey(name))
                            elt = a.Properties[name];
                        else {
                            foreach (DataHubAttribute e in a.Attributes.Values) {
                                if (e.Properties.ContainsKey(name)) {
                                    elt = e.Properties[name];
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return elt;
        }

        /// <summary>
        /// Returns null when the name is unknown, or when it names an assembly or property rather
        /// than an attribute.
        /// </summary>
        public DataHubAttribute LookupFullyQualifiedAttribute(string name) {
            return LookupFullyQualifiedElement(name) as DataHubAttribute;
        }

        /// <summary>
        /// The assembly builds the point tree itself, with no parent, under DomainName. Returns
        /// null when the assembly is not registered.
        /// </summary>
        public DataHubModelPoint InstantiateAssembly(string assemblyName, string rootPointName) {
            DataHubAssembly assy = LookupAssembly(assemblyName);
            if (assy == null)
                return null;
            DataHubModelPoint point = assy.Instantiate(null, DomainName, rootPointName);
            return point;
        }

        /// <summary>
        /// args[0] is the verb, matched ignoring case. args[1] must equal DomainName exactly, or
        /// the command is ignored and false is returned. Returns true for handled verbs and false
        /// for unknown ones; too few arguments raise IndexOutOfRangeException.
        /// </summary>
        public bool ProcessCommand(params string[] args) {
            bool doit = false;
            if (!args[1].Equals(DomainName, StringComparison.InvariantCulture))
                return doit;
            doit = true;
            if (args[0].Equals("assembly", StringComparison.InvariantCultureIgnoreCase)) {
                // args[3] is the optional superclass name, and a present value makes
                // CreateAssembly throw.
                DataHubAssembly newAssy = CreateAssembly(args[2], args.Length > 3 ? args[3] : null);
                // Registering here is what makes the assembly visible to LookupAssembly for later
                // commands.
                if (AllAssemblies.ContainsKey(newAssy.Name))
                    AllAssemblies[newAssy.Name] = newAssy;
                else
                    AllAssemblies.Add(newAssy.FullName, newAssy);
            } else if (args[0].Equals("subassembly", StringComparison.InvariantCultureIgnoreCase)) {
                // Arguments are the parent name, the child name and the instance name, in that
                // order.
                AddSubAssembly(args[2], args[3], args[4]);
            } else if (args[0].Equals("private_attribute", StringComparison.InvariantCultureIgnoreCase)) {
                CreatePrivateAttribute(args[2], args[3], args[4], args[5], args[6], args[7]);
            } else if (args[0].Equals("property", StringComparison.InvariantCultureIgnoreCase)) {
                int propertyId = -1;
                // args[3] carries the numeric id, and args[2] is the fully qualified attribute
                // name.
                int.TryParse(args[3], out propertyId);
                CreateProperty(args[2], propertyId, args[4], args[5], args[6], args[7], args[8]);
            } else if (args[0].Equals("instance", StringComparison.InvariantCultureIgnoreCase)) {
                // Example: "instance Model Pump1 PumpType" gives args[2] = "Pump1" as the root
                // point name and args[3] = "PumpType" as the assembly.
                DataHubModelPoint point = InstantiateAssembly(args[3], args[2]);
                if (point != null) {
                    // A repeated instance replaces the stored entry but is not added to
                    // BindableBranchChildren again.
                    // LookupOrCreatePoint has already stored a root point under its full name.
                    TopLevelPoints[point.FullName] = point;
                    if (!BindableBranchChildren.Contains(point))
                        BindableBranchChildren.Add(point);
                    RecordInstance(point);
                }
            } else {
                doit = false;
            }
            return doit;
        }

        private void RecordInstance(DataHubModelPoint point) {
        }
    }
}
