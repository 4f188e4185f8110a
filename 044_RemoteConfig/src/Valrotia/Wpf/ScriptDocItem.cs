/*
 * Builds a tree of named documentation entries for a script editor, each with an optional
 * description and body text, and raises change notifications for binding. Items join the tree
 * through Add, which first removes a child from its previous parent's Children. Helper methods
 * fill a node from reflected properties, methods and enum names, from fixed standard categories,
 * or from .tpl files on disk. Combine merges one subtree into an existing node by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using DataHubPlugin.Helpers;
using Microsoft.CSharp.RuntimeBinder;
using RemoteConfig;
using Scripting.SSharp.Runtime;

namespace Valrotia.Wpf
{
    public class ScriptDocItem: INotifyPropertyChanged
    {

        /// <summary>
        /// Create a new instance.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="body"></param>
        /// <param name="description"></param>
        /// <param name="parent"></param>
        public ScriptDocItem(string name, string body = null, string description = null, ScriptDocItem parent = null)
        {
            Name = name;
            Description = description;
            Body = body;
            Children = new ObservableCollection<ScriptDocItem>();
            // Passing a parent attaches this item through Add, which sets Parent and appends the
            // item at the end of the parent's Children.
            if (parent != null)
            {
                parent.Add(this);
            }
        }

        private ScriptDocItem _parent;
        private ObservableCollection<ScriptDocItem> _children;
        private string _name;
        private string _description;
        private string _body;

        /// <summary>
        /// Parent property
        /// </summary>
        public ScriptDocItem Parent
        {
            get { return _parent; }
            set
            {
                // The class does not override Equals, so this is a reference comparison. The early
                // return avoids raising PropertyChanged when nothing changed.
                if (Equals(_parent, value))
                    return;

                // set
                _parent = value;

                // notify any listeners
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// Children property
        /// </summary>
        public ObservableCollection<ScriptDocItem> Children
        {
            get { return _children; }
            // Only the constructor assigns the collection; callers change its contents instead.
            private set
            {
                if (Equals(_children, value))
                    return;

                // set
                _children = value;

                // notify any listeners
                OnPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Name property
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // The comparison is ordinal, so a change of letter case alone still counts as a
                // change and raises a notification.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                // set
                _name = value;

                // notify any listeners
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Description property
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                // set
                _description = value;

                // notify any listeners
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Body property
        /// </summary>
        public string Body
        {
            get { return _body; }
            set
            {
                if (string.Equals(_body, value, StringComparison.Ordinal))
                    return;

                // set
                _body = value;

                // notify any listeners
                OnPropertyChanged("Body");
            }
        }


        /// <summary>
        /// Add a child item.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="body"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public ScriptDocItem Add(string name, string body, string description)
        {
            // The constructor has already attached the new item to this node. The outer Add then
            // removes it and appends it again, so it ends up listed once, at the end of Children.
            return Add(new ScriptDocItem(name, body, description, this));
        }

        /// <summary>
        /// Add a child node without a body.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public ScriptDocItem Add(string name, string description)
        {
            return Add(name, null, description);
        }

        /// <summary>
        /// Detaching from the old parent first keeps the item from being listed under two nodes. A
        /// child that is already under this node moves to the end.
        /// </summary>
        public ScriptDocItem Add(ScriptDocItem child)
        {
            if (child.Parent != null)
            {
                child.Parent.Remove(child);
            }
            child.Parent = this;
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Combine the child item into our item set.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public ScriptDocItem Combine(ScriptDocItem child)
        {
            // Names match with ==, which is ordinal and case-sensitive. Only the first child with
            // that name is merged into.
            ScriptDocItem sdi = Children.FirstOrDefault(x => x.Name == child.Name);
            if (sdi == null)
                sdi = Add(child);
            else if (child.Children != null)
            {
                // The list copy is required: each sdi.Add removes c from child.Children, and
                // changing the collection during enumeration would throw. After the loop, child
                // has no children and is not attached here.
                foreach (ScriptDocItem c in child.Children.ToList())
                {
                    sdi.Add(c);
                }
            }
            return sdi;
        }

        /// <summary>
        /// Remove a child element.
        /// </summary>
        /// <param name="child"></param>
        public void Remove(ScriptDocItem child)
        {
            Children.Remove(child);
        }

        /// <summary>
        /// Remove children by name pattern.
        /// </summary>
        /// <param name="namePattern"></param>
        public void Remove(string namePattern)
        {
            // The matches are copied before removal so the collection is not changed while it is
            // being enumerated. The pattern is unanchored, so "Round.*mode" removes any child
            // whose name contains "Round" with "mode" somewhere after it.
            foreach (ScriptDocItem child in Children.Where(x => Regex.IsMatch(x.Name, namePattern)).ToList())
            {
                Remove(child);
            }
        }


        #region Template loading

        /// <summary>
        /// Return the path to a named template folder.
        /// </summary>
        /// <param name="fromInstallDir"></param>
        /// <returns></returns>
        public static string TemplateFolderPath(string templateFolderName, bool fromInstallDir = false)
        {
            // The directory comes from the About feature's hub configuration, read dynamically as
            // InstallDir or ConfigDir. The result is <dir>/Templates/<templateFolderName>.
            var feature = UiConfig.Current.GetFeatureInstance("About");
            dynamic hubConfig = feature.DataHubConfiguration;
            string dirName = fromInstallDir ? hubConfig?.InstallDir : hubConfig?.ConfigDir;
            return Path.Combine(Path.Combine(dirName, "Templates"), templateFolderName);
        }

        private static void CreateDirectory(string name)
        {
            // Any failure is swallowed, so callers cannot tell whether the folder exists
            // afterwards.
            try
            {
                if (!Directory.Exists(name))
                    Directory.CreateDirectory(name);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Read the example formulas from a folder.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<ScriptDocItem> ReadExampleFormulas(string dirname, ScriptDocItem parent)
        {
            List<ScriptDocItem> items = new List<ScriptDocItem>();
            try
            {
                if (Directory.Exists(dirname))
                {
                    // Each .tpl file becomes an item named after the file without its extension,
                    // with the file text as its body and the name repeated as its description. For
                    // example, Average.tpl gives "Average".
                    foreach (string srcFilename in Directory.GetFiles(dirname, "*.tpl"))
                    {
                        // An unreadable file is skipped without affecting the others. A failure
                        // while listing the folder returns the items gathered so far, and a
                        // missing folder returns an empty list.
                        try
                        {
                            string body = File.ReadAllText(srcFilename);
                            string name = Path.GetFileNameWithoutExtension(srcFilename);
                            ScriptDocItem item = new ScriptDocItem(name, body, name);
                            // The returned items are the same instances that are attached to
                            // parent, when a parent is given.
                            if (parent != null)
                            {
                                parent.Add(item);
                            }
                            items.Add(item);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return items;
        }

        #endregion

        #region Help methods

        /// <summary>
        /// Add docs from property descriptions
        /// </summary>
        /// <param name="type"></param>
        /// <param name="prefix"></param>
        public void AddDocsFromPropertyDescriptions(Type type, string prefix = null)
        {
            // Public instance properties are sorted by name using the culture-sensitive string
            // CompareTo before they are added.
            List<PropertyInfo> props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty).ToList();
            props.Sort(delegate(PropertyInfo x, PropertyInfo y)
            {
                return x.Name.CompareTo(y.Name);
            });
            foreach (PropertyInfo pi in props)
            {
                DescriptionAttribute attr = pi.GetCustomAttribute<DescriptionAttribute>();
                PromoteAttribute battr = pi.GetCustomAttribute<PromoteAttribute>();
                // A property is listed unless it carries PromoteAttribute with Promote set to
                // false.
                if (battr == null || battr.Promote)
                {
                    string name = (!string.IsNullOrEmpty(prefix) ? prefix : "") + pi.Name;
                    string description = attr == null ? "" : attr.Description;
                    // The description is the DescriptionAttribute text (or empty) followed by the
                    // property's type name in parentheses.
                    description += " (" + pi.PropertyType.TypeName() + ")";
                    Add(name, description);
                }
            }
        }

        /// <summary>
        /// Add docs from method descriptions in a type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="flags"></param>
        /// <param name="prefix"></param>
        public void AddDocsFromMethodDescriptions(Type type, MethodDocFlags flags, string prefix = null)
        {
            string lastName = null;
            List<MethodInfo> meths = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly).ToList();
            meths.Sort(delegate(MethodInfo x, MethodInfo y)
            {
                return x.Name.CompareTo(y.Name);
            });
            // With OnlyPromoted, a method is listed only if it has PromoteAttribute with Promote
            // true. Otherwise a method is excluded only when the attribute says false. Semicolons
            // appends ";" to each entry name.
            bool onlyPromoted = flags.HasFlag(MethodDocFlags.OnlyPromoted);
            string semi = flags.HasFlag(MethodDocFlags.Semicolons) ? ";" : "";
            foreach (MethodInfo mi in meths)
            {
                DescriptionAttribute attr = mi.GetCustomAttribute<DescriptionAttribute>();
                PromoteAttribute battr = mi.GetCustomAttribute<PromoteAttribute>();
                if ((onlyPromoted && battr != null && battr.Promote)
                    || (!onlyPromoted && (battr == null || battr.Promote)))
                {
                    string name = (!string.IsNullOrEmpty(prefix) ? prefix : "") + mi.GetSignature(true) + semi;
                    string description = attr == null ? "" : attr.Description + "\n";
                    // The sort places overloads next to each other. Consecutive methods that
                    // produce the same entry name are added once, keeping the first one's
                    // description.
                    if (name != lastName)
                    {
                        description += mi.GetSignature(false);
                        Add(name, description);
                        lastName = name;
                    }
                }
            }
        }

        public void AddDocsFromEnum(Type type, string matchPattern, string prefix)
        {
            List<string> names = Enum.GetNames(type).ToList();
            names.Sort(delegate (string x, string y)
            {
                return x.CompareTo(y);
            });
            foreach (string name in names)
            {
                // A null pattern lists every name; otherwise names are kept by an unanchored regex
                // match. Each entry gets no description.
                if (matchPattern == null || Regex.IsMatch(name, matchPattern))
                {
                    String fullname = (!string.IsNullOrEmpty(prefix) ? prefix : "") + name;
                    Add(fullname, null);
                }
            }
        }

        public void AddStandardPointItems()
        {
            // Created with this node as its parent, so the category is appended to Children before
            // its entries are added.
            ScriptDocItem points = new ScriptDocItem("Points", null, null, this);
            points.Add("Name", "Fully qualified point name (including domain name)");
            points.Add("DomainName", "Domain name");
            points.Add("BaseName", "Point name with the domain name removed");
            points.Add("DblVal", "Value as double");
            points.Add("IntVal", "Value as integer");
            points.Add("StrVal", "Value as string");
            points.Add("JsonValue", "Value formatted as a valid JSON representation");
            points.Add("Value", "Value as object");
            points.Add("Quality", "Quality as PointQuality");
            points.Add("DateTime", "Timestamp as UTC DateTime");
            points.Add("Timestamp", "Timestamp as UTC OADate (double)");
            points.Add("IsoTimestamp", "Timestamp as ISO-8601 string");
            points.Add("JsonTimestamp", "Timestamp as UTC milliseconds since Jan 1, 1970");
            points.Add("UnixTimestamp", "Timestamp as UTC seconds since Jan 1, 1970, as a double");
        }

        public void AddStandardMathItems()
        {
            ScriptDocItem math = new ScriptDocItem("Math", null, "Common math functions", this);
            math.AddDocsFromMethodDescriptions(typeof(System.Math), MethodDocFlags.None, "Math.");
            math.Remove("Round.*mode");
        }

        public void AddStandardLogItems()
        {
            ScriptDocItem logLevel = new ScriptDocItem("LogLevel", null, "LogLevel values for use with app.Log", this);
            // The negative lookahead keeps every LogLevel name that does not start with "DHTL".
            logLevel.AddDocsFromEnum(typeof(LogLevel), @"^(?!(DHTL))", "LogLevel.");
        }

        public void AddStandardQualityItems()
        {
            ScriptDocItem qual = new ScriptDocItem("PointQuality", null, "Point qualities for use with app.WritePoint", this);
            qual.AddDocsFromEnum(typeof(Valrotia.DataHubAPI.PointQuality), null, "PointQuality.");
        }

        public void AddStandardJsonItems()
        {
            ScriptDocItem json = new ScriptDocItem("JSON", null, "JSON serialization", this);
            json.Add("Json.Serialize(value)", "Serialize an object to a JSON string");
            json.Add("Json.Deserialize(string)", "Deserialize a JSON string to a dictionary-based structure");
        }

        public void AddStandardSystemItems()
        {
            ScriptDocItem system = new ScriptDocItem("System", null, "System functions", this);
            // These entries carry the script expression as their body and have no description.
            // They are created without a parent and then attached by Add.
            system.Add(new ScriptDocItem("ISO System Time", @"DateTime.UtcNow.ToString(""o"")", null, null));
            system.Add(new ScriptDocItem("Json System Time", @"Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds)", null, null));
        }

        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify listeners of a change to the specified property.
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Raised only when a handler is attached; every property setter calls this after
            // storing its new value.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
