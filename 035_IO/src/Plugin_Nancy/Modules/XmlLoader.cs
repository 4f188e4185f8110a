/*
 * Reads configuration values from an XML document, either loaded from a file or parsed from a
 * string, and turns child-element text into typed values. Elements are looked up by name under a
 * parent that the caller supplies; GetChild and GetChildren fall back to the document root. The
 * Parse helpers convert text to bool, int and double. FillFromXml uses reflection to set each
 * public property of an object from the child element of the same name.
 */
using IO.Swagger.Api;
using IO.Swagger.config.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Plugin_Nancy.Modules {
    class XmlLoader {

        string Content;
        XDocument Document;

        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.String[]>> Expressions;



        public XmlLoader() {
        }
        public XmlLoader(string filename) {
            LoadFile(filename);
        }

        /// <summary>
        /// Builds a loader from XML text without touching the file system.
        /// </summary>
        static public XmlLoader FromXml(string xml) {
            return new XmlLoader {
               Document = XDocument.Parse(xml)
            };
        }

        private void LoadFile(string filename) {
            string content = File.ReadAllText(filename);
            Document = XDocument.Parse( content );
        }

        /// <summary>
        /// Returns the text of the first child with that name, or null when there is none.
        /// </summary>
        private string GetOneProperty(XElement parent,string propName) {
            var result = parent.Element(propName);
            if (result != null) return result.Value;
            return null;
        }

        /// <summary>
        /// Returns the text of every child with that name, in document order; with no matches the
        /// list is empty.
        /// </summary>
        public System.Collections.Generic.List<string> GetAllProperties(XElement parent, string propName) {
            var values = parent.Elements(propName);
            if (values != null)
                return values.Select(x => x.Value).ToList();
            return new System.Collections.Generic.List<string>();
        }

        public bool ReadBool(XElement parent, string propName) {
            return ParseBool( GetOneProperty(parent, propName) );
        }

        /// <summary>
        /// A leading digit means a number, where nonzero is true ("0" is false, "12" is true);
        /// otherwise only a leading t or T means true, so "yes" is false. The value must be
        /// non-empty, and digit-led text must parse as a long.
        /// </summary>
        public bool ParseBool(string value) {
            if (char.IsDigit(value[0])) {
                return long.Parse(value) != 0;
            }
            if (value[0] == 't' || value[0]=='T') {
                return true;
            }
            return false;
        }

        public int ReadInt(XElement parent, string propName) {
            return ParseInt( GetOneProperty(parent, propName) );
        }

        /// <summary>
        /// A 0x or 0X prefix selects hex: "0x1F" gives 31. Anything else goes through int.Parse, so
        /// "42" gives 42.
        /// </summary>
        public int ParseInt(string value) {
            string lowercased = value;
            if (lowercased.StartsWith("0x") || lowercased.StartsWith("0X"))
                return Convert.ToInt32(lowercased.Substring(2), 16);
            return int.Parse(value);
        }

        public double ReadDouble(XElement parent, string propName) {
            return ParseDouble(GetOneProperty(parent, propName));
        }

        public double ParseDouble(string value) {
            return double.Parse(value);
        }

        public string ReadString(XElement parent, string propName) {
            return GetOneProperty(parent, propName);
        }

        /// <summary>
        /// With no parent the root is used; with no name the first child element of any name is
        /// returned, or null if there is none.
        /// </summary>
        public XElement GetChild(XElement parent=null,string name=null) {
            parent = parent ?? this.Document.Root;
            if(string.IsNullOrEmpty(name))
                return parent.Elements().FirstOrDefault();
            return parent.Element(name);
        }

        public IEnumerable<XElement> GetChildren(XElement parent = null, string name = null) {
            parent = parent ?? this.Document.Root;
            if (string.IsNullOrEmpty(name))
                return parent.Elements();
            return parent.Elements(name);
        }


        /// <summary>
        /// Properties whose element is absent keep their current values. Nullable types are
        /// unwrapped first, so int? is filled like int. string, bool, int and double are parsed,
        /// classes and arrays are skipped, and any other value type, such as an enum or long,
        /// throws ApiException.
        /// </summary>
        public void FillFromXml(object target, XElement xmlParent) {
            System.Type targetType = target.GetType();
            PropertyInfo[] properties = targetType.GetProperties(
                  BindingFlags.FlattenHierarchy
                | BindingFlags.GetProperty
                | BindingFlags.Instance
                | BindingFlags.Public);
            foreach (var p in properties) {
                var strValueProp = GetOneProperty(xmlParent, p.Name);
                if (strValueProp == null)
                    continue;

                var propType = p.PropertyType;
                if (Nullable.GetUnderlyingType(propType) != null)
                    propType = Nullable.GetUnderlyingType(propType);

                if(propType.Equals(typeof(string))) {
                    p.SetValue(target, strValueProp);
                } else if (propType.Equals(typeof(bool))) {
                    p.SetValue(target, ParseBool(strValueProp));
                } else if (propType.Equals(typeof(int))) {
                    p.SetValue(target, ParseInt(strValueProp));
                } else if (propType.Equals(typeof(double))) {
                    p.SetValue(target, ParseDouble(strValueProp));
                } else if (propType.IsArray || propType.IsClass) {
                   continue;
                } else {
                    throw new IO.Swagger.Client.ApiException(0, "FillFromXml: " + propType.Name + " handler not implmented");
                }

            }
        }

    }

}
