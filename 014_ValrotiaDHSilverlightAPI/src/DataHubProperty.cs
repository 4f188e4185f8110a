/*
 * Leaf attribute with an integer id that reports itself as a property, not an attribute;
 * instantiating it binds a looked-up or created point and adds it to the parent point's
 * properties, creating no child points.
 */
using System;

namespace Valrotia.DHSilverlightAPI
{
	public class DataHubProperty : DataHubAttribute
	{
		// Each attribute has one or more fixed properties
		public int PropertyId;

		public DataHubProperty(DataHubModel parentModel, String name, String variantType, String accessType,
			String defaultValue, Int32 confidence, int propertyId)
			: base(parentModel, name, variantType, accessType, defaultValue, confidence)
		{
			PropertyId = propertyId;
		}

		public override Boolean IsProperty { get { return true; } }
		/// <summary>
		/// Returns false even though the class derives from DataHubAttribute; only
		/// IsAttributeOrProperty covers both.
		/// </summary>
		public override Boolean IsAttribute { get { return false; } }
		public override Boolean IsAttributeOrProperty { get { return true; } }

		public override DataHubModelPoint Instantiate(DataHubModelPoint parent, String domainName, String pointName)
		{
			DataHubModelPoint newmp;

			newmp = ParentModel.LookupOrCreatePoint(parent, domainName, pointName);
			newmp.ModelElement = this;

			// Add it to the properties collection
			parent.AddProperty(newmp);

			return newmp;
		}
	}
}
