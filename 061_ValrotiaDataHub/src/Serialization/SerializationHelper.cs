/*
 * Converts objects to and from XML strings with XmlSerializer. SerializeObject writes an indented
 * UTF-8 document with a declaration for the object's runtime type. DeserializeObject reads a
 * string back as T, and on failure either returns default(T) quietly or throws ArgumentException
 * when throwIfError is set.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
	public static class SerializationHelper
	{
		public static string SerializeObject(object o)
		{
			if (o == null)
                throw new NullReferenceException("Failed to SerializeObject. Object cannot be null.");

			// The false argument means no byte order mark is written to the stream.
			UTF8Encoding encoding = new UTF8Encoding(false);
			XmlWriterSettings xmlWriterSettings = new XmlWriterSettings
			{
				ConformanceLevel = ConformanceLevel.Document,
				Indent = true,
				Encoding = encoding,
				OmitXmlDeclaration = false,
				CloseOutput = true
			};
			var ms = new MemoryStream();
			var xmlWriter = XmlWriter.Create(ms, xmlWriterSettings);
			var xmlSerializer = new XmlSerializer( (o == null ? typeof(object) : o.GetType() ) );
			xmlSerializer.Serialize(xmlWriter, o);

			byte[] contents = new byte[ms.Length];
			ms.Read(contents, 0, contents.Length);
			// The serialized bytes have to be read from the start of the stream, so it is rewound
			// before the whole buffer is decoded as text.
			ms.Position = 0;
			return new StreamReader(ms, Encoding.UTF8, true).ReadToEnd();
		}

		public static T DeserializeObject<T>(string serializedObject, bool throwIfError = false)
		{
			// get a stringreader
			XmlReaderSettings readerSettings = new XmlReaderSettings
			{
				ConformanceLevel = ConformanceLevel.Auto,
				IgnoreComments = true,
				IgnoreProcessingInstructions = true,
				IgnoreWhitespace = true
			};
			XmlReader reader = XmlReader.Create(new StringReader(serializedObject), readerSettings);

			// try deserializing
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

			// determine the expected root object name
			string expectedRootObjectName = typeof(T).Name;
			// The root name comes from the class's own XmlRoot attribute, since inherited ones are
			// not looked at, and otherwise from the type name: SerializablePageList expects
			// "PageList" and ReportResult expects "ReportResult".
			var attributes = typeof(T).GetCustomAttributes(typeof(XmlRootAttribute), false);
			if ((attributes != null) && (attributes.Length > 0))
			{
				expectedRootObjectName = (attributes[0] as XmlRootAttribute).ElementName;
			}

			// ensure the root is present
			if (!(serializedObject.Contains("<" + expectedRootObjectName)) && !throwIfError)
			{
				// This is a plain substring test: text without "<PageList" anywhere is turned away
				// cheaply, but nothing else in the text is checked here.
				return default(T);
			}

			// deserialize (with or without exceptions)
			object testObject = null;
			try
			{
				// Any parse or type error is swallowed; success is judged only by the type test
				// that follows.
				testObject = xmlSerializer.Deserialize(reader);
			}
			catch { }

			// successful deserialize as desired type
			if (testObject is T)
			{
				return ((T)testObject);
			}

			// throw an exception as desired
			if (throwIfError)
			{
				// This second pass only names the type that was found, for the error message; if
				// it fails the value stays null and the message says "unknown".
				object testObject2 = null;
				try
				{
					// with no root object this might work...
					reader = XmlReader.Create(new StringReader(serializedObject), readerSettings);
					XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(object));
					testObject2 = xmlSerializer.Deserialize(reader);
				}
				catch { }

				// throw
				throw new ArgumentException(((testObject == null) ? "Deserialization error: object is null." : string.Format("Deserialization error: object of type '{0}' received; type '{1}' expected.", ((testObject2 != null) ? testObject2.GetType().Name : "unknown"), typeof(T).Name)), "object");
			}

			// return default
			return default(T);
		}
	}
}
