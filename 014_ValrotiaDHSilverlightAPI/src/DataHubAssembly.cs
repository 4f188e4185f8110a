/*
 * Expands an assembly definition into points: it looks up or creates a point, binds it to this
 * element, hangs it under the parent point or drops it from the root leaves, then builds its
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
	public class DataHubAssembly : DataHubModelElement
	{ 
		public override Boolean IsAssembly { get { return true; } }

		public DataHubAssembly(String name, DataHubModel parentModel) : base(parentModel, name)
		{
		}

		public override DataHubModelPoint Instantiate(DataHubModelPoint parent, String domainName, String pointName)
		{

			DataHubModelPoint newmp;

			newmp = ParentModel.LookupOrCreatePoint(parent, domainName, pointName);
			newmp.ModelElement = this;

			// We are the parent, to our sub assemblies, attributes and properties
			if (parent != null)
				parent.AddSubassembly(newmp);

			// Remove it from the root model...
			else
				ParentModel.BindableChildLeaves.Remove(newmp);

			// Sub-assemblies come back through this same method with newmp as a non-null parent,
			// so the whole subtree is built depth first.
			InstantiateSubassemblies(newmp, domainName);
			InstantiateAttributes(newmp, domainName);
			InstantiateProperties(newmp, domainName);

			return newmp;
		}
	}
}
