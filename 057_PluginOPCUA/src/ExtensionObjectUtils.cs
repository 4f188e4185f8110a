/*
 * Helpers that read an OPC UA server's data type schema for structured values and convert field
 * values between text and .NET types. GetDataTypeSchema walks from a data type node to its
 * encodings, its data description and its data dictionary, and caches the name and reference ids
 * per node id on the instance. FindTypeDescription builds on it to pick the matching binary schema
 * type description. XmlExtensionObject turns an ExtensionObject plus its type description into XML
 * and back, and ConvertValueEx uses it to render values as text. The static conversion methods map
 * one shared set of lowercase type names, the same set IsStandardType accepts, to parsed values,
 * UA built-in types, .NET types and defaults. CheckOptionSet browses the server for a structure's
 * OptionSetValues.
 */
using System;
using System.IO;
using System.Collections.Generic;
// UA Namespaces
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Schema.Binary;
using OPCUA = Opc.Ua.Configuration;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin_OPCUA
{
	/// <summary>
	/// Contain utility methods for extension objects.
	/// </summary>
	public class ExtensionObjectUtils
	{
		/// <summary>
		/// Contain the type of schema
		/// </summary>
		public System.Object DataTypeSchema { get; private set; }
		/// <summary>
		/// Set only by GetDataTypeSchema when a dictionary is found: Binary for a TypeDictionary
		/// schema and Xml for an XmlSchema. For any other schema object it keeps its previous
		/// value.
		/// </summary>
		public EncodingType DataTypeSchemaType { get; private set; }
		/// <summary>
		/// Read-only access to the per-instance helper created with the field initializer, so it is
		/// never null.
		/// </summary>
		public UaValueContainer.UaValueContainerHelper ValueContainer { get { return m_valueContainer;} }
		
		/// <summary>
		/// Retrieve the schema a DataType.
		/// </summary>
		public bool GetDataTypeSchema(Session session, ExpandedNodeId nodeId, out string dataTypeName, out List<NodeId> refIds)
		{
			// The result is true only when a data description was found, or when the node id was
			// already in the cache.
			bool retval = false;
			dataTypeName = "";
			refIds = null;
			
			string nodeIdStr = nodeId.ToString();
			// The cache is keyed by the node id's string form. A hit returns only the name and
			// reference ids. DataTypeSchema and DataTypeSchemaType then keep whatever an earlier
			// lookup on this instance left in them.
			if(m_dataTypeSchemaReferences.ContainsKey(nodeIdStr))
			{
				dataTypeName = m_dataTypeSchemaReferences[nodeIdStr].dataTypeName;
				refIds = m_dataTypeSchemaReferences[nodeIdStr].references;
				return retval = true;
			}
			
			refIds = new List<NodeId>();
			// Absolute ids carry a namespace URI and are resolved against the session's namespace
			// table; other ids are cast directly. The same pattern recurs before each server call
			// in this class.
			ReferenceDescriptionCollection availableEncodings = session.ReadAvailableEncodings(nodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(nodeId, session.NamespaceUris) : (NodeId)nodeId);
			ReferenceDescription binaryEncoding = null;
			// Each encoding id is collected. The selected encoding is the first one whose display
			// name ends with "Binary"; if none does, it is the last one listed. For example, with
			// encodings named "Default XML" and "Default Binary", the loop ends holding "Default
			// Binary".
			foreach (ReferenceDescription a in availableEncodings)
			{
				refIds.Add(a.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(a.NodeId, session.NamespaceUris) : (NodeId)a.NodeId);
				if (binaryEncoding != null && binaryEncoding.DisplayName.Text.EndsWith("Binary"))
					break;
				
				binaryEncoding = a;
			}
			
			// no schema available.
			if (binaryEncoding == null)
			{
				// With no encodings at all, the method returns false, and refIds is an empty list
				// rather than null.
				return retval;
			}
			
			ReferenceDescription description = session.FindDataDescription(binaryEncoding.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(binaryEncoding.NodeId, session.NamespaceUris) : (NodeId)binaryEncoding.NodeId);
			refIds.Add(description.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(description.NodeId, session.NamespaceUris) : (NodeId)description.NodeId);
			if (description != null)
			{
				// Concatenating with an empty string turns the LocalizedText display name into
				// plain text. FindTypeDescription later uses this text as the key for its lookup.
				dataTypeName = "" + description.DisplayName;
				DataDictionary dictionary = session.FindDataDictionary(description.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(description.NodeId, session.NamespaceUris) : (NodeId)description.NodeId);
				if (dictionary != null)
				{
					refIds.Add(dictionary.DictionaryId);
					// The schema object's runtime type decides DataTypeSchemaType below. It is
					// stored on the instance, so callers read it right after this method returns.
					DataTypeSchema = dictionary.GetSchemaObject();
					if (DataTypeSchema is Opc.Ua.Schema.Binary.TypeDictionary)
						DataTypeSchemaType = EncodingType.Binary;
					if (DataTypeSchema is System.Xml.Schema.XmlSchema)
						DataTypeSchemaType = EncodingType.Xml;
				}
				
				retval = true;
				// Only successful lookups are cached. Dictionary.Add throws if the key exists, but
				// the early return above prevents a second insert for the same node id.
				m_dataTypeSchemaReferences.Add(nodeIdStr, new ExtensionObjectUtils.SchemaInfo(dataTypeName, refIds));
			}

			return retval;
		}
		
		/// <summary>
		/// Check a type, which is Standard or not.
		/// </summary>
		/// <param name="typeName"></param>
		/// <returns></returns>
		public static bool IsStandardType(string typeName) {
			// The check ignores case, so "Int32" and "INT32" both match. A null typeName throws
			// from ToLowerInvariant.
			bool retval = false;
			string key = typeName.ToLowerInvariant();
			switch (key) {
				case "bit":
				case "boolean":
				case "sbyte":
				case "byte":
				case "int16":
				case "uint16":
				case "int32":
				case "uint32":
				case "int64":
				case "uint64":
				case "float":
				case "double":
				case "char":
				case "widechar":
				case "string":
				case "chararray":
				case "widestring":
				case "widechararray":
				case "datetime":
				case "bytestring":
				case "guid":
					retval = true;
					break;
			}
			return retval;
		}
		
		/// <summary>
		/// convert the string to FieldValue object
		/// </summary>
		/// <param name="valueStr"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static IList<FieldValue> ToFieldValue(string valueStr, ClientPoint point)
		{
			// An empty or null input yields null, not an empty list, so callers must handle both.
			if (string.IsNullOrEmpty(valueStr)) return null;
			List<FieldValue> fVals = new List<FieldValue>();
			// Input is a comma-separated list of name=value pairs. A value cannot itself contain a
			// comma, because it would be split into a separate entry.
			string[] inputValues = valueStr.Split(new string[]{","}, StringSplitOptions.None);
			
			for (int i = 0; i < inputValues.Length; i++)
				if (inputValues[i].Contains("=")) {
					int index = inputValues[i].IndexOf("=");
					// Only the first '=' separates name from value. For example, "A=1,B=x=y" gives
					// A with "1" and B with "x=y". An entry such as "=5" has the '=' at index 0
					// and is skipped.
					if (index > 0) {
						string name = inputValues[i].Substring(0, index);
						index++;
						string value = inputValues[i].Substring(index, inputValues[i].Length - index);
						// point.TypeDescription must be a StructuredType, or the cast throws. A
						// name that matches no field passes a null FieldType to the FieldValue
						// constructor.
						FieldValue fValue = new FieldValue(GetFieldType(name, ((StructuredType) point.TypeDescription).Field));
						// The value is stored as raw text; ConvertFieldValue turns it into the
						// field's native type.
						fValue.Value = value;
						fVals.Add(fValue);
					}
				}
			return fVals;
		}
		
		/// <summary>
		/// Find field type from field types.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="fieldTypes"></param>
		/// <returns></returns>
		public static FieldType GetFieldType(string name, FieldType[] fieldTypes)
		{
			FieldType fType = null;
			// The whole array is scanned, so on duplicate names the last match wins. The
			// comparison is case-sensitive, and the result is null when nothing matches.
			foreach (FieldType item in fieldTypes)
				if (item.Name == name)
					fType = item;
			return fType;
		}
		
		/// <summary>
		/// Convert extension object to string.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="obj"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static object ConvertValueEx(Session session, ExtensionObject obj, TypeDescription type)
		{
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			try {
				// Structured and enumerated types are rendered as the full XML of an
				// XmlExtensionObject. Any other type produces a fragment starting with
				// Type="Binary"> followed by the hex of the body, which must be a byte array.
				if ((type is StructuredType) || (type is EnumeratedType)) {
					string xmlExtension = new XmlExtensionObject { TypeDescription = type, ExtensionObject = obj }.EncodeToXml(session);
					text.Append(xmlExtension);
				} else {
					text.Append("Type=\"" + "Binary" + "\"");
					text.Append(">");
					text.Append(Utils.ToHexString((byte[])obj.Body));
				}
			} catch(Exception ex) {
				// On failure the exception message is appended to any text built so far. Callers
				// therefore always get a string and cannot tell an error from a value.
				text.Append(ex.Message);
			}
			
			return text.ToString();
		}
		
		/// <summary>
		/// Find the type description of a DataType in the schema of the server.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="nodeId"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool FindTypeDescription(Session session, NodeId nodeId, out TypeDescription type)
		{
			// A new instance is used for each call, so its schema cache starts empty here.
			ExtensionObjectUtils extensionObjectUI = new ExtensionObjectUtils();
			string dataTypeName = null;
			Dictionary<string, TypeDescription> selectedTypes = new Dictionary<string, TypeDescription>();
			type = null;
			
			// A missing or disposed session, or a null node id, returns false without touching the
			// server.
			if (session == null || session.Disposed || Opc.Ua.NodeId.IsNull(nodeId))			{
				return false;
			}
			
			try {
				List<NodeId> refIds = null;
				if (extensionObjectUI.GetDataTypeSchema(session, nodeId, out dataTypeName, out refIds))				{
					// Only binary TypeDictionary schemas are searched. For an XML schema,
					// selectedTypes stays empty and the method returns false.
					if(extensionObjectUI.DataTypeSchemaType == EncodingType.Binary) {
						Opc.Ua.Schema.Binary.TypeDictionary schema = extensionObjectUI.DataTypeSchema as Opc.Ua.Schema.Binary.TypeDictionary;
						if(schema != null) {
							foreach(Opc.Ua.Schema.Binary.TypeDescription typeDesc in schema.Items)
							{
								// Unnamed items are skipped, and the first item with a given name
								// wins over later duplicates.
								if(!String.IsNullOrEmpty(typeDesc.Name) && !selectedTypes.ContainsKey(typeDesc.Name))
									selectedTypes[typeDesc.Name] = typeDesc;
							}
						}
					}
					// The lookup key is the display name of the data description found by
					// GetDataTypeSchema. The match therefore relies on that display name equal to
					// the schema item's Name.
					if(selectedTypes.ContainsKey(dataTypeName)) {
						type = selectedTypes[dataTypeName];						
						return true;
					}
				}
			}
			catch (Exception e)
			{
				// Service errors are turned into a status-based message through OpcUaUtils. The
				// error is only traced at level 4, and the method falls through to return false.
				ServiceResultException sre = e as ServiceResultException;
				string localizedText = e.Message;
				if (sre != null)
				{
					localizedText = OpcUaUtils.GetErrorMessage( sre.StatusCode, sre.Message);
				}
				
				Utils.Trace(4, "UA Client: The data schema information could not be retrieved. Endpoint='{0}', NodeId='{1}': {2}", session.ConfiguredEndpoint.EndpointUrl.ToString(), nodeId.ToString(), localizedText);
			}
			
			return false;
		}
		
		/// <summary>
		/// Xml for an extension object.
		/// </summary>
		[Serializable]
		[System.Xml.Serialization.XmlRoot]
		public class XmlExtensionObject
		{
			/// <summary>
			/// FieldValues is excluded from XML serialization, so it is initialised here to keep it
			/// non-null after construction.
			/// </summary>
			public XmlExtensionObject()
			{
				FieldValues = new List<FieldValue>();
			}
			
			/// <summary>
			/// decode the extension object.
			/// </summary>
			/// <param name="session"></param>
			/// <param name="xml"></param>
			/// <returns></returns>
			public static XmlExtensionObject DecodeFromXml(Session session, string xml) {
				XmlExtensionObject extensionObj = null;
				// Only text beginning with the serializer's root element is decoded; anything else
				// returns null. EncodeToXml strips the XML declaration, so its output passes this
				// check.
				if (xml.StartsWith("<XmlExtensionObject")) {
					System.IO.MemoryStream memory = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml));
					XmlSerializer serialization = new XmlSerializer(typeof(XmlExtensionObject));
					extensionObj = (XmlExtensionObject) serialization.Deserialize(memory);
					// After deserialization, FieldValues is rebuilt from the ExtensionObject using
					// the type description cast to StructuredType. That cast yields null for other
					// description types.
					extensionObj.FieldValues = new List<FieldValue>(ExDecoder.Decode(session, extensionObj.TypeDescription as StructuredType, extensionObj.ExtensionObject));
				}
				return extensionObj;
			}
			
			
			/// <summary>
			/// encode to xml.
			/// </summary>
			/// <param name="session"></param>
			/// <returns></returns>
			public string EncodeToXml(Session session) {
				Type typeExt = this.GetType();
				System.IO.MemoryStream memory = new System.IO.MemoryStream();
				// The serializer is built from the runtime type, so a derived class would
				// serialize its own extra members as well.
				XmlSerializer serialization = new XmlSerializer(typeExt);
				System.IO.StreamWriter writer = new System.IO.StreamWriter(memory);
				serialization.Serialize(writer, this);
				byte[] mem = new byte[memory.Length];
				// The stream is rewound to the start before copying its whole content into a byte
				// array and decoding it as UTF-8.
				memory.Position = 0;
				memory.Read(mem, 0, (int)memory.Length);
				string strXML = System.Text.Encoding.UTF8.GetString(mem);
				writer.Close();
				// The pattern removes a leading processing instruction such as <?xml version="1.0"
				// encoding="utf-8"?> together with the spaces and line breaks that follow it. The
				// returned text then starts directly with the root element.
				strXML = System.Text.RegularExpressions.Regex.Replace(strXML, @"<\?[^\?]+\?>[ \t\n\r]*", "");
				return strXML;
			}
			
			/// <summary>
			/// The extenstion object to display.
			/// </summary>
			[System.Xml.Serialization.XmlIgnore()]
			public List<FieldValue> FieldValues;
			
			[System.Xml.Serialization.XmlElement]
			public ExtensionObject ExtensionObject;
			
			[System.Xml.Serialization.XmlElement]
			public TypeDescription TypeDescription;
		}
		
		#region Value conversion
		/// <summary>
		/// Convert a value to the native type of the field.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public static object ConvertFieldValue(FieldValue item, object value) {
			// The input is returned unchanged when the type name is not handled, when the value is
			// null, or when parsing fails.
			object retValue = value;
			if (value == null)
				return retValue;
			try {
				// item.TypeName.Name selects the conversion, ignoring case. A null TypeName throws
				// here and is swallowed by the outer catch, so value comes back unchanged.
				switch (item.TypeName.Name.ToLowerInvariant()) {
					case "boolean":
						bool _bool;
						if (!Boolean.TryParse(value.ToString(), out _bool))
						{
							{
								int bit = 0;
								if (int.TryParse(value.ToString(), out bit))
								{
									// A numeric text counts as true only when it equals 1. For
									// example, "1" gives true, while "0" and "2" both give false.
									retValue = (bit == 1) ? true : false;
								}
								else 
								{
									if (!string.IsNullOrEmpty(value.ToString()))
										throw new ServiceResultException("Could not convert to Boolean type. Please check whether it is valid range(\"1\" or \"0\" or \"false\" or \"true\").");
								}
							}
						} else retValue = _bool;
						break;
					case "sbyte":
					{
						SByte thing;
						// The integer and floating cases use TryParse with the current culture.
						// For example, "300" does not fit SByte or Byte, so it follows the failure
						// path and the original value is returned.
						if (!SByte.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to SByte type. Please check whether it is valid range(" + SByte.MinValue + ":" + SByte.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "byte":
					case "bit":
					{
						Byte thing;
						if (!Byte.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to Byte type. Please check whether it is valid range(" + Byte.MinValue + ":" + Byte.MaxValue + ").");
						}
						else  retValue = thing;
					}
						break;
					case "int16":
					{
						Int16 thing;
						if (!Int16.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to Int16 type. Please check whether it is valid range(" + Int16.MinValue + ":" + Int16.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "uint16":
					{
						UInt16 thing;
						if (!UInt16.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to UInt16 type. Please check whether it is valid range(" + UInt16.MinValue + ":" + UInt16.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "int32":
					{
						Int32 thing;
						if (!Int32.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to UInt16 type. Please check whether it is valid range(" + Int32.MinValue + ":" + Int32.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "uint32":
					{
						UInt32 thing;
						if (!UInt32.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to UInt32 type. Please check whether it is valid range(" + UInt32.MinValue + ":" + UInt32.MaxValue + ").");
						}
						else  retValue = thing;
					}
						break;
					case "int64":
					{
						Int64 thing;
						if (!Int64.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to Int64 type. Please check whether it is valid range(" + Int64.MinValue + ":" + Int64.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "uint64":
					{
						UInt64 thing;
						if (!UInt64.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to UInt64 type. Please check whether it is valid range(" + UInt64.MinValue + ":" + UInt64.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "float":
					{
						System.Single thing;
						if (!float.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to float type. Please check whether it is valid range(" + System.Single.MinValue + ":" + System.Single.MaxValue + ").");
						}
						else retValue = thing;
					}
						break;
					case "double":
					{
						System.Double thing;
						if (!double.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to double type. Please check whether it is valid range(" + System.Double.MinValue + ":" + System.Double.MaxValue + ").");
						}
						else  retValue = thing;
					}
						break;
					case "char":
					case "widechar":
						// Only the first character is kept, so "abc" becomes 'a'. An empty string
						// stays an empty string rather than becoming a char.
						if (value.ToString() != string.Empty) retValue = value.ToString()[0];
						break;
					case "string":
						if (value.ToString() != string.Empty) retValue = value.ToString();
						break;
					// These types keep the value exactly as given.
					case "chararray":
					case "widestring":
					case "widechararray":
						break;
					case "datetime":
					{
						DateTime thing;
						double dateTimeVal = 0;
						// Date text is tried first. Failing that, a plain number such as "1.5" is
						// read as an OLE Automation date, meaning days plus a fraction of a day
						// from that format's base date.
						if (DateTime.TryParse(value.ToString(), out thing))
							retValue = thing;
						else if (double.TryParse(value.ToString(), out dateTimeVal))
							retValue = DateTime.FromOADate(dateTimeVal);
						else if (!string.IsNullOrEmpty(value.ToString()))
							throw new ServiceResultException("Could not convert to DateTime type. Please check if it is a valid format.");
					}
						break;
					case "bytestring":
						// Text is stored as its UTF-8 bytes, so "AB" becomes the two bytes 0x41
						// 0x42. An empty string gives an empty array.
						retValue = System.Text.Encoding.UTF8.GetBytes(value.ToString());
						break;
					case "guid":
					{
						System.Guid thing;
						if (!System.Guid.TryParse(value.ToString(),out thing))
						{
							if (!string.IsNullOrEmpty(value.ToString()))
								throw new ServiceResultException("Could not convert to Guid type. Please check if it is a valid format.");
						}
						else retValue = thing;
					}
						break;
				}
			} catch {
				// Do nothing.
			}
			return retValue;
		}

		/// <summary>
		/// Convert FieldValue type to UA 
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public static BuiltInType GetBuiltInType(FieldValue item) {
			// Null items and unrecognised names map to Variant. The catch also returns Variant
			// when TypeName is null.
			BuiltInType iType = BuiltInType.Variant;
			if (item == null) return BuiltInType.Variant;
			try {
				switch (item.TypeName.Name.ToLowerInvariant()) {
					case "boolean":
						iType = BuiltInType.Boolean;
						break;
					case "sbyte":
						iType = BuiltInType.SByte;
						break;
					case "byte":
					case "bit":
						iType = BuiltInType.Byte;
						break;
					case "int16":
						iType = BuiltInType.Int16;
						break;
					case "uint16":
						iType = BuiltInType.UInt16;
						break;
					case "int32":
						iType = BuiltInType.Int32;
						break;
					case "uint32":
						iType = BuiltInType.UInt32;
						break;
					case "int64":
						iType = BuiltInType.Int64;
						break;
					case "uint64":
						iType = BuiltInType.UInt64;
						break;
					case "float":
						iType = BuiltInType.Float;
						break;
					case "double":
						iType = BuiltInType.Double;
						break;
					case "char":
					case "widechar":
					case "string":
						// Single characters and all string forms map to UA String, matching
						// GetNativeType and the char handling in ConvertFieldValue.
						iType = BuiltInType.String;
						break;
					case "chararray":
					case "widestring":
					case "widechararray":
						iType = BuiltInType.String;
						break;
					case "datetime":
						iType = BuiltInType.DateTime;
						break;
					case "bytestring":
						iType = BuiltInType.ByteString;
						break;
					case "guid":
						iType = BuiltInType.Guid;
						break;
					default:
						break;
				}
			} catch {
			}
			return iType;
		}
		
		/// <summary>
		/// Get the base native type of an argument.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public static System.Type GetNativeType(FieldValue item)
		{
			// This switch mirrors GetBuiltInType case for case, but returns null instead of
			// Variant when the name is unknown or missing.
			System.Type iType = null;
			if(item == null) return iType;
			try {
				switch(item.TypeName.Name.ToLowerInvariant())
				{
					case "boolean":
						iType = typeof(Boolean);
						break;
					case "sbyte":
						iType = typeof(SByte);
						break;
					case "byte":
					case "bit":
						iType = typeof(Byte);
						break;
					case "int16":
						iType = typeof(Int16);
						break;
					case "uint16":
						iType = typeof(UInt16);
						break;
					case "int32":
						iType = typeof(Int32);
						break;
					case "uint32":
						iType = typeof(UInt32);
						break;
					case "int64":
						iType = typeof(Int64);
						break;
					case "uint64":
						iType = typeof(UInt64);
						break;
					case "float":
						iType = typeof(System.Single);
						break;
					case "double":
						iType = typeof(System.Double);
						break;
					case "char":
					case "widechar":
					case "string":
						iType = typeof(System.String);
						break;
					case "chararray":
					case "widestring":
					case "widechararray":
						iType = typeof(string);
						break;
					case "datetime":
						iType = typeof(System.DateTime);
						break;
					case "bytestring":
						iType = typeof(System.Byte[]);
						break;
					case "guid":
						iType = typeof(System.Guid);
						break;
					default:
						break;
				}
			} catch {
			}
			return iType;
		}

		/// <summary>
		/// Set the default values to FieldValue instance.
		/// </summary>
		/// <param name="item"></param>
		public static object InitialzeFieldValue(FieldValue item) {
			object val = null;
			// Unlike the methods above, a missing type name is checked up front here rather than
			// being left to a catch.
			if (item == null || item.TypeName == null || string.IsNullOrEmpty(item.TypeName.Name)) return val;
			switch(item.TypeName.Name.ToLowerInvariant()) {
				case "boolean":
					val = false;
					break;
				case "sbyte":
				case "byte":
				case "bit":
				case "int16":
				case "uint16":
				case "int32":
				case "uint32":
				case "int64":
				case "uint64":
					// Every integer width gets a boxed int 0, not a value of its own type.
					// ConvertFieldValue can later turn it into the exact type by parsing its text.
					val = (int)0;
					break;
				case "float":
				case "double":
					val = 0.0;
					break;
				case "char":
				case "widechar":
				case "string":
				case "chararray":
				case "widestring":
				case "widechararray":
				// Guid starts as an empty string. ConvertFieldValue leaves that empty text
				// untouched when it is converted.
				case "guid":
					val = string.Empty;
					break;
				case "datetime":
					val = default(DateTime);
					break;
				case "bytestring":
					val = new Byte[0];
					break;
				default:
					break;
			}
			return val;
		}
		
		/// <summary>
		/// Get the switch field.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="values"></param>
		/// <returns></returns>
		public static FieldValue GetSwitchField(FieldValue value, IList<FieldValue> values) {
			FieldValue fValue = null;
			// The first field whose Name equals value.SwitchField is returned, or null if none
			// matches. value and values must not be null.
			for (int i = 0; i < values.Count; i++) {
				FieldValue field = values[i];
				if (value.SwitchField == field.Name) {
					fValue = field;
					break;
				}
			}
			return fValue;
		}
		
		/// <summary>
		/// Check the option sets on UA server.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="sType"></param>
		/// <param name="maxNodesPerRead"></param>
		/// <param name="values"></param>
		/// <returns></returns>
		public static bool CheckOptionSet(Session session, StructuredType sType, uint maxNodesPerRead, out LocalizedText[] values)
		{
			values = null;
			bool ret = false;
			
			// Any missing input returns false with values left null, before any server call.
			if (session == null || sType == null || string.IsNullOrEmpty(sType.Name)) return ret;
			
			// The standard OptionSet data type node is looked up through the session's node cache.
			// If it is not found, there is nothing to search.
			INode node = session.NodeCache.Find(new ExpandedNodeId(DataTypes.OptionSet));
			if (node == null) return ret;
			
			ReferenceDescription optionSet = null;
			// There are three steps, each gating the next. First, find a reference from OptionSet
			// whose display name equals the structure's name. Next, find that node's
			// OptionSetValues child. Then read its value.
			if (FindNodeDataType(session, sType, node, out optionSet))
			{
				ReferenceDescription dataValue = null;
				if (FindDataTypeVariableNode(session, optionSet, maxNodesPerRead, out dataValue))
				{
					DataValue dv = null;
					if (GetDataTypeValues(session, dataValue, out dv))
					{
						// Only an array of LocalizedText is accepted. Any other value type leaves
						// values null and the result false.
						if (dv.Value is Opc.Ua.LocalizedText[]) {
							values = (Opc.Ua.LocalizedText[])dv.Value;
							ret = true;
						}
					}
				}
			}
			
			return ret;
		}

		/// <summary>
		/// Read DataType value from UA node.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="target"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private static bool GetDataTypeValues(Session session, ReferenceDescription target, out DataValue value)
		{
			bool retVal = false;
			value = null;
			
			// build list of values to read.
			ReadValueIdCollection nodesToRead = new ReadValueIdCollection();
			// A single node is read, and only its Value attribute.
			nodesToRead.Add(new ReadValueId()
			               {
			               	NodeId = target.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(target.NodeId, session.NamespaceUris) : (NodeId)target.NodeId,
			               	AttributeId = Attributes.Value
			               });

			// read all values in a single call.
			ResponseHeader responseHeader = null;
			// This number is passed in the position of the Read service's maxAge argument, in
			// milliseconds. 0x7FFFFFFF is 2147483647.
			double maxByteStringLen = 0x7FFFFFFF;
			DataValueCollection results = null;
			DiagnosticInfoCollection diagnosticInfos = null;
			responseHeader = session.Read(null, maxByteStringLen, TimestampsToReturn.Neither, nodesToRead, out results, out diagnosticInfos);

			// check that the service suceeded.
			if (StatusCode.IsNotGood(responseHeader.ServiceResult))
			{
				// These exceptions are not caught here or in CheckOptionSet, so they propagate to
				// CheckOptionSet's caller.
				throw new Exception(String.Format("Could not read node value: {0}", responseHeader.ServiceResult));
			}

			// check that the correct number of results were returned.
			if (results.Count != nodesToRead.Count)
			{
				throw new Exception(String.Format("Could not read node value for {0} nodes: result length is {1}", nodesToRead.Count, results.Count));
			}
			
			try
			{
				// check result.
				value = results[0] as DataValue;
				// Success means only that a result came back. The DataValue's own status code is
				// not checked, and CheckOptionSet inspects only its Value.
				retVal = true;
			}
			catch (Exception e)
			{
				ServiceResultException sre = e as ServiceResultException;
				string localizedText = e.Message;
				if (sre != null)
				{
					localizedText = OpcUaUtils.GetErrorMessage(sre.StatusCode, sre.Message);
				}

				string name = "Value";
                Utils.Trace(1, "UA Client: DataType read error: NodeId='{0}', Name={1}: {2}", target.NodeId.ToString(), name, localizedText);
			}
			
			return retVal;
		}

		/// <summary>
		/// Find OptionSetValue node from the child nodes of parent.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="parent"></param>
		/// <param name="maxNodesPerRead"></param>
		/// <param name="dataTypeValue"></param>
		/// <returns></returns>
		private static bool FindDataTypeVariableNode(Session session, ReferenceDescription parent, uint maxNodesPerRead, out ReferenceDescription dataTypeValue)
		{
			bool retVal = false;
			dataTypeValue = null;
			// Forward references of the parent are browsed with only display names requested.
			// maxNodesPerRead is passed through to BrowseHelper unchanged.
			IList<ClientReferenceDescription> localNodes = BrowseHelper.Browse(session,
			                                                              parent.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(parent.NodeId, session.NamespaceUris) : (NodeId)parent.NodeId,
			                                                              maxNodesPerRead, BrowseDirection.Forward, BrowseResultMask.DisplayName);
			foreach (ReferenceDescription child in localNodes)	
			{
				// The match is exact and case-sensitive, and the first child so named wins.
				if (child.DisplayName.Text == "OptionSetValues") {
					dataTypeValue = child;
					retVal = true;
					break;
				}
			}
			return retVal;
		}
		
		/// <summary>
		/// Find reference from OptionSetType node.
		/// </summary>
		/// <param name="session"></param>
		/// <param name="sType"></param>
		/// <param name="node"></param>
		/// <param name="optionSet"></param>
		/// <returns></returns>
		private static bool FindNodeDataType(Session session, StructuredType sType, INode node, out ReferenceDescription optionSet)
		{
			bool retVal = false;
			optionSet = null;
			if (session == null || sType == null) return retVal;
			
			// All references of the OptionSet node are fetched. The first one whose display name
			// equals the structure's name, compared case-sensitively, is taken.
			ReferenceDescriptionCollection references = session.FetchReferences(node.NodeId.IsAbsolute ? ExpandedNodeId.ToNodeId(node.NodeId, session.NamespaceUris) : (NodeId)node.NodeId);
			foreach (ReferenceDescription desc in references)
			{
				if (desc.DisplayName.Text == sType.Name)
				{
					optionSet = desc;
					retVal = true;
					break;
				}
			}
			
			return retVal;
		}
		
		/// <summary>
		/// Created with the instance and never replaced. The ValueContainer property exposes it.
		/// </summary>
		UaValueContainer.UaValueContainerHelper m_valueContainer = new UaValueContainer.UaValueContainerHelper();
		
		/// <summary>
		/// One cache entry from GetDataTypeSchema: the resolved display name and the node ids
		/// collected along the way.
		/// </summary>
		class SchemaInfo
		{
			public string dataTypeName;
			public List<NodeId> references;
			
			public SchemaInfo(string dataTypeName, List<NodeId> references)
			{
				this.dataTypeName = dataTypeName;
				this.references = references;
			}
		}
		
		/// <summary>
		/// Per-instance cache for GetDataTypeSchema, keyed by the node id's string form. Entries
		/// are only added, never removed.
		/// </summary>
		Dictionary<string, SchemaInfo> m_dataTypeSchemaReferences = new Dictionary<string, SchemaInfo>();
	}
		#endregion
}
