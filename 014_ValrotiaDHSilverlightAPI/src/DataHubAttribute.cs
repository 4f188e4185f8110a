using System;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
	// DataHubModel Attributes -- note that each Attribute can have an expansive
	// set of sub-Attributes and sub-Properties -- so there is a degree of recursiveness 
	// here. 

	public class DataHubAttribute : DataHubModelElement
	{
		public override Boolean IsAttribute { get { return true; } }
		public override Boolean IsAttributeOrProperty { get { return true; } }

		// Each attribute can have a type -- but this is optional, (and frankly..
		// there has never been an example of it -- so this is mainly here in
		// preparation for migrating this model to native code. It will be null
		// for most attributes
		public DataHubModelType AttributeType { get; set; } 

		public DataHubAttribute(DataHubModel parentModel, String name, DataHubModelType type) : base(parentModel, name)
		{
			_AccessType = DataHubModelPoint.AccessType.READWRITE;
			_Confidence = 100;
			AttributeType = type;
		}

		/// <summary>
		/// The access is a name (READ, WRITE, READWRITE) or its number; anything else reads and
		/// writes.
		/// </summary>
		public DataHubAttribute(DataHubModel parentModel, String name, String variantType, String accessType,
			String defaultValue, Int32 confidence) : this(parentModel, name, null)
		{
			DataHubModelPoint.AccessType access;
			_AccessType = Enum.TryParse(accessType, true, out access) ? access : DataHubModelPoint.AccessType.READWRITE;
			_VariantType = variantType;
			_DefaultValueString = defaultValue;
			_Confidence = confidence;
		}
		public DataHubModelPoint.AccessType AccessType	// Defaults to ReadWrite
		{
			// When a type is set, every access passes through to it and the local backing field is
			// ignored; setting a type hides any values stored earlier.
			get { return AttributeType != null ? AttributeType.AccessType : _AccessType; }
			set 
			{ 
				if (AttributeType == null)
					_AccessType = value; 
				else 
					AttributeType.AccessType = value; 
			}
		}

		public Int32 Confidence
		{
			get { return AttributeType != null ? AttributeType.Confidence : _Confidence; }
			set
			{
				if (AttributeType != null)
					AttributeType.Confidence = value;
				else
					_Confidence = value;
			}
		}

		public String DefaultValueString
		{
			get { return AttributeType != null ? AttributeType.DefaultValueString : _DefaultValueString; }
			set
			{
				if (AttributeType != null)
					AttributeType.DefaultValueString = value;
				else
					_DefaultValueString = value;
			}
		}

		public String VariantType	// short, int, float, double, bool, string, etc...
		{
			get { return AttributeType != null ? AttributeType.VariantType : _VariantType; }
			set
			{
				if (AttributeType != null)
					AttributeType.VariantType = value;
				else
					_VariantType = value;
			}
		}
	 
		// Instantiate the instance -- this should not be used for Assemblies,
		// as an Instantiate will come in from their subassemblies and
		// Attributes through the base implementation

		public override DataHubModelPoint Instantiate(DataHubModelPoint parent, String domainName, String pointName)
		{
			DataHubModelPoint newmp;

			newmp = ParentModel.LookupOrCreatePoint(parent, domainName, pointName);
			// Unlike assemblies, a null parent is not handled here: AddAttribute is called on
			// parent unconditionally.
			ParentModel.PointIsReparented(newmp.FullName);
			newmp.ModelElement = this;

			// Add it to their attributes
			parent.AddAttribute(newmp);

			// Its sub-attributes and properties are turned into points below it.
			InstantiateAttributes(newmp, domainName);
			InstantiateProperties(newmp, domainName);

			return newmp;
		}
		private DataHubModelPoint.AccessType _AccessType;
		private Int32 _Confidence;
		private String _DefaultValueString;
		public String _VariantType;
	}
}
