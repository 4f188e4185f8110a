using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
  #pragma warning disable 1591

  /// <summary>
  /// Provides static assistance for serializing and deserializing objects.
  /// </summary>
  public static class SerializationHelper
  {

    /// <summary>
    /// Deserializes an object of type T from the XML string.
    /// </summary>
    /// <typeparam name="T">The type receiving the object.</typeparam>
    /// <param name="serializedObject">The XML serialized object, as a 
    /// string. Errors are quietly ignored, returns default(T).</param>
    /// <returns>The de-serialized object.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T DeserializeObject<T>(string serializedObject)
    {
      return DeserializeObject<T>(serializedObject, false);
    }

    /// <summary>
    /// Deserializes an object of type T from the XML string.
    /// </summary>
    /// <typeparam name="T">The type receiving the object.</typeparam>
    /// <param name="serializedObject">The XML serialized object, as a 
    /// string. Errors are quietly ignored, returns default(T).</param>
    /// <param name="throwIfError">Set to true to throw on error.</param>
    /// <returns>The de-serialized object.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T DeserializeObject<T>(string serializedObject, bool throwIfError)
    {
      XmlReaderSettings xmlReaderSettings = new XmlReaderSettings()
      { ConformanceLevel = ConformanceLevel.Document, IgnoreComments = true, IgnoreProcessingInstructions = true, IgnoreWhitespace = true };
      XmlReader xmlReader = XmlReader.Create(new StringReader(serializedObject), xmlReaderSettings);
      XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
      object retVal = null;
      object objOk2 = null;

      // The expected root name is the type name, replaced by the ElementName of an
      // XmlRootAttribute when one is declared on T.
      string rootElementName = typeof(T).Name;
      object[] objects = typeof(T).GetCustomAttributes(typeof(XmlRootAttribute), false);
      if (objects != null && objects.Length > 0)
      {
        rootElementName = (objects[0] as XmlRootAttribute).ElementName;
      }
      // This text check runs before parsing, so input lacking the root element name returns
      // default(T) without an exception unless throwIfError is set.
      if (!serializedObject.Contains("<" + rootElementName) && !throwIfError)
      {
        return default(T);
      }
      try
      {
        // Any parse failure leaves retVal null; the outcome is then decided by the type test and
        // throwIfError below.
        retVal = xmlSerializer.Deserialize(xmlReader);
      }
      catch
      {
      }
      // A null result or an object of another type falls through to the error handling.
      if (retVal is T)
      {
        return (T)retVal;
      }
      if (throwIfError)
      {
        try
        {
          // The first reader has already been consumed, so a fresh reader over the same text is
          // needed for the second attempt.
          xmlReader = XmlReader.Create(new StringReader(serializedObject), xmlReaderSettings);
          XmlSerializer test = new XmlSerializer(typeof(object));
          objOk2 = xmlSerializer.Deserialize(xmlReader);
        }
        catch
        {
        }
        // A non-null result gives a message naming the received and expected types; "unknown" is
        // used when the second attempt produced nothing.
        throw new ArgumentException(retVal != null ? string.Format("Deserialization error: object of type '{0}' received; type '{1}' expected.", objOk2 != null ? objOk2.GetType().Name : "unknown", typeof(T).Name) : "Deserialization error: object is null.", "object");
      }
      // Reached only when throwIfError is false.
      return default(T);
    }
  }
  #pragma warning restore 1591
}
