/*
 * Base node of a definition tree, with keyed maps of sub-assemblies, attributes and properties
 * mirrored by two observable collections for binding. The Add methods detach a child from its
 * previous owner, key it by full name, skip duplicates and set its ParentElement. Instantiate is
 * replaced by subclasses, and the Instantiate helpers walk each map and call each child's
 * Instantiate with its InstanceName as the point name, so a tree of definitions becomes a tree of
 * points.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Net.Sockets;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Browser;
using System.Xml.Linq;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
	//
	// Represents data from a Galaxy
	//

	public class DataHubModelElement : INotifyPropertyChanged
	{
		#region Constructor

		public DataHubModelElement(DataHubModel parentModel, String name)
		{
			ParentModel = parentModel;
			Name = name;
			// FullName starts as the bare name; AddAttribute and AddProperty later rewrite it as
			// the parent's FullName, a dot and Name, while AddSubAssembly leaves it unchanged.
			FullName = name;
			Subassemblies = new Dictionary<String, DataHubAssembly>();
			Attributes = new Dictionary<String, DataHubAttribute>();
			Properties = new Dictionary<String, DataHubProperty>();
			BindableBranchChildren = new ObservableCollection<DataHubModelElement>();
			BindableLeafChildren = new ObservableCollection<DataHubModelElement>();
		}

		#endregion

		#region Model data

		public String Name { get; set; }
		public String FullName { get; set; }

		// If we are server for gobjects, this is our local instance name
		// Used in PropertyChange notification
		public String InstanceName {
			get { return _InstanceName; }
			// Raises PropertyChanged on every set, even when the value is the same.
			set { _InstanceName = value; NotifyChange("InstanceName"); }
		}
		private String _InstanceName = null;

		public DataHubModel ParentModel { get; private set; }

		/// <summary>
		/// Set by the Add methods and read by them to detach the child from its previous owner.
		/// </summary>
		public DataHubModelElement ParentElement { get; set; }


		public Dictionary<String, DataHubAssembly> Subassemblies { get; set; }
		public Dictionary<String, DataHubAttribute> Attributes { get; set; }
		public Dictionary<String, DataHubProperty> Properties { get; set; }

		public virtual Boolean IsAssembly { get { return false; } }
		public virtual Boolean IsAttribute { get { return false; } }
		public virtual Boolean IsProperty { get { return false; } }
		public virtual Boolean IsAttributeOrProperty { get { return false; } }
		public virtual Boolean IsModelType { get { return false; } }



		#endregion

		#region INotify support

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Branch children track Subassemblies; leaf children track both Attributes and Properties.
		/// The Add methods change each collection together with its dictionary.
		/// </summary>
		public ObservableCollection<DataHubModelElement> BindableBranchChildren;
		public ObservableCollection<DataHubModelElement> BindableLeafChildren;

		private void NotifyChange(String property)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(property));
		}
		private void Error(String message)
		{
			throw new Exception(message);
		}

		#endregion

		#region Lookup


		/// <summary>
		/// Returns null instead of throwing for a missing key; the Add methods pass full names as
		/// the key.
		/// </summary>
		public DataHubAssembly LookupAssembly(String name)
		{
			if (!Subassemblies.ContainsKey(name))
				return null;
			else
				return Subassemblies[name];
		}
		public DataHubAttribute LookupAttribute(String name)
		{
			if (!Attributes.ContainsKey(name))
				return null;
			else
				return Attributes[name];
		}

		public DataHubProperty LookupProperty(String name)
		{
			if (!Properties.ContainsKey(name))
				return null;
			else
				return Properties[name];
		}
		public DataHubModelElement LookupAssemblyOrAttribute(String name)
		{
			// If an assembly and an attribute share a name, the assembly is returned.
			DataHubModelElement it = LookupAssembly(name);
			if (it == null)
				it = LookupAttribute(name);
			return it;
		}


		// Model example:
		//    Root
		//	     Equipment
		//          Position.XVelocity
 
		// A Position GalaxyAssembly has Subassemblies/Attributes,
		// Properties is typically empty

		// An Attribute or Property is an example of a "leaf"

		public DataHubAssembly AddSubAssembly(DataHubAssembly sub, String instancename)
		{

			// De-parent if necessary
			if (sub.ParentElement != null && sub.ParentElement != this)
			{
				// The old owner stored the sub under this FullName, which AddSubAssembly never
				// changes, so the removal finds it.
				sub.ParentElement.Subassemblies.Remove(sub.FullName);
				sub.ParentElement.BindableBranchChildren.Remove(sub);
			}

			// Add it to the subassembly dictionary if needed, with its optional instance name
			if (LookupAssembly(sub.FullName) == null)
			{
				Subassemblies.Add(sub.FullName, sub);
				BindableBranchChildren.Add(sub);
				// Adding the same sub again with "A" first and "B" second leaves InstanceName "A",
				// because this block only runs on first insertion; ParentElement is updated either
				// way.
				sub.InstanceName = instancename;
			}

			// Set the parent element
			sub.ParentElement = this;

			return sub;
		}
		public DataHubAttribute AddAttribute(DataHubAttribute attr)
		{

			// De-parent if necessary
			if (attr.ParentElement != null && attr.ParentElement != this)
			{
				// Removal runs before FullName is rewritten below, because the old owner keyed it
				// by the old full name.
				attr.ParentElement.Attributes.Remove(attr.FullName);
				attr.ParentElement.BindableLeafChildren.Remove(attr);
			}

			// set our full name
			attr.FullName = FullName + "." + attr.Name;
			
			// If its already there, we are done...
			if (LookupAttribute(attr.FullName) == null)
			{
				// With parent FullName "Equipment" and Name "Position", the key is
				// "Equipment.Position"; a second add finds it and skips, so neither collection
				// gets a duplicate.
				Attributes.Add(attr.FullName, attr);	// Leaves are a dictionary
				BindableLeafChildren.Add(attr);
			}

			attr.ParentElement = this;
			return attr;
		}
		public DataHubProperty AddProperty(DataHubProperty prop)
		{

			// De-parent if necessary
			if (prop.ParentElement != null && prop.ParentElement != this)
			{
				// Uses the old FullName, as for attributes, before it is rebuilt from this
				// element's name.
				prop.ParentElement.Properties.Remove(prop.FullName);
				prop.ParentElement.BindableLeafChildren.Remove(prop);
			}

			// set our full name
			prop.FullName = FullName + "." + prop.Name;

			// If its already there, we are done...
			if (LookupProperty(prop.FullName) == null)
			{
				// Properties and attributes have separate dictionaries, so one key can sit in
				// both, and both then appear in BindableLeafChildren.
				Properties.Add(prop.FullName, prop);	// Leaves are a dictionary
				BindableLeafChildren.Add(prop);
			}

			prop.ParentElement = this;
			return prop;
		}

		#endregion

		#region Instantiation

		public virtual DataHubModelPoint Instantiate(DataHubModelPoint parent, String domainName, String pointName)
		{
			// Only subclasses can produce points; calling this on a plain element fails.
			throw new InvalidOperationException("Cannot instantiate a generic alarmModel type");
		}
		public void InstantiateSubassemblies(DataHubModelPoint parent, String domainName)
		{
			foreach (DataHubAssembly da in Subassemblies.Values)
			{
				// Each sub-assembly's InstanceName becomes its point name, in dictionary
				// enumeration order.
				da.Instantiate(parent, domainName, da.InstanceName);
			}
		}
		public void InstantiateAttributes(DataHubModelPoint parent, String domainName)
		{
			foreach (DataHubAttribute a in Attributes.Values)
			{
				// Attribute instantiation calls AddAttribute on the parent point, so parent must
				// not be null here.
				a.Instantiate(parent, domainName, a.InstanceName);
			}
		}
		public void InstantiateProperties(DataHubModelPoint parent, String domainName)
		{
			foreach (DataHubProperty a in Properties.Values)
			{
				a.Instantiate(parent, domainName, a.InstanceName);
			}
		}
		#endregion
	}

}
