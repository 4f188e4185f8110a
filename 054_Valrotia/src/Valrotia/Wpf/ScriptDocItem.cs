using Scripting.SSharp.Runtime;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DataHubPlugin.Helpers;

namespace Valrotia.Wpf
{
    /// <summary>
    /// Defines an item in the code templates tree control
    /// </summary>
    public class ScriptDocItem : INotifyPropertyChanged
    {
        // Backing store
        private ScriptDocItem              parent;
        private ObservableCollection<ScriptDocItem> children;
        private string                     name;
        private string                     description;
        private string                     body;

        // PropertyChanged event handler
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties

        /// <summary>
        /// Parent code item in the tree (Null for root)
        /// </summary>
        public ScriptDocItem Parent
        {
            get { return parent; }
            set
            {
                // The equality check keeps PropertyChanged from firing when the same parent is
                // assigned again.
                if (Equals(parent, value))
                    return;
                parent = value;
                OnPropertyChanged("Parent");
            }
        }

        /// <summary>
        /// A list of child items
        /// </summary>
        public ObservableCollection<ScriptDocItem> Children
        {
            get { return children; }
            private set
            {
                if (Equals(children, value))
                    return;
                children = value;
                OnPropertyChanged("Children");
            }
        }

        /// <summary>
        /// The name of this template - will be a name per the script language's users command-line naming conventions
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// An optional descrption of what the template does
        /// </summary>
        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                    return;
                description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// The actual template body text
        /// </summary>
        public string Body
        {
            get { return body; }
            set
            {
                if (string.Equals(body, value, StringComparison.Ordinal))
                    return;
                body = value;
                OnPropertyChanged("Body");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructs a CodeItem
        /// </summary>
        /// <param name="name">The name of the script template</param>
        /// <param name="body">The actual template body text</param>
        /// <param name="description">An optional description for the template</param>
        /// <param name="parent">The item under which to add this one, if supplied</param>
        public ScriptDocItem(string name, string body = null, string description = null, ScriptDocItem parent = null)
        {
            // Children is created after the scalar properties and before the parent link, so the
            // new item has an empty list by the time it is attached.
            Name        = name;
            Description = description;
            Body        = body;
            Children    = new ObservableCollection<ScriptDocItem>();
            if (parent != null)
                parent.Add(this);
        }

        /// <summary>
        /// Adds a child item to this item's description tree
        /// </summary>
        /// <param name="name"></param>
        /// <param name="body"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public ScriptDocItem Add(string name, string body, string description)
        {
            // The constructor already attaches the new item to this node. The outer Add then
            // detaches it and adds it again, so it still appears only once, at the end of
            // Children.
            return Add(new ScriptDocItem(name, body, description, this));
        }

        /// <summary>
        /// Adds a descriptive node to the items tree
        /// </summary>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public ScriptDocItem Add(string name, string description)
        {
            return Add(name, null, description);
        }

        /// <summary>
        /// Adds a descriptive node to the items tree
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public ScriptDocItem Add(ScriptDocItem child)
        {
            // Detaching from the old parent first means a node lives in only one Children list at
            // a time.
            if (child.Parent != null)
                child.Parent.Remove(child);
            child.Parent = this;
            Children.Add(child);
            return child;
        }

        /// <summary>
        /// Combines the given ScriptTemplateItem with any existing children sharing the same Name
        /// </summary>
        /// <param name="child"></param>
        /// <returns>The resulting child node</returns>
        public ScriptDocItem Combine(ScriptDocItem child)
        {
            // Names are matched exactly and ordinally, and only the first match is used. When
            // there is a match, the child node itself is dropped and only its children are moved
            // across.
            ScriptDocItem result = Children.FirstOrDefault(x => x.Name == child.Name);
            if (result == null)
                result = Add(child);
            else if (child.Children != null)
            {
                // ToList is needed because each Add removes the subchild from child.Children, and
                // changing that collection during enumeration would throw.
                foreach (ScriptDocItem subchild in child.Children.ToList())
                    result.Add(subchild);
            }
            return result;
        }

        /// <summary>
        /// Removes a child item
        /// </summary>
        /// <param name="child"></param>
        public void Remove(ScriptDocItem child)
        {
            Children.Remove(child);
        }

        /// <summary>
        /// Removes a child item, based on pattern
        /// </summary>
        /// <param name="namePattern"></param>
        public void Remove(string namePattern)
        {
            // namePattern is an unanchored regex, so it matches anywhere in the name. A child with
            // a null Name makes Regex.IsMatch throw. The matches are copied first so removing them
            // does not alter the collection being enumerated.
            List<ScriptDocItem> possibleRemovals = Children.Where(x => Regex.IsMatch(x.Name, namePattern)).ToList();
            foreach (ScriptDocItem possibleRemoval in possibleRemovals)
                Remove(possibleRemoval);
        }

        /// <summary>
        /// Returns the path of the specified folder in the Templates directory, optionally returning the directory from the installation directory, instead
        /// </summary>
        /// <param name="templateFolderName"></param>
        /// <param name="fromInstallDir"></param>
        /// <returns></returns>
        public static string TemplateFolderPath(string templateFolderName, bool fromInstallDir = false)
        {
            // Folders are only created under the config directory. Install-directory paths are
            // returned whether or not they exist.
            string rootDir = fromInstallDir ? PluginClass.m_MainThread.m_InstallDir : PluginClass.m_MainThread.m_ConfigDir;
            string path = Path.Combine(rootDir, "Templates");
            if (!fromInstallDir)
                CreateDirectory(path);
            path = Path.Combine(path, templateFolderName);
            if (!fromInstallDir)
                CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Creates a new directory, surpressing exceptions
        /// </summary>
        /// <param name="name"></param>
        private static void CreateDirectory(string name)
        {
            // Creation failures are swallowed. The caller still gets the path, which may not
            // exist.
            try
            {
                if (!Directory.Exists(name))
                    Directory.CreateDirectory(name);
            }
            catch
            {}
        }

        /// <summary>
        /// Reads example formulas from the given directory and returns a list of ScriptTemplateItems
        /// </summary>
        /// <param name="dirname"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static IEnumerable<ScriptDocItem> ReadExampleFormulas(string dirname, ScriptDocItem parent)
        {
            // A missing directory or any enumeration error gives an empty list. Unreadable files
            // are skipped one by one. The file name without ".tpl" serves as both Name and
            // Description.
            List<ScriptDocItem> items = new List<ScriptDocItem>();
            try
            {
                if (Directory.Exists(dirname))
                {
                    string[] files = Directory.GetFiles(dirname, "*.tpl");
                    foreach (string filename in files)
                    {
                        try
                        {
                            string text = File.ReadAllText(filename);
                            string name = Path.GetFileNameWithoutExtension(filename);
                            ScriptDocItem child = new ScriptDocItem(name, text, name);
                            if (parent != null)
                                parent.Add(child);
                            // Items are returned even when parent is null, so a caller can attach
                            // them elsewhere or pass them to Combine.
                            items.Add(child);
                        }
                        catch
                        {}
                    }
                }
            }
            catch
            {}
            return items;
        }

        public void AddDocsFromPropertyDescriptions(Type type, string prefix = null)
        {
            // Properties would rarely be overwritten, but to keep the list handling proper -- we'll sort and check
            List<PropertyInfo> properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).ToList();
            // Sorting by name keeps the help tree alphabetical.
            properties.Sort((x, y) => x.Name.CompareTo(y.Name));

            foreach (PropertyInfo property in properties)
            {
                DescriptionAttribute description = property.GetCustomAttribute<DescriptionAttribute>();
                PromoteAttribute     promote     = property.GetCustomAttribute<PromoteAttribute>();

                // A property without PromoteAttribute is listed. Only an explicit Promote of false
                // hides it.
                if (promote == null || promote.Promote)
                {
                    string name = (!string.IsNullOrEmpty(prefix) ? prefix : "") + property.Name;
                    string desc = description == null ? "" : description.Description;
                    // With no DescriptionAttribute the text becomes just " (type)", with a leading
                    // space.
                    desc = desc +  " (" + property.PropertyType.TypeName() + ")";
                    Add(name, desc);
                }
            }
        }

        public void AddDocsFromMethodDescriptions(Type type, MethodDocFlags flags, string prefix = null)
        {
            // Methods *can* be overwritten -- let's do a sort & compare thing here, too
            string firstnewname = null;
            // DeclaredOnly leaves out inherited members, such as those from object.
            List<MethodInfo> methods = type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).ToList();
            methods.Sort((x, y) => x.Name.CompareTo(y.Name));
            bool onlyPromoted = flags.HasFlag(MethodDocFlags.OnlyPromoted);
            string semicolon  = flags.HasFlag(MethodDocFlags.Semicolons) ? ";" : "";

            foreach (MethodInfo method in methods)
            {
                DescriptionAttribute description = method.GetCustomAttribute<DescriptionAttribute>();
                PromoteAttribute     promote     = method.GetCustomAttribute<PromoteAttribute>();

                // With OnlyPromoted, a method needs Promote set to true. Without that flag, only
                // an explicit false excludes it.
                if ((onlyPromoted && promote != null && promote.Promote) || (!onlyPromoted && (promote == null || promote.Promote)))
                {
                    string ss   = (!string.IsNullOrEmpty(prefix) ? prefix : "") + method.GetSignature(true) + semicolon;
                    // The newline only follows a real description, so the full signature always
                    // sits on its own last line.
                    string desc = description == null ? "" : description.Description + "\n";
                    // Each signature is compared only with the last one added. The sort by name
                    // keeps same-named overloads next to each other, but not identical signatures
                    // that are separated by a different one.
                    if (ss != firstnewname)
                    {
                        desc += method.GetSignature(false);
                        Add(ss, desc);
                        firstnewname = ss;
                    }
                }
            }
        }

        public void AddDocsFromEnum(Type type, string matchPattern, string prefix)
        {
            // Names are sorted, and a null matchPattern keeps every value.
            List<string> names = Enum.GetNames(type).ToList();
            names.Sort((x, y) => x.CompareTo(y));
            foreach (string name in names)
            {
                if (matchPattern == null || Regex.IsMatch(name, matchPattern))
                {
                    string n = (!string.IsNullOrEmpty(prefix) ? prefix : "") + name;
                    Add(n, null);
                }
            }
        }

        /// <summary>
        /// Adds the template help for the given node
        /// </summary>
        public void AddStandardPointItems()
        {
            // Each AddStandard method adds a new node without checking for an existing one.
            // Calling it twice gives two siblings with the same name.
            ScriptDocItem docs = new ScriptDocItem("Points", null, null, this);
            docs.Add("Name"         , "Fully qualified point name (including domain name)");
            docs.Add("DomainName"   , "Domain name");
            docs.Add("BaseName"     , "Point name with the domain name removed");
            docs.Add("DblVal"       , "Value as double");
            docs.Add("IntVal"       , "Value as integer");
            docs.Add("StrVal"       , "Value as string");
            docs.Add("JsonValue"    , "Value formatted as a valid JSON representation");
            docs.Add("Value"        , "Value as object");
            docs.Add("Quality"      , "Quality as PointQuality");
            docs.Add("DateTime"     , "Timestamp as UTC DateTime");
            docs.Add("Timestamp"    , "Timestamp as UTC OADate (double)");
            docs.Add("IsoTimestamp" , "Timestamp as ISO-8601 string");
            docs.Add("JsonTimestamp", "Timestamp as UTC milliseconds since Jan 1, 1970");
            docs.Add("UnixTimestamp", "Timestamp as UTC seconds since Jan 1, 1970, as a double");
        }

        /// <summary>
        /// Adds the template help for the given node
        /// </summary>
        public void AddStandardMathItems()
        {
            ScriptDocItem docs = new ScriptDocItem("Math", null, "Common math functions", this);
            docs.AddDocsFromMethodDescriptions(typeof(Math), MethodDocFlags.None, "Math.");
            // The pattern is unanchored. It removes any entry whose name has "Round" followed
            // later by "mode".
            docs.Remove("Round.*mode"); // Remove the overloads with round-mode
        }

        /// <summary>
        /// Adds the template help for the given node
        /// </summary>
        public void AddStandardLogItems()
        {
            ScriptDocItem docs = new ScriptDocItem("LogLevel", null, "LogLevel values for use with app.Log", this);
            // The lookahead at the start excludes every value whose name begins with "DHTL".
            docs.AddDocsFromEnum(typeof(LogLevel), "^(?!(DHTL))", "LogLevel.");
        }

        /// <summary>
        /// Adds the template help for the given node
        /// </summary>
        public void AddStandardQualityItems()
        {
            ScriptDocItem docs = new ScriptDocItem("PointQuality", null, "Point qualities for use with app.WritePoint", this);
            docs.AddDocsFromEnum(typeof(PointQuality), null, "PointQuality.");
        }

        /// <summary>
        /// Adds the template help for JSON serialization
        /// </summary>
        public void AddStandardJsonItems()
        {
            ScriptDocItem docs = new ScriptDocItem("JSON", null, "JSON serialization", this);
            docs.Add("Json.Serialize(value)"          , "Serialize an object to a JSON string");
            docs.Add("Json.Deserialize(string)"       , "Deserialize a JSON string to a dictionary-based structure");
        }

        /// <summary>
        /// Adds the template help for the given node
        /// </summary>
        public void AddStandardSystemItems()
        {
            ScriptDocItem docs = new ScriptDocItem("System", null, "System functions", this);
            // Unlike the other nodes, these entries carry a Body to insert and no description.
            docs.Add(new ScriptDocItem("ISO System Time" , "DateTime.UtcNow.ToString(\"o\")", null));
            // Milliseconds since 1970-01-01. For example, one second past the epoch gives 1000.
            docs.Add(new ScriptDocItem("Json System Time", "Convert.ToInt64(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds)", null));
        }

        /// <summary>
        /// Notifies property changed
        /// </summary>
        /// <param name="propertyName"></param>
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local stops an unsubscribe between the check and the call
            // from leaving it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
