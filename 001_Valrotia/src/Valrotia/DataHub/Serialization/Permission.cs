/*
 * Holds one permission entry as a WPF dependency object whose string properties are written as XML
 * attributes, and defines how entries are identified and compared. Key joins the permission type,
 * a path chosen by that type, and the name. GetKey, ToString, GetHashCode and Equals all build on
 * Key. Key reads PermissionTypeAsEnum, so an unrecognized type makes every key-based call throw.
 * IsPermitted reads the Value text through a lenient boolean parser. Equals checks keys first,
 * then the optional descriptive fields, then that parsed flag.
 */
using System;
using System.Linq;
using Valrotia.DataHub.Security;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;

namespace Valrotia.DataHub.Serialization
{
    public class Permission: DependencyObject, IEquatable<Permission>
    {
        /// <summary>
        /// Each field is assigned once in the static constructor, and the property wrappers below
        /// read and write only through them.
        /// </summary>
        public static readonly DependencyProperty
            NameProperty,
            PermissionTypeProperty,
            DescriptionProperty,
            DataTypeProperty,
            ValueProperty,
            CategoryProperty,
            DataDomainProperty,
            WebPathProperty;

        private string _Key;

        /// <summary>
        /// Registers the eight properties with no metadata, so each one reads back as null until it
        /// is set. The static constructor finishes before any instance member runs. Each name must
        /// match its wrapper property, and registering the same name twice on this owner type
        /// throws.
        /// </summary>
        static Permission()
        {
            NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Permission), null);
            PermissionTypeProperty = DependencyProperty.Register("PermissionType", typeof(string), typeof(Permission), null);
            DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(Permission), null);
            DataTypeProperty = DependencyProperty.Register("DataType", typeof(string), typeof(Permission), null);
            ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(Permission), null);
            CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(Permission), null);
            DataDomainProperty = DependencyProperty.Register("DataDomain", typeof(string), typeof(Permission), null);
            WebPathProperty = DependencyProperty.Register("WebPath", typeof(string), typeof(Permission), null);
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        [XmlAttribute("PermissionType")]
        public string PermissionType
        {
            get { return (string)GetValue(PermissionTypeProperty); }
            set { SetValue(PermissionTypeProperty, value); }
        }

        [XmlAttribute("Description")]
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        [XmlAttribute("DataType")]
        public string DataType
        {
            get { return (string)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty,value); }
        }

        [XmlAttribute("Value")]
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty,value); }
        }

        [XmlAttribute("Category")]
        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        [XmlAttribute("DataDomain")]
        public string DataDomain
        {
            get { return (string)GetValue(DataDomainProperty); }
            set { SetValue(DataDomainProperty,value); }
        }

        [XmlAttribute("WebPath")]
        public string WebPath
        {
            get { return (string)GetValue(WebPathProperty); }
            set { SetValue(WebPathProperty,value); }
        }

        public Permission()
        {
        }

        public string Key
        {
            get
            {
                string path;

                // The path segment depends on the type: Data permissions use DataDomain and Web
                // ones use WebPath. Any other parsed type leaves the path null, which
                // string.Format renders as an empty segment.
                if (PermissionTypeAsEnum == Valrotia.DataHub.Security.PermissionType.Data)
                {
                    path = DataDomain;
                }
                else if (PermissionTypeAsEnum == Valrotia.DataHub.Security.PermissionType.Web)
                {
                    path = WebPath;
                }
                else
                {
                    path = null;
                }

                // The raw PermissionType text goes in the first segment, not the enum name, so its
                // casing carries through. Example: type "Data", domain "Sales" and name "Read"
                // give "Data|Sales|Read". A null domain gives "Data||Read". The key is rebuilt on
                // every read.
                _Key = string.Format("{0}|{1}|{2}", PermissionType, path, Name); 
                return _Key;
            }
        }

        /// <summary>
        /// Set by the hub on a permission it has just changed.
        /// </summary>
        [XmlAttribute("IsUpdated")]
        public bool IsUpdated { get; set; }

        private DateTime tt;

        /// <summary>
        /// Left out of XML output, and it can be set only from inside this class.
        /// </summary>
        [XmlIgnore]
        public DateTime AsOf
        {
            get { return tt; }
            private set { tt = value; }
        }

        public PermissionType PermissionTypeAsEnum
        {
            get
            {
                PermissionType parsedPType;

                // Parsing ignores case, so "data" and "DATA" both map to the Data member. A null,
                // empty or unknown type throws instead of falling back to a default.
                if (!Enum.TryParse<PermissionType>(
                    PermissionType,
                    true,
                    out parsedPType))
                {
                    throw new Exception(string.Format("PermissionType '{0}' is not recognized.", PermissionType));
                }

                return parsedPType; 
            }
        }

        public static string GetKey(
            PermissionType permissionType,
            string dataDomain,
            string webPath,
            string permissionName
            )
        {
            // Builds a throwaway instance so the key follows exactly the rules of Key. Both path
            // arguments may be passed, because Key keeps only the one that matches the type.
            return new Permission
            {
                PermissionType = permissionType.ToString(),
                DataDomain = dataDomain,
                WebPath = webPath,
                Name = permissionName

            }.Key;
        }

        public bool IsPermitted
        {
            // A null Value counts as not permitted.
            get { return Value != null && ParseBoolean(Value.ToString()); }
        }

        /// <summary>
        /// Accepts any leading part of "true", ignoring case and surrounding spaces, and any
        /// integer text other than zero. Everything else, including "false", "yes" and null, gives
        /// false.
        /// </summary>
        private static bool ParseBoolean(string value)
        {
            if (value == null)
            {
                return false;
            }

            value = value.Trim();

            if (String.IsNullOrEmpty(value))
            {
                return false;
            }

            // "true" is cut to the input's length before comparing, so "T", "tr" and "TRUE" all
            // match. "truex" is longer, so it is compared with all of "true" and fails.
            if (
                value.ToLower() ==
                bool.TrueString.ToLower().Substring(0, Math.Min(value.Length, bool.TrueString.Length))
                )
            {
                return true;
            }

            int integerValue;

            // Example: "1" and "-3" give true, "0" gives false, and "1.5" fails to parse and gives
            // false.
            if (int.TryParse(value, out integerValue))
            {
                return (integerValue != 0);
            }

            return false;
        }

        /// <summary>
        /// Derived from Key alone, the first value Equals compares.
        /// </summary>
        public new int GetHashCode()
        {
            return Key.GetHashCode();
        }

        /// <summary>
        /// The cast routes the call to the Equals(object) overload declared in this class.
        /// </summary>
        public bool Equals(Permission other) { return Equals((object)other); }

        public new bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is Permission)
            {
                Permission other = obj as Permission;

                // Keys match ignoring case, so "data|Sales|Read" equals "Data|sales|read".
                if (!Key.Equals(other.Key, StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }
                // Category, DataType and Description are compared only when they are set on this
                // instance. A null here matches whatever the other instance holds.
                if (Category != null)
                {
                    if (!Category.Equals(other.Category, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
                if (DataType != null)
                {
                    if (!DataType.Equals(other.DataType, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
                if (Description != null)
                {
                    if (!Description.Equals(other.Description, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }
                // A non-null Value here needs a non-null Value on the other side with the same
                // text, ignoring case.
                if (Value != null)
                {
                    if (other.Value == null ||
                        !Value.ToString().Equals(other.Value.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return false;
                    }
                }

                // This check matters only when this Value is null. In that case it matches another
                // Value only if that one parses as not permitted, such as "0" or "no".
                bool thisValue = IsPermitted;
                return thisValue.Equals(other.IsPermitted);
            }

            return false;
        }

        /// <summary>
        /// Returns the Key, so it throws for an unrecognized PermissionType.
        /// </summary>
        public override string ToString()
        {
            return Key;
        }
    }
}
