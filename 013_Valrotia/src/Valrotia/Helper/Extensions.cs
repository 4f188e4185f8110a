/*
 * Extension helpers for a WPF program: turning text into typed property values, writing a
 * DependencyObject tree out as XAML by reflection, searching the visual tree, looking up resources
 * and classifying values as numbers. Text assignment starts in AssignFromString, which finds the
 * property (or an attached Owner.Property pair) and hands the text to ChangeType. ChangeType picks
 * a parser by target type; if none applies, it falls back to Convert.ChangeType and then to
 * letting XamlReader parse a small generated snippet. Writing goes from XMLSerialize or
 * WriteObject into XamlWriter.Encode, which opens one XmlWriter, writes the root through
 * writeCLRProperties and writeCollections (each recursing into nested objects), closes the writer
 * and strips Owner.Children wrapper tags from the text. Shared static state is RootVisual, the
 * namespace text used for snippets and the map of FontWeight-style structs to their value classes,
 * while each XamlWriter instance keeps its own assembly-to-prefix maps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
 using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.Text.RegularExpressions;

namespace Valrotia.Helper
{
    public static class Extensions
    {
        /// <summary>
        /// Default-namespace declaration inserted into every snippet GetPropertyFromString builds;
        /// it is public and writable, so a change affects all later parses.
        /// </summary>
        public static string XamlSchema;

        /// <summary>
        /// The application's root visual: the one the program sets (the designer sets its main view
        /// as it is built), else the content of the main window; null before either exists.
        /// </summary>
        public static DependencyObject RootVisual
        {
            get { return s_RootVisual ?? Application.Current?.MainWindow?.Content as DependencyObject; }
            set { s_RootVisual = value; }
        }
        /// <summary>
        /// Holds an explicitly assigned root; while it is null the getter falls back to the main
        /// window's content, so assigning null restores that fallback.
        /// </summary>
        private static DependencyObject s_RootVisual;

        /// <summary>
        /// Maps struct types whose named values live as static properties on a companion class,
        /// e.g. FontWeight to FontWeights; ChangeType consults it before looking up a property
        /// named by the text.
        /// </summary>
        private static Dictionary<Type, Type> PseudoEnumMap;
        static Extensions()
        {
            XamlSchema = "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";
            PseudoEnumMap = new Dictionary<Type, Type>()
            {
                { typeof(FontWeight), typeof(FontWeights) },
                { typeof(FontStyle), typeof(FontStyles) }
            };
        }
        /// <summary>
        /// Make a deep copy of an object performing serialization and deserialization in memory
        /// </summary>
        /// <typeparam name="T">Object Type</typeparam>
        /// <param name="objectToCopy">The object that should be copied</param>
        /// <returns>The copied object</returns>
	    [MethodImpl(MethodImplOptions.NoInlining)] 
        public static T DeepCopy<T>(this T objectToCopy)
        {
            // Round-trips through a DataContractSerializer built for the declared type T, so the
            // copy holds only what that contract serializes, and a runtime type differing from T
            // must be known to the serializer or WriteObject throws.
            var dataContractSerializer = new DataContractSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                dataContractSerializer.WriteObject(ms, objectToCopy);
                // Rewinds the stream so ReadObject starts at the bytes just written; without it
                // the reader would begin at the end of the stream.
                ms.Position = 0;
                return (T)dataContractSerializer.ReadObject(ms);
            }
        }
	    [MethodImpl(MethodImplOptions.NoInlining)] 
        public static object GetPropertyFromString(Type type, string propname, string value, string extraxmlns)
        {
            // Builds a one-element markup string such as <UserControl xmlns="..."
            // Margin="1,2,3,4"/> and lets the platform's parser convert the text. The value is
            // inserted as it stands, so a quote or "<" inside it breaks the markup and Parse
            // throws.
            object obj = XamlReader.Parse(String.Format("<{0} {1} {2} {3}=\"{4}\"/>", type.Name, XamlSchema, extraxmlns != null ? extraxmlns : "", propname, value));
            // Reads the converted value back from the parsed element, searching public instance
            // properties including inherited ones; an unknown name leaves prop null and the next
            // line throws, which getPropertyFromString turns into a null result.
            PropertyInfo prop = obj.GetType().GetProperty(propname, BindingFlags.GetProperty | BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
            object result = prop.GetGetMethod().Invoke(obj, null);
            // For a reference-type value on a settable property, the property of the temporary
            // element is then set to null (the one-element array holds null); the reference
            // returned is the one read before that. Struct values such as Thickness skip this
            // step.
            if (result != null && result.GetType().IsClass && prop.GetSetMethod() != null)
            {
                prop.GetSetMethod().Invoke(obj, new object[1]);
            }
            return result;
        }
	    [MethodImpl(MethodImplOptions.NoInlining)] 
        public static string ToStringCultureInvariant(this object value)
        {
            // Formattable values such as numbers, Color and Point are formatted with the invariant
            // culture, e.g. 1.5 gives "1.5" even where the current culture uses a decimal comma;
            // other objects use plain ToString and null gives null.
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            return value != null ? value.ToString() : null;
        }

        /// <summary>
        /// Builds markup from a DependencyObject tree by reflection. The prefix and namespace maps
        /// last for the life of an instance, while the StringBuilder and XmlWriter are replaced by
        /// each Encode and closed by Write, so one Encode call yields one complete document.
        /// </summary>
        public class XamlWriter
        {
		    [MethodImpl(MethodImplOptions.NoInlining)] 
            public void AddPrefix(object obj, string prefix, string nsname)
            {
                // The key is the assembly full name. For a Type argument the key comes from the
                // described type's assembly rather than System.Type's own, so registering an
                // object and registering its Type share one entry.
                var fullname = obj.GetType().Assembly.FullName;
                if (obj is Type)
                {
                    fullname = ((Type)obj).Assembly.FullName;
                }
                // The first prefix and namespace stored for an assembly win; later calls with
                // other values for the same assembly are ignored.
                if (!PrefixMap.ContainsKey(fullname))
                {
                    PrefixMap.Add(fullname, prefix);
                }
                if (!NamespaceMap.ContainsKey(fullname))
                {
                    NamespaceMap.Add(fullname, nsname);
                }
            }
            
            /// <summary>
            /// Looks up the XML prefix registered for the assembly of an object or a Type.
            /// </summary>
            /// <param name="obj">Object or Type</param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            public string LookupPrefix(object obj)
            {
                // Same key rule as AddPrefix; returns null when nothing is registered for that
                // assembly.
                var fullname = obj.GetType().Assembly.FullName;
                if (obj is Type)
                {
                    fullname = ((Type)obj).Assembly.FullName;
                }
                return PrefixMap.ContainsKey(fullname) ? PrefixMap[fullname] : null;
            }

            /// <summary>
            /// Looks up the XML namespace by the Assembly name of object or Type
            /// </summary>
            /// <param name="obj">Object or Type</param>
            /// <returns></returns>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            public string LookupNamespace(object obj)
            {
                var fullname = obj.GetType().Assembly.FullName;
                if (obj is Type)
                {
                    fullname = ((Type)obj).Assembly.FullName;
                }
                return NamespaceMap.ContainsKey(fullname) ? NamespaceMap[fullname] : null;
            }

            /// <summary>
            /// Creates an XmlElement and the namespace is derived from an object
            /// </summary>
            /// <param name="parent">Object or Type that selects the namespace</param>
            /// <param name="name">XML Element Name</param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void WriteFullStartElement(object parent, string name)
            {
                // With both lookups null the XmlWriter gets no prefix or namespace and the element
                // takes whatever default namespace is in scope; with a registered assembly it is
                // written as prefix:name under that clr-namespace.
                writer.WriteStartElement(LookupPrefix(parent), name, LookupNamespace(parent));
            }

            /// <summary>
            /// Writes the object tree as XAML
            /// </summary>
            /// <returns>XAML string</returns>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            public string Encode(DependencyObject parent)
            {
                // Each call starts a fresh buffer and writer, so an instance can Encode again
                // after Write has closed the previous writer; registered prefixes carry over
                // between calls.
                sb = new StringBuilder();
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.NamespaceHandling = NamespaceHandling.OmitDuplicates; //omits the namespace when not needed
                settings.Indent = true;  //indents so the output can be read by mere mortals
                settings.ConformanceLevel = ConformanceLevel.Auto; //in order to be able to serialize strings
                writer = XmlWriter.Create(sb, settings);
                return Write(parent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            public static string WriteObject(DependencyObject parent)
            {
                // A new instance has no registered prefixes; XMLSerialize is the path that
                // registers a clr-namespace prefix for the root's assembly first.
                var writer = new XamlWriter();
                return writer.Encode(parent);
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private string Write(DependencyObject parent)
            {
                // TypeValidator.isValid returns true for any non-null object, so a null parent
                // throws from inside that call rather than as TypeValidationException.
                if (!(TypeValidator.isValid(parent)))
                    throw (new TypeValidationException());
                // The root element comes first, then its attributes, then child elements for
                // nested values and collections; XML needs every attribute of an element written
                // before any child content, and writeCLRProperties orders its passes for that
                // reason.
                this.WriteFullStartElement(parent, parent.GetType().Name);
                this.writer.WriteAttributeString("xmlns", this.DefaultNamespace);
                this.writeCLRProperties(parent);
                this.writeDPs(parent);
                this.writeBrushes(parent);
                this.writeCollections(parent);
                this.writer.WriteEndElement();
                // Flush and Close finish the document and the writer cannot take more output
                // afterwards, so Write runs once per Encode.
                this.writer.Flush();
                this.writer.Close();
                // The finished text passes through getSilverlightCompatibleXaml, which removes
                // Owner.Children wrapper tags.
                return XamlHelper.getSilverlightCompatibleXaml(sb.ToString());
            }
            private StringBuilder sb;
            private XmlWriter writer;
            /// <summary>
            /// Prefix per assembly full name, filled by AddPrefix and read by LookupPrefix;
            /// NamespaceMap below pairs with it under the same keys.
            /// </summary>
            private Dictionary<string, string> PrefixMap = new Dictionary<string, string>();
            private Dictionary<string, string> NamespaceMap = new Dictionary<string, string>();
            private string DefaultNamespace;

            [MethodImpl(MethodImplOptions.NoInlining)] 
            public static bool IsCollection(PropertyInfo info)
            {
                return IsCollection(info.PropertyType);
            }
            [MethodImpl(MethodImplOptions.NoInlining)] 
            public static bool IsCollection(Type type)
            {
                // Matches the interface by simple name ignoring case, so only the non-generic
                // ICollection counts: List<T> and arrays qualify through it, a type implementing
                // only ICollection<T> (named "ICollection`1") does not, and string does not.
                if (type == null)
                    return false;
                if (type.GetInterface("ICollection", true) != null)
                    return true;
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void WriteOneProperty(DependencyObject target, PropertyInfo prop)
            {
                object obj;
                // Properties marked XmlIgnore are never written, even when they also carry
                // AlwaysWrite.
                if (prop.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), false).Length != 0)
                    return;

                bool AlwaysWrite = false;
                DependencyProperty dp = null;
                object dvalue = null;
                object[] propcustomattribs = prop.GetCustomAttributes(typeof(XamlWriterMemberAttribute), false);

                if (propcustomattribs.Length != 0)
                {
                    // Only the first XamlWriterMemberAttribute is read. AlwaysWrite skips the
                    // default-value lookup below and the default comparison later, so such a
                    // property is written even when it holds its default.
                    AlwaysWrite = ((XamlWriterMemberAttribute)propcustomattribs[0]).AlwaysWrite;
                }
                if (!AlwaysWrite)
                {
                    FieldInfo dpfield;
                    // The default comes from a public static field named after the property plus
                    // "Property", e.g. Width looks for WidthProperty. Metadata is taken for the
                    // target's runtime type, so a default overridden for a subclass is used;
                    // without such a field dvalue stays null and no non-null value is skipped as a
                    // default.
                    dpfield = target.GetType().GetField(prop.Name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                    if (null != dpfield)
                    {
                        dp = dpfield.GetValue(target) as DependencyProperty;
                        if (null != dp)
                        {
                            PropertyMetadata pm;
                            pm = dp.GetMetadata(target.GetType());
                            if (null != pm)
                            {
                                dvalue = pm.DefaultValue;
                            }
                        }
                    }
                }

                // Name is handled before the read/write checks: a non-empty value becomes x:Name
                // in the XAML language namespace, and an empty one writes nothing at all.
                if (prop.Name == "Name")
                {
                    object value = prop.GetValue(target, null);
                    if ((prop.GetValue(target, null).ToString() != ""))
                    {
                        // Don't write the Name property out because the x:Name attribute is used for this.
                        writer.WriteAttributeString("x", prop.Name, "http://schemas.microsoft.com/winfx/2006/xaml", value.ToString());
                    }
                    return;
                }
                // Parent points back up the tree; read-only properties could not be set again when
                // the markup is parsed, and write-only ones cannot be read here.
                if (prop.Name == "Parent" || !prop.CanRead || !prop.CanWrite)
                    return;
                // Collections other than DoubleCollection are handled in a different method.
                if (IsCollection(prop) && prop.PropertyType != typeof(DoubleCollection))
                    return;

                obj = prop.GetValue(target, null);
                if (obj == null)
                    return;
                // A value equal to the dependency-property default is left out, e.g. an Opacity of
                // 1.0 when the metadata default is 1.0; Equals on boxed value types compares
                // contents, not references.
                if (!AlwaysWrite && obj.Equals(dvalue))
                    return;

                if (obj is DoubleCollection)
                {
                    DoubleCollection val = obj as DoubleCollection;
                    // Written as comma-separated invariant numbers, e.g. a collection holding 4
                    // and 2.5 gives "4,2.5".
                    this.writer.WriteAttributeString(prop.Name, string.Join(",", val.Select(d => d.ToString(CultureInfo.InvariantCulture))));
                    return;
                }
                // Properties that Have Non-Primitive Values.
                if (obj is DependencyObject)
                {
                    DependencyObject sub = obj as DependencyObject;
                    bool neverWrite = false;
                    // A NeverWrite class attribute on the value's type suppresses the whole nested
                    // element, so the property is omitted from the output.
                    object[] classWriterAttribs = obj.GetType().GetCustomAttributes(typeof(XamlWriterClassAttribute), false);
                    if (classWriterAttribs.Length != 0)
                    {
                        neverWrite = ((XamlWriterClassAttribute)classWriterAttribs[0]).NeverWrite;
                    }
                    if (!neverWrite)
                    {
                        //Nested Properties
                        //ele.A
                        WriteFullStartElement(prop.ReflectedType, prop.ReflectedType.Name + "." + prop.Name);
                        // Inside it, an element named after the value's runtime type receives the
                        // same four passes as the root, recursing as deep as the object graph
                        // goes; the two WriteEndElement calls close both levels.
                        WriteFullStartElement(obj.GetType(), obj.GetType().Name);
                        writeCLRProperties(sub);
                        writeDPs(sub);
                        writeBrushes(sub);
                        writeCollections(sub);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    return;
                }

                //Convert to XML String
                try
                {
                    // Any other value becomes an attribute holding its invariant string with a
                    // leading "{" escaped; an exception while converting or writing drops only
                    // that attribute and the walk continues.
                    writer.WriteAttributeString(prop.Name, ConvertNewlinesToXML(obj.ToStringCultureInvariant()));
                }
                catch (Exception)
                {
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private string ConvertNewlinesToXML(string input)
            {
                // A XAML parser reads text starting with "{" as a markup extension; prefixing "{}"
                // is the XAML escape for literal text, e.g. "{abc}" becomes "{}{abc}". The anchor
                // matches only the start of the string, so braces elsewhere stay as they are.
                input = Regex.Replace(input, "^{", "{}{");
                return input;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private bool IsNormalAttribute(PropertyInfo prop, DependencyObject target)
            {
                MethodInfo getter;
                getter = prop.GetGetMethod();
                // Properties that are simple values.
                if (((getter != null) && getter.GetParameters().Length == 0))
                {
                    object objectValue = prop.GetValue(target, null);
                    if (objectValue is DoubleCollection)
                    {
                        DoubleCollection val = objectValue as DoubleCollection;
                        if (val != null)
                        {
                            return true;
                        }
                    }
                    if (!(objectValue is DependencyObject))
                    {
                        return true;
                    }
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private bool IsSolidColorBrush(PropertyInfo prop, DependencyObject target)
            {
                MethodInfo getter;
                getter = prop.GetGetMethod();
                // Properties that are simple values.
                if (((getter != null) && getter.GetParameters().Length == 0))
                {
                    // Only a non-null SolidColorBrush qualifies; other brushes, such as gradients,
                    // fall through to WriteOneProperty and become nested elements.
                    SolidColorBrush val = prop.GetValue(target, null) as SolidColorBrush;
                    if (val != null) return true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            private bool IsWritableAttribute(PropertyInfo prop)
            {
                object[] propattribs;
                bool AlwaysWrite;
                AlwaysWrite = false;
                // A property passes when its first XamlWriterMemberAttribute sets AlwaysWrite or
                // IsPageData, and fails without the attribute; writeCLRProperties applies this
                // only to classes carrying XamlWriterClassAttribute, making writing opt-in per
                // property there.
                propattribs = prop.GetCustomAttributes(typeof(XamlWriterMemberAttribute), false);
                if (propattribs.Length != 0)
                {
                    AlwaysWrite = ((XamlWriterMemberAttribute)propattribs[0]).AlwaysWrite;
                }
                if ((AlwaysWrite))
                {
                    return true;
                }
                if (propattribs.Length != 0 && ((XamlWriterMemberAttribute)propattribs[0]).IsPageData)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Write the properties of an object as attributes or nested elements
            /// </summary>
            /// <param name="target">XML Parent Node</param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void writeCLRProperties(DependencyObject target)
            {
                // With a XamlWriterClassAttribute on the target's type, only opted-in properties
                // remain; otherwise every property not marked XmlIgnore does.
                List<PropertyInfo> props = new List<PropertyInfo>(target.GetType().GetProperties());
                if (target.GetType().GetCustomAttributes(typeof(XamlWriterClassAttribute), false).Length != 0)
                {
                    props = new List<PropertyInfo>(from x in props
                                                   where IsWritableAttribute(x)
                                                   select x);
                }
                else
                {
                    props = new List<PropertyInfo>(from x in props
                                                   where x.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), false).Length == 0
                                                   select x);
                }
                // A target implementing IXamlWriterMemberFilter may veto each property by its
                // PropertyInfo and current value. Indexers pass untested because GetValue without
                // index arguments would throw for them; they are removed a few lines below.
                if ((target is IXamlWriterMemberFilter))
                {
                    props = new List<PropertyInfo>(from x in props
			                                           where x.GetIndexParameters().Length != 0 || (target as IXamlWriterMemberFilter).ShouldWriteProperty(x, x.GetValue(target, null))
			                                           select x);
                }
                // Properties go out in three passes so all attributes precede any child element:
                // simple values first, then SolidColorBrush values as colour attributes, then the
                // rest, which WriteOneProperty writes as nested elements or skips.
                var indexedprops = props.Where(x => x.GetIndexParameters().Length != 0).ToList();
                var simpleprops = props.Where(x => IsNormalAttribute(x, target)).ToList();
                foreach(PropertyInfo prop in simpleprops)
                {
                    WriteOneProperty(target, prop);
                    // Removing from props while looping over the separate simpleprops list is
                    // allowed, and it keeps each property from being written twice.
                    props.Remove(prop);
                }
                foreach (PropertyInfo prop in indexedprops)
                {
                    props.Remove(prop);
                }
                var simplecolorprops = props.Where(x => IsSolidColorBrush(x, target)).ToList();
                foreach (PropertyInfo prop in simplecolorprops)
                {
                    SolidColorBrush brush = prop.GetValue(target, null) as SolidColorBrush;
                    // A SolidColorBrush is written as its colour text, e.g. "#FFFF0000" for opaque
                    // red, without the default-value and AlwaysWrite checks that WriteOneProperty
                    // applies.
                    writer.WriteAttributeString(prop.Name, brush.Color.ToString());
                    props.Remove(prop);
                }
                // What remains are DependencyObject values other than SolidColorBrush and
                // DoubleCollection, plus properties with no public getter, which WriteOneProperty
                // drops when they cannot be read.
                foreach (PropertyInfo prop in props)
                {
                    WriteOneProperty(target, prop);
                }
            }

            /// <summary>
            /// The DependencyObject Writer is a no-op because properties are taken care of as XmlElements or Attributes in WriteOneProperty
            /// </summary>
            /// <param name="target"></param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void writeDPs(DependencyObject target)
            {
            }

            /// <summary>
            /// The Brush Writer is a no-op because brushes are taken care of in writeCLRProperties and WriteOneProperty
            /// </summary>
            /// <param name="target"></param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void writeBrushes(DependencyObject target)
            {
            }

            /// <summary>
            /// Write all Collections to the XML Tree
            /// </summary>
            /// <param name="target"></param>
            [MethodImpl(MethodImplOptions.NoInlining)] 
            private void writeCollections(DependencyObject target)
            {
                if (target == null)
                    return;
                // Each collection-typed property becomes an Owner.Property element with one child
                // element per item, and a TransformGroup in a Transform-typed property becomes a
                // nested group; Parent, Resources and DoubleCollection are skipped, the last
                // because WriteOneProperty writes it as an attribute.
                PropertyInfo[] propattribs = target.GetType().GetProperties();
                int count;
                // Name of the property element currently open, or empty when none is; it opens at
                // the first item actually written, so an empty collection, or one whose items are
                // all null or filtered out, produces no element.
                string collname = "";
                object target_obj = null;

                foreach (PropertyInfo info in propattribs)
                {
                    if (info.GetCustomAttributes(typeof(System.Xml.Serialization.XmlIgnoreAttribute), false).Length != 0)
                    {
                        continue;
                    }
                    if ((info.Name != "Parent") && (info.Name != "Resources") && IsCollection(info) && info.PropertyType != typeof(DoubleCollection))
                    {
                        // Count and items are reached by public member names through reflection. A
                        // type without a public get_Count, such as an array whose Count is only an
                        // explicit interface member, gets count 0 and writes nothing.
                        if ((info.PropertyType.GetMember("get_Count")).Length == 0)
                        {
                            count = 0;
                        }
                        else
                        {
                            count = (int)info.PropertyType.InvokeMember("get_Count", System.Reflection.BindingFlags.InvokeMethod, null, info.GetValue(target, null), null);
                        }

                        for (int b = 0; (b < count); b++)
                        {
                            // get_Item is called with an int index, so the collection needs a
                            // public int indexer; the property getter runs again for every item.
                            target_obj = info.PropertyType.InvokeMember("get_Item", System.Reflection.BindingFlags.InvokeMethod, null, info.GetValue(target, null), new object[] { b });
                            DependencyObject target_dop = target_obj as DependencyObject;
                            if (target_dop != null)
                            {
                                // An item implementing IXamlWriterMemberFilter can leave itself
                                // out by returning false from ShouldWrite.
                                if ((target_dop is IXamlWriterMemberFilter))
                                {
                                    if (!((IXamlWriterMemberFilter)target_dop).ShouldWrite())
                                    {
                                        continue;
                                    }
                                }
                                if (collname != info.ReflectedType.Name + "." + info.Name)
                                {
                                    if ((collname != ""))
                                    {
                                        writer.WriteEndElement();
                                    }
                                    collname = info.ReflectedType.Name + "." + info.Name;
                                    WriteFullStartElement(info.ReflectedType, collname);
                                }
                                // A DependencyObject item becomes an element named after its
                                // runtime type with the full four-pass write inside, e.g. a Grid's
                                // Children holding a Button gives Grid.Children containing Button.
                                WriteFullStartElement(target_obj.GetType(), target_obj.GetType().Name);
                                writeCLRProperties(target_dop);
                                writeDPs(target_dop);
                                writeBrushes(target_dop);
                                writeCollections(target_dop);
                                writer.WriteEndElement();
                            }
                            else if (target_obj != null)
                            {
                                if (collname != info.ReflectedType.Name + "." + info.Name)
                                {
                                    if ((collname != ""))
                                    {
                                        writer.WriteEndElement();
                                    }
                                    collname = info.ReflectedType.Name + "." + info.Name;
                                    WriteFullStartElement(info.ReflectedType, collname);
                                }
                                // Any other non-null item is written as text inside an element
                                // named after its type, e.g. a double 2.5 becomes
                                // <Double>2.5</Double>.
                                WriteFullStartElement(target_obj.GetType(), target_obj.GetType().Name);
                                writer.WriteString(target_obj.ToStringCultureInvariant());
                                writer.WriteEndElement();
                            }
                        }
                        // Closes the property element if one was opened and resets collname, so
                        // the next property starts its own element.
                        if ((collname != ""))
                        {
                            writer.WriteEndElement();
                            collname = "";
                        }
                    }
                    else if (info.PropertyType.Name == "Transform")
                    {
                        // A TransformGroup with children is written out as a nested element.
                        target_obj = info.GetValue(target, null);

                        if (target_obj == null)
                        {
                            continue;
                        }
                        // The runtime type is compared by its full name as text, so only an exact
                        // TransformGroup passes and any other transform is left out here.
                        if ((target_obj.GetType()).ToString() != "System.Windows.Media.TransformGroup")
                        {
                            continue;
                        }
                        // Reads Children and then its Count through reflection; a group with no
                        // children adds nothing.
                        if ((int)target_obj.GetType().GetProperty("Children").GetValue(target_obj, null).GetType().GetProperty("Count").GetValue(target_obj.GetType().GetProperty("Children").GetValue(target_obj, null), null) == 0)
                        {
                            continue;
                        }

                        WriteFullStartElement(info.ReflectedType, info.ReflectedType.Name + "." + info.Name);
                        WriteFullStartElement(target_obj.GetType(), target_obj.GetType().Name);
                        // Only the group's collections are written, not its own CLR properties;
                        // each child transform gets the full write, and the
                        // TransformGroup.Children wrapper is later removed by
                        // getSilverlightCompatibleXaml, leaving the transforms directly inside
                        // TransformGroup.
                        writeCollections(target_obj as DependencyObject);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void writeDeepCollections(DependencyObject target)
            {
                // For collection properties whose value is a DependencyObject and passes
                // hasDeepCollections, writes an element named after the property, prefixed from
                // the property type's assembly, and fills it with that object's own collections
                // through writeCollections.
                PropertyInfo[] propinfos = target.GetType().GetProperties();
                for (int p_info_index = 0; p_info_index < propinfos.Length; ++p_info_index )
                {
                    PropertyInfo p_info = propinfos[p_info_index];
                    if (IsCollection(p_info) && p_info.PropertyType.Name != "Transform")
                    {
                        if (Extensions.XamlHelper.hasDeepCollections(target, p_info))
                        {
                            var val = p_info.GetValue(target, null);
                            if (val != null)
                            {
                                DependencyObject col = val as DependencyObject;
                                if (col != null)
                                {
                                    WriteFullStartElement(p_info.PropertyType, p_info.Name);
                                    writeCollections(col);
                                    writer.WriteEndElement();
                                }
                            }
                        }
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static string XMLSerialize<T>(this T objectToSerialize)
        {
            // The runtime object's assembly is registered under prefix "c" with a clr-namespace
            // value, e.g. a type in namespace A.B of an assembly whose full name starts "Lib,"
            // gives "clr-namespace:A.B;assembly=Lib"; every type from that assembly is then
            // written as c:TypeName under this same mapping.
            var xamlwriter = new XamlWriter();
            string fulltype = typeof(T).ToString();
            // Keeps the text after the last dot of the type name, e.g. "A.B.Page" gives "Page",
            // which the serializer below receives as its root name.
            string type = fulltype.Substring(fulltype.LastIndexOf(".", StringComparison.Ordinal) + 1);

            var dataContractSerializer = new DataContractSerializer(typeof(T), type, "http://schemas.microsoft.com/client/2007");
            Type typeObj = objectToSerialize.GetType();
            // The full name's first token, before the first comma or space, is the simple assembly
            // name.
            String asm = typeObj.Assembly.FullName.Split(new[] { ',', ' ' })[0];
            xamlwriter.AddPrefix(objectToSerialize, "c", "clr-namespace:" + typeObj.Namespace + ";assembly=" + asm);
            // The object is passed on as a DependencyObject, so for any other type Encode receives
            // null.
            return xamlwriter.Encode(objectToSerialize as DependencyObject);
        }                                                                                            
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static T XMLDeserialize<T>(string s)
        {
            // Parses with the WPF XAML reader and casts: markup whose root is another type throws
            // InvalidCastException, and malformed markup throws from Parse.
            return (T)XamlReader.Parse(s);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static Color getColorFromHexString(this string s, Color dflt)
        {
            // Only the nine-character "#AARRGGBB" form is understood, e.g. "#80FF0000" gives alpha
            // 128, red 255, green 0, blue 0. Null, empty, six-digit "#RRGGBB" and named colours
            // return dflt, and a nine-character string with non-hex digits makes Convert.ToByte
            // throw FormatException.
            if (s == null)
                return dflt;
            s = s.Trim();
            if (s != "" && s[0] == '#' && s.Length == 9)
            {
                s = s.Substring(1);
                byte A = Convert.ToByte(s.Substring(0, 2), 16);
                byte R = Convert.ToByte(s.Substring(2, 2), 16);
                byte G = Convert.ToByte(s.Substring(4, 2), 16);
                byte B = Convert.ToByte(s.Substring(6, 2), 16);
                return Color.FromArgb(A, R, G, B);
            }
            return dflt;
        }
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static Point getPointFromString(string s)
        {
            // The do/while(false) block lets a failed number break out to the final return,
            // leaving (0, 0). Commas and spaces both separate and runs of them collapse, e.g.
            // "1.5, -2" gives (1.5, -2) with invariant-culture numbers; a count other than two
            // throws InvalidCastException.
            Point p;
            do
            {
                p = new Point(0.0, 0.0);
                string[] words = s.Split(new [] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 2)
                    throw (new InvalidCastException("Points are two numbers separated by a space or comma"));
                double x, y;
                if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out x))
                    break;
                if (!double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out y))
                    break;
                p = new Point(x, y);
            } while (false);
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static Size getSizeFromString(string s)
        {
            // Same pattern as getPointFromString; a negative number parses, but the Size
            // constructor rejects it with ArgumentException.
            Size p;
            do
            {
                p = new Size(0.0, 0.0);
                string[] words = s.Split(new [] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 2)
                    throw (new InvalidCastException("Sizes are two numbers separated by a space or comma"));
                double x, y;
                if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out x))
                    break;
                if (!double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out y))
                    break;
                p = new Size(x, y);
            } while (false);
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static Rect getRectFromString(string s)
        {
            // Four numbers in x, y, width, height order, e.g. "0 0 100 50"; an unparsable number
            // yields Rect(0, 0, 0, 0), and a negative width or height makes the Rect constructor
            // throw ArgumentException.
            Rect p;
            do
            {
                p = new Rect(0.0, 0.0, 0.0, 0.0);
                string[] words = s.Split(new [] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 4)
                    throw (new InvalidCastException("Rects are four numbers separated by a space or comma"));
                double x, y, w, h;
                if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out x))
                    break;
                if (!double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out y))
                    break;
                if (!double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out w))
                    break;
                if (!double.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out h))
                    break;
                p = new Rect(x, y, w, h);
            } while (false);
            return p;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public static CornerRadius getCornerRadiusFromString(string s)
        {
            // One number sets all four corners, e.g. "5", and four numbers set them one by one;
            // two or three numbers throw InvalidCastException, and an unparsable number leaves
            // every corner at zero.
            CornerRadius p;
            do
            {
                p = new CornerRadius(0.0, 0.0, 0.0, 0.0);
                string[] words = s.Split(new [] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length != 1 && words.Length != 4)
                    throw (new InvalidCastException("CornerRadius should be one or four numbers separated by a space or comma"));
                if (words.Length == 1)
                {
                    double x;
                    if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out x))
                        break;
                    p = new CornerRadius(x);
                }
                else
                {
                    // When four numbers are provided they are clockwise from the top Left so Top Left, Top Right,  Bottom Right,  Bottom Left.
                    double x, y, z, w;
                    if (!double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out x))
                        break;
                    if (!double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out y))
                        break;
                    if (!double.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out z))
                        break;
                    if (!double.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out w))
                        break;
                    p = new CornerRadius(x, y, z, w);
                }
            } while (false);
            return p;
        }
			
        [MethodImpl(MethodImplOptions.NoInlining)] 
        private static object getPropertyFromString(Type type, string propname, string value, string xmlns)
        {
            // Wraps GetPropertyFromString so any parse or lookup failure comes back as null
            // instead of an exception.
            try
            {
                return (GetPropertyFromString(type, propname, value, xmlns));
            }
            catch
            {
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ChangeType(object target, string property_name, object value, Type conversionType, CultureInfo cultureinfo)
        {
            // value must be a string or null, or this cast throws InvalidCastException. The target
            // type picks a parser in a fixed order where the first match wins; anything unmatched
            // goes to Convert.ChangeType and then to the markup-based fallbacks below.
            string text = (string)value;
            // A Nullable<T> target is treated as T, e.g. int? converts like int, and an empty
            // string still goes through the parser for T.
            if (conversionType.IsGenericType && conversionType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                conversionType = Nullable.GetUnderlyingType(conversionType);
            }
            // Enum names match ignoring case, e.g. "visible" gives Visibility.Visible; Enum.Parse
            // also accepts numeric text and comma-joined flag names.
            if (conversionType.IsEnum)
                return Enum.Parse(conversionType, text, true);
            if (conversionType == typeof(Point))
                return getPointFromString(text);
            if (conversionType == typeof(Size))
                return getSizeFromString(text);
            if (conversionType == typeof(Rect))
                return getRectFromString(text);
            // Parsed by setting the attribute named property_name on a temporary UserControl, so
            // property_name must be a Thickness property of UserControl, such as Margin or
            // Padding; any other name yields null.
            if (conversionType == typeof(Thickness))
                return getPropertyFromString(typeof(UserControl), property_name, text, null);
            if (conversionType == typeof(CornerRadius))
                return getCornerRadiusFromString(text);
            // Colour text in any other form becomes Transparent rather than an error.
            if (conversionType == typeof(Color) || conversionType.IsSubclassOf(typeof(Color)))
                return getColorFromHexString(text, Colors.Transparent);
            if (conversionType == typeof(Brush) || conversionType.IsSubclassOf(typeof(Brush)))
            {
                // Only text starting with "#" becomes a coloured brush, e.g. "#FF00FF00" gives
                // opaque green; any other text, named colours included, gives a black brush, and
                // an empty string throws IndexOutOfRangeException at text[0].
                if (text != null && text[0] == '#')
                    return new SolidColorBrush(getColorFromHexString(text, Colors.Transparent));
                return new SolidColorBrush(Colors.Black);
            }
            if (conversionType == typeof(Duration))
            {
                // [[hours:]minutes:]seconds[.fraction]
                string[] parts = text.Split(':');
                int count = parts.Length;
                int hours = 0, minutes = 0, seconds = 0, milliseconds = 0;
                if (count > 0)
                {
                    double totalseconds;
                    // The last part holds seconds with an optional fraction, e.g. "1:30:15.25"
                    // gives 1 h 30 min 15 s 250 ms. Unparsable parts stay 0 and parts before the
                    // third from last are ignored, so "2:1:30:15" also reads as 1:30:15.
                    if (double.TryParse(parts[count - 1], NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out totalseconds))
                    {
                        seconds = (int)Math.Floor(totalseconds);
                        // The fraction is truncated to whole milliseconds, e.g. 2.5 gives 2 s 500
                        // ms; minutes and hours use int.TryParse with the current culture and take
                        // no fraction.
                        milliseconds = (int)(totalseconds % 1.0 * 1000.0);
                    }
                    if (count > 1)
                        int.TryParse(parts[count - 2], out minutes);
                    if (count > 2)
                        int.TryParse(parts[count - 3], out hours);
                }
                // TimeSpan adds the parts together, so values beyond their usual range carry over,
                // e.g. "90" gives 1 min 30 s.
                return new Duration(new TimeSpan(0, hours, minutes, seconds, milliseconds));
            }
            if (conversionType == typeof(FontFamily))
                return new FontFamily(text);
            if (conversionType == typeof(ImageSource))
                return new BitmapImage() { CreateOptions = BitmapCreateOptions.None, UriSource = new Uri(text, UriKind.RelativeOrAbsolute) };
            if (conversionType == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            if (conversionType == typeof(string))
            {
                // The two-character sequence backslash followed by n becomes a real newline, e.g.
                // typed text "a\nb" yields two lines; no other escape is processed.
                text = Regex.Replace(text, "\\\\n", "\n");
                return text;
            }
            if (conversionType == typeof(Geometry))
                return getPropertyFromString(typeof(System.Windows.Shapes.Path), "Data", text, null);
            if (!conversionType.IsPrimitive && conversionType.IsValueType)
            {
                // Types like FontWeight are looked up as static properties of their companion class.
                if (PseudoEnumMap.ContainsKey(conversionType))
                    conversionType = PseudoEnumMap[conversionType];
                // GetProperty looks for a public property named exactly like the text,
                // case-sensitively, e.g. "Bold" on FontWeights, and the result is used only when
                // its getter is static; a struct without such a property falls through to
                // Convert.ChangeType.
                PropertyInfo prop = conversionType.GetProperty(text);
                if (prop != null)
                {
                    MethodInfo getter = prop.GetGetMethod();
                    if (getter.IsStatic)
                        return getter.Invoke(null, null);
                }
            }
            try
            {
                // Primitive and other IConvertible targets convert with the given culture, e.g.
                // "1,5" becomes 1.5 as a double under a culture that uses a decimal comma.
                return Convert.ChangeType(value, conversionType, cultureinfo);
            }
            catch
            {
                try
                {
                    // Next the text is tried as an attribute named property_name on an element of
                    // the target's own type; getPropertyFromString reports failure as null.
                    return getPropertyFromString(target.GetType(), property_name, text, null);
                }
                catch
                {
                    // Last, the text is wrapped as content of an element named after the
                    // conversion type in the presentation namespace and parsed, giving null if
                    // that fails too.
                    string xaml = string.Format("<{0} {1}>{2}</{0}>", conversionType.Name, "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"", text);
                    try
                    {
                        return XamlReader.Parse(xaml);
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AssignFromString<T>(this T self, string property_name, string value)
        {
            bool success = true;
            try
            {
                // A dotted name is read as Owner.Property for an attached property set through
                // static GetX and SetX methods on the owner; only the four owner names below are
                // recognised, and any other owner sets nothing yet still returns true.
                if (property_name.Contains("."))
                {
                    // Attached property in the form Owner.Property
                    string[] parts = property_name.Split('.');
                    Type ownertype = null;
                    // Owner types are looked up in the assembly this code runs from, by the name
                    // given to Assembly.GetType, which returns null when no type has that full
                    // name; nothing is set in that case.
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    if (parts[0].Contains("ViewportCanvas"))
                    {
                        ownertype = assembly.GetType("ViewportCanvas");
                    }
                    else if (parts[0].Contains("PositionHelper"))
                    {
                        ownertype = assembly.GetType("PositionHelper");
                    }
                    else if (parts[0].Contains("ScaleCanvas"))
                    {
                        ownertype = assembly.GetType("ScaleCanvas");
                    }
                    else if (parts[0].Contains("DynamicCanvas"))
                    {
                        ownertype = assembly.GetType("DynamicCanvas");
                    }
                    if (ownertype != null)
                    {
                        // The getter's return type fixes the conversion type, e.g. for
                        // "DynamicCanvas.Foo" the text is converted to GetFoo's return type and
                        // passed to SetFoo(self, value); a missing getter or setter throws and the
                        // method returns false.
                        MethodInfo getter = ownertype.GetMethod("Get" + parts[1], BindingFlags.Static | BindingFlags.Public);
                        ownertype.GetMethod("Set" + parts[1], BindingFlags.Static | BindingFlags.Public).Invoke(null, new object[] { self, ChangeType(self, property_name, value, getter.ReturnType, CultureInfo.CurrentCulture) });
                    }
                }
                else
                {
                    // An unknown property name leaves prop null, the next line throws and the
                    // result is false.
                    PropertyInfo prop = self.GetType().GetProperty(property_name);
                    // An empty value leaves non-string properties unchanged and still counts as
                    // success; a string property receives the empty string.
                    if (value != "" || prop.PropertyType == typeof(string))
                    {
                        prop.SetValue(self, ChangeType(self, property_name, value, prop.PropertyType, CultureInfo.CurrentCulture), null);
                    }
                }
            }
            catch
            {
                // Every exception, whether from lookup, conversion or the setter, is reported only
                // as false.
                success = false;
            }
            return success;
        }

        /// <summary>
        /// The object and all its visual descendants, depth first.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualDescendantsAndSelf(this DependencyObject obj)
        {
            // The object is yielded first; its descendants are gathered in full by
            // SearchVisualTree when enumeration moves past it, so later tree changes are not
            // reflected in that enumeration.
            yield return obj;
            foreach (DependencyObject descendant in obj.SearchVisualTree(typeof(DependencyObject)))
                yield return descendant;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Collection<DependencyObject> SearchVisualTree<T>(this T obj, Type targettype) where T : DependencyObject
        {
            Collection<DependencyObject> result = new Collection<DependencyObject>();
            // Collects matching descendants in pre-order: each child comes before its own
            // descendants and after the subtrees of earlier siblings. The starting object itself
            // is never included.
            SearchIntoCollection(obj, result, targettype);
            return result;
        }

        /// <summary>
        /// The visual descendants of the given type, in the order SearchVisualTree finds them.
        /// </summary>
        public static List<T> GetVisualChildren<T>(this DependencyObject obj) where T : DependencyObject
        {
            // Every element SearchVisualTree returns for typeof(T) is a T, so Cast cannot fail.
            return obj.SearchVisualTree(typeof(T)).Cast<T>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SearchIntoCollection<T>(this T obj, Collection<DependencyObject> result, Type targettype) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                // IsInstanceOfType accepts derived types, so targettype DependencyObject collects
                // every descendant; children that do not match are still descended into.
                if (targettype.IsInstanceOfType(child))
                {
                    result.Add(child);
                }
                SearchIntoCollection<DependencyObject>(child, result, targettype);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindVisualChild<T>(this T obj, Type targettype, string name) where T : DependencyObject
        {
            // Depth-first and pre-order: each child is tested before its subtree and the first
            // match wins. A null targettype or null name matches anything, and names compare
            // exactly against FrameworkElement.Name.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(child))
                    {
                        if (name == null || child.GetValue(FrameworkElement.NameProperty) as string == name)
                        {
                            return child;
                        }
                    }
                }
                if (child != null)
                {
                    DependencyObject found = FindVisualChild<DependencyObject>(child, targettype, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            // When no visual child matches, a ContentControl's Content is tried as well, which
            // reaches content that is not in the visual tree; content that is a DependencyObject
            // but not a UIElement is tested but not searched into.
            if (obj is ContentControl)
            {
                DependencyObject content = obj.GetValue(ContentControl.ContentProperty) as DependencyObject;
                if (content != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(content))
                    {
                        if (name == null || content.GetValue(FrameworkElement.NameProperty) as string == name)
                        {
                            return content;
                        }
                    }
                }
                if (content != null && content is UIElement)
                {
                    return FindVisualChild<DependencyObject>(content, targettype, name);
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TraverseAllVisualChildren<T>(this T obj, object data, Func<DependencyObject, object, bool> applyFunc) where T : DependencyObject
        {
            // The starting object is not passed to applyFunc; every descendant is, in pre-order.
            // The function's bool result is ignored, so it cannot stop the walk.
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    applyFunc(child, data);
                    TraverseAllVisualChildren<DependencyObject>(child, data, applyFunc);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DependencyObject> FindAllVisualChildren<T>(this T obj, Type targettype, string name, bool checkContentControl) where T : DependencyObject
        {
            // The dictionary serves as a set keyed by the element itself, letting the
            // ContentControl path skip elements already recorded; the list comes from its Values,
            // whose order Dictionary does not specify.
            IDictionary<DependencyObject, DependencyObject> matches = new Dictionary<DependencyObject, DependencyObject>();
            FindAllVisualChildren_Inner(obj, targettype, name, checkContentControl, matches);
            return matches.Values.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FindAllVisualChildren_Inner(DependencyObject obj, Type targettype, string name, bool checkContentControl, IDictionary<DependencyObject, DependencyObject> matches)
        {
            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(child))
                    {
                        if (name == null || child.GetValue(FrameworkElement.NameProperty) as string == name)
                        {
                            matches.Add(child, child);
                        }
                    }
                    FindAllVisualChildren_Inner(child, targettype, name, checkContentControl, matches);
                }
            }
            // With checkContentControl set, Content is examined after the visual children, as in
            // FindVisualChild but collecting every match.
            if (checkContentControl && obj is ContentControl)
            {
                DependencyObject content = obj.GetValue(ContentControl.ContentProperty) as DependencyObject;
                if (content != null)
                {
                    if (targettype == null || targettype.IsInstanceOfType(content))
                    {
                        if (name == null || content.GetValue(FrameworkElement.NameProperty) as string == name)
                        {
                            if (!matches.ContainsKey(content))
                            {
                                matches.Add(content, content);
                                if (content is UIElement)
                                {
                                    FindAllVisualChildren_Inner(content, targettype, name, checkContentControl, matches);
                                }
                            }
                        }
                    }
                    // Content that did not match but has no visual parent is searched here, since
                    // no visual walk from obj leads to it.
                    if (!matches.ContainsKey(content) && content is UIElement && VisualTreeHelper.GetParent(content) == null)
                    {
                        FindAllVisualChildren_Inner(content, targettype, name, checkContentControl, matches);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindVisualParent<T>(this T obj, Type targettype, string name = null) where T : DependencyObject
        {
            // Walks up one visual parent at a time and returns the nearest ancestor matching both
            // filters, or the direct parent when both are null; the starting object is never
            // tested.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            if (parent != null)
            {
                if (targettype == null || targettype.IsInstanceOfType(parent))
                {
                    if (name == null || parent.GetValue(FrameworkElement.NameProperty) as string == name)
                    {
                        return parent;
                    }
                }
            }
            if (parent != null)
            {
                DependencyObject found = FindVisualParent<DependencyObject>(parent, targettype, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindFirstVisualSibling<T>(this T obj, Type targettype, string name) where T : DependencyObject
        {
            // The anchor is the nearest ancestor of targettype, not necessarily the direct parent,
            // and only its direct children are scanned for the same targettype and name, skipping
            // obj; with targettype null these are ordinary siblings.
            DependencyObject parent = FindVisualParent<T>(obj, targettype, null);
            if (parent != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                    if (child != null && child != obj)
                    {
                        if (targettype == null || targettype.IsInstanceOfType(child))
                        {
                            if (name == null || child.GetValue(FrameworkElement.NameProperty) as string == name)
                            {
                                return child;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The element's top-left corner in device-independent pixels of the root visual; (0, 0)
        /// while the element is not shown.
        /// </summary>
        public static Point GetTopLeftPositionInPixels(this UIElement element)
        {
            // Without a root visual, or while IsVisible is false (hidden, collapsed or under a
            // hidden parent), the result is (0, 0); TranslatePoint throws
            // InvalidOperationException when element and root share no visual ancestor.
            UIElement root = RootVisual as UIElement;
            if (root == null || !element.IsVisible)
            {
                return new Point(0, 0);
            }
            return element.TranslatePoint(new Point(0, 0), root);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindVisualParent<T>(this DependencyObject me) where T : DependencyObject
        {
            // Returns the nearest ancestor of type T, or null at the top of the tree; the object
            // itself is not tested.
            DependencyObject parent = VisualTreeHelper.GetParent(me);
            if (parent == null)
            {
                return default(T);
            }
            if (parent is T)
            {
                return (T)parent;
            }
            return FindVisualParent<T>(parent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindVisualChild<T>(this DependencyObject me) where T : DependencyObject
        {
            // Depth-first pre-order and the first match wins; default(T) is null because T is a
            // DependencyObject.
            int count = VisualTreeHelper.GetChildrenCount(me);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(me, i);
                if (child is T)
                {
                    return (T)child;
                }
                child = FindVisualChild<T>(child);
                if (child != null)
                {
                    return (T)child;
                }
            }
            return default(T);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object FindResource(this FrameworkElement root, string name)
        {
            // Search order is the element's own Resources, then each merged dictionary from first
            // to last, then up the logical Parent chain, and finally the application resources. A
            // parent that is not a FrameworkElement ends the walk at the application level.
            if (root.Resources.Contains(name))
            {
                return root.Resources[name];
            }
            foreach (ResourceDictionary dictionary in root.Resources.MergedDictionaries)
            {
                if (dictionary.Contains(name))
                {
                    return dictionary[name];
                }
            }
            if (root.Parent is FrameworkElement)
            {
                return FindResource(root.Parent as FrameworkElement, name);
            }
            return Application.Current.Resources[name];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInteger(this object obj)
        {
            // Integral type codes count, Char and Decimal included, so 1.5m is an integer here.
            // Strings count when long.TryParse succeeds with the current culture, e.g. "42" and
            // "-7" but not "4.2"; null and arrays give false.
            if (obj == null)
                return false;
            Type type = obj.GetType();
            if (type.IsArray)
                return false;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Char:
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Decimal:
                    return true;
                case TypeCode.String:
                    long number;
                    return long.TryParse((string)obj, out number);
                default:
                    return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFloat(this object obj)
        {
            // Single and Double count. Strings count when they parse as an invariant double, so
            // "42" and "1e3" are floats too while "4,2" is not; Decimal is not a float here.
            if (obj == null)
                return false;
            Type type = obj.GetType();
            if (type.IsArray)
                return false;
            TypeCode code = Type.GetTypeCode(type);
            if (code == TypeCode.Single || code == TypeCode.Double)
                return true;
            if (code == TypeCode.String)
            {
                double number;
                return double.TryParse((string)obj, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out number);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumeric(this object obj)
        {
            // A value counts when either test passes, e.g. "42" passes both, "4.2" only IsFloat
            // and 7m only IsInteger.
            return IsFloat(obj) || IsInteger(obj);
        }

        public class TypeValidationException : Exception
        {
            public TypeValidationException() : base() { }
            public override string Message
            {
                [MethodImpl(MethodImplOptions.NoInlining)] 
                get
                {
                    // The message is fixed, so every instance reports the same text whatever
                    // failed.
                    return "This Type is not supported by Xaml Writer";
                }
            }
        }

        internal class TypeValidator
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            internal static bool isValid(DependencyObject obj)
            {
                // Returns true for any non-null object; a null obj throws NullReferenceException
                // at GetType.
                var assembly = obj.GetType().Assembly;
                assembly.ToString();
                return true;
            }

        }
        internal class XamlHelper
        {

            [MethodImpl(MethodImplOptions.NoInlining)] 
            internal static bool hasCollections(DependencyObject obj)
            {
                // True as soon as any property other than Parent is a non-generic collection or is
                // declared with a type named Transform; false for a type with neither.
                foreach (PropertyInfo test in obj.GetType().GetProperties())
                {
                    if (test.Name == "Parent")
                        continue;
                    if (XamlWriter.IsCollection(test))
                        return true;
                    if (test.PropertyType.Name == "Transform")
                        return true;
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            internal static bool hasDeepCollections(DependencyObject obj, PropertyInfo prop)
            {
                // Decides by the value's ToString text: true when it starts with "System.", e.g.
                // an ArrayList, which prints its type name "System.Collections.ArrayList". A null
                // value is replaced by a new object, whose text "System.Object" also gives true,
                // and array-typed properties give false.
                if (obj == null)
                    return false;
                if (prop.PropertyType.IsArray)
                    return false;
                object val = prop.GetValue(obj, null);
                if (val == null)
                    val = new Object();
                return val.ToString().StartsWith("System.", StringComparison.Ordinal);
            }

            [MethodImpl(MethodImplOptions.NoInlining)] 
            internal static string getSilverlightCompatibleXaml(string xaml)
            {
                // The pattern matches opening and closing tags whose name ends in .Children, e.g.
                // "<TransformGroup.Children>" and "</TransformGroup.Children>", but not prefixed
                // names or tags with attributes. Removing them leaves the items directly inside
                // owners such as TransformGroup or Panel, whose content property is Children; the
                // indentation around removed tags stays.
                Regex rgx = new Regex(@"(\<(/)?\w+\.Children\>)", RegexOptions.Singleline);
                // Name was written earlier as an x:Name attribute in the XAML namespace.
                xaml = rgx.Replace(xaml, "");
                return xaml;

            }

        }
    }
}
