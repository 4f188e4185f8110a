/*
 * Attribute subtype that reports IsModelType; its constructor only forwards to the attribute
 * constructor, so access parsing and defaults work unchanged.
 */
using System;

namespace Valrotia.DHSilverlightAPI
{
	// Holds information about a data attribute

	public class DataHubModelType : DataHubAttribute
	{
		public override Boolean IsModelType { get { return true; } }

		public DataHubModelType(DataHubModel parentModel, String name, String variantType, 
			String accessType, String defaultValue, Int32 confidence) :
				base(parentModel, name, variantType, accessType, defaultValue, confidence)
		{
		}
	}
}
