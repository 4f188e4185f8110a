using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Nancy;
using Valrotia;

namespace Plugin_Nancy.Modules
{
    /// <summary>
    /// What the services share: commands to the hub, configuration files, logging, value
    /// conversions, the copy between the plugins' classes and the API models, and templates.
    /// </summary>
    public class ConcreteHelper
    {
        /// <summary>
        /// A template file of a template type: its name without the extension, and its text.
        /// </summary>
        public class TemplateFile
        {
            public string FileName { get; set; }

            public string Body { get; set; }
        }

        public static string DataHubCommand(string command)
        {
            return NancyThread.Current.DataHubCommand(command);
        }

        internal static string DataHubCommand(ConfigBuilder builder)
        {
            // Sends the builder's command and clears it, so the next command is sent alone.
            string command = builder.ToString();
            builder.Clear();
            return DataHubCommand(command);
        }

        /// <summary>
        /// Asks the hub to reload the named plugin, so that it reads its configuration file again.
        /// </summary>
        public static string SendReloadCommand(string pluginName)
        {
            return DataHubCommand("(reload_plugin " + LispString.EscapedString(pluginName, true) + ")");
        }

        /// <summary>
        /// The organization whose features a request asks for: the user's.
        /// </summary>
        public static string GetTargetOrganizationName(NancyContext context)
        {
            return (context.CurrentUser as NancyDataHubIdentity)?.Principal?.Identity?.OrganizationName;
        }

        /// <summary>
        /// The names of the modules loaded in this process that match the pattern (a regular
        /// expression, without case): its native modules, its assemblies, and the plugin DLLs
        /// built into this assembly, each of which stands here as a namespace holding a
        /// PluginClass (plugin_Camera.dll: Plugin_Camera).
        /// </summary>
        public static List<string> GetModuleNames(string pattern)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            IEnumerable<string> names = Process.GetCurrentProcess().Modules.Cast<ProcessModule>().Select(m => m.ModuleName)
                .Concat(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name + ".dll"))
                .Concat(PluginClasses.Value.Select(t => t.Namespace + ".dll"));
            return names.Where(n => regex.IsMatch(n)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        public static bool IsProcessModuleLoaded(string dllName)
        {
            return GetModuleNames("^" + Regex.Escape(dllName) + "$").Count > 0;
        }

        public static bool IsAnyProcessModuleLoaded(IEnumerable<string> dllNames)
        {
            return dllNames != null && dllNames.Any(n => n != null && IsProcessModuleLoaded(n));
        }

        /// <summary>
        /// True when a plugin of one of the DLLs runs: the hub has loaded its PluginClass, which
        /// then stands as the class's Current. Else false, with the reason.
        /// </summary>
        public static bool IsAnyPluginOperational(IEnumerable<string> dllNames, out string reason)
        {
            List<Type> plugins = PluginClasses.Value.Where(t => (dllNames ?? Enumerable.Empty<string>())
                .Any(n => n != null && string.Equals(t.Namespace + ".dll", n, StringComparison.OrdinalIgnoreCase))).ToList();
            reason = plugins.Count == 0 ? "plugin not built" : "plugin not loaded";
            foreach (Type plugin in plugins) {
                MemberInfo current = plugin.GetMember("Current", BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
                object instance = (current as FieldInfo)?.GetValue(null) ?? (current as PropertyInfo)?.GetValue(null, null);
                if (instance != null) {
                    reason = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The plugin classes built into this assembly, found once.
        /// </summary>
        static readonly Lazy<List<Type>> PluginClasses = new Lazy<List<Type>>(() => PermissionHelper.LoadableTypes(typeof(PluginClass).Assembly)
            .Where(t => t.Namespace != null && typeof(PluginClass).IsAssignableFrom(t)).ToList());

        public static void Log(LogFacility facility, LogLevel level, string format, params object[] args)
        {
            NancyThread.Current.DataHubLog(facility, level, args.Length == 0 ? format : string.Format(format, args));
        }

        /// <summary>
        /// Writes the text as the whole file, in UTF-8.
        /// </summary>
        public static void WriteConfigFile(string fileName, string contents)
        {
            File.WriteAllText(fileName, contents, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the settings as XML, as the plugin itself writes them.
        /// </summary>
        public static void WriteConfigFile<T>(T settings, string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, settings);
            }
        }

        public static T ReadConfigFile<T>(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// As the configuration files write booleans: a number is true when not zero; "t" or
        /// "true" (any case) is true; other text is false; null or empty gives null.
        /// </summary>
        public static bool? ToBool(string text)
        {
            if (string.IsNullOrEmpty(text)) {
                return null;
            }
            long number;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
                return number != 0;
            }
            return text.Equals("t", StringComparison.OrdinalIgnoreCase) || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "0x" and the value in upper-case hex, as LispConfigLoader reads it back.
        /// </summary>
        public static string ToHex(int value)
        {
            return "0x" + value.ToString("X", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Decimal, or hex after "0x", as the configuration files write numbers; other text gives 0.
        /// </summary>
        public static int ToInt(string text)
        {
            return NancyThread.ParseInt32(text);
        }

        public static int ToInt(int? value, int defaultValue)
        {
            return value ?? defaultValue;
        }

        /// <summary>
        /// The flag's value when the option is set, else 0: the bits of a flags word one option at a
        /// time.
        /// </summary>
        public static int ToInt(bool? value, int flag)
        {
            return value == true ? flag : 0;
        }

        public static int ToInt(bool? value, Enum flag)
        {
            return ToInt(value, Convert.ToInt32(flag, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Copies each readable property or field of source to the writable property or field of
        /// target with the same name (without case), converting between similar types: nullable
        /// and plain values, enums and their names (or numbers), numbers of other sizes, and text.
        /// The copy is shallow: lists and objects of other classes are left as they are, for the
        /// caller to fill. A null value is copied only when copyNullsToNulls is set; members that
        /// do not convert are left as they are.
        /// </summary>
        public static void CopySimilarTypes(object target, object source, bool copyNullsToNulls = true)
        {
            if (target == null || source == null) {
                return;
            }
            foreach (MemberInfo targetMember in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)) {
                Type targetType = MemberType(targetMember, true);
                if (targetType == null) {
                    continue;
                }
                MemberInfo sourceMember = source.GetType().GetMember(targetMember.Name, MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)
                    .FirstOrDefault(m => MemberType(m, false) != null);
                if (sourceMember == null) {
                    continue;
                }
                try
                {
                    object value = sourceMember is PropertyInfo ? ((PropertyInfo)sourceMember).GetValue(source, null) : ((FieldInfo)sourceMember).GetValue(source);
                    object converted = null;
                    if (value == null ? copyNullsToNulls && (!targetType.IsValueType || Nullable.GetUnderlyingType(targetType) != null) : ConvertValue(value, targetType, out converted)) {
                        if (targetMember is PropertyInfo) {
                            ((PropertyInfo)targetMember).SetValue(target, converted, null);
                        }
                        else {
                            ((FieldInfo)targetMember).SetValue(target, converted);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The type of a property without index or of a field, when it can be written (or read);
        /// else null.
        /// </summary>
        static Type MemberType(MemberInfo member, bool write)
        {
            PropertyInfo property = member as PropertyInfo;
            if (property != null) {
                return property.GetIndexParameters().Length == 0 && (write ? property.CanWrite : property.CanRead) ? property.PropertyType : null;
            }
            FieldInfo field = member as FieldInfo;
            return field != null && !(write && (field.IsInitOnly || field.IsLiteral)) ? field.FieldType : null;
        }

        static bool ConvertValue(object value, Type type, out object converted)
        {
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            converted = value;
            if (value is IEnumerable && !(value is string)) {
                return false;
            }
            if (type.IsInstanceOfType(value)) {
                return true;
            }
            if (plain.IsEnum) {
                // An enum of another type converts by name where the target has the name.
                converted = value is string || value is Enum && Enum.IsDefined(plain, value.ToString()) ? Enum.Parse(plain, value.ToString(), true) : Enum.ToObject(plain, System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
                return true;
            }
            if (plain == typeof(string)) {
                converted = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                return true;
            }
            if (value is Enum && plain.IsPrimitive) {
                converted = System.Convert.ChangeType(System.Convert.ToInt64(value, CultureInfo.InvariantCulture), plain, CultureInfo.InvariantCulture);
                return true;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(plain)) {
                converted = System.Convert.ChangeType(value, plain, CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The import specification as one Lisp list of (name value) pairs, by property name:
        /// text quoted, booleans 1 or 0, enums by name, the columns as a list of such lists; unset
        /// values are left out.
        /// </summary>
        public static string ImportSpecToLisp(IO.Swagger.config.Models.ImportSpecification spec)
        {
            return ToLisp(spec);
        }

        static string ToLisp(object value)
        {
            if (value is string) {
                return LispString.EscapedString((string)value, true);
            }
            if (value is bool) {
                return (bool)value ? "1" : "0";
            }
            if (value is Enum || value is IConvertible) {
                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (value is IEnumerable) {
                return "(" + string.Join(" ", ((IEnumerable)value).Cast<object>().Where(v => v != null).Select(ToLisp)) + ")";
            }
            IEnumerable<string> pairs = value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new { p.Name, Value = p.GetValue(value, null) }).Where(p => p.Value != null)
                .Select(p => "(" + p.Name + " " + ToLisp(p.Value) + ")");
            return "(" + string.Join(" ", pairs) + ")";
        }

        /// <summary>
        /// Adds the plugin's script documentation items, with their children, to the children of
        /// the API's item.
        /// </summary>
        public static void FillDocItems(IEnumerable<Valrotia.Wpf.ScriptDocItem> items, IO.Swagger.config.Models.ScriptDocItem target)
        {
            if (target.Children == null) {
                target.Children = new List<IO.Swagger.config.Models.ScriptDocItem>();
            }
            foreach (Valrotia.Wpf.ScriptDocItem item in items) {
                IO.Swagger.config.Models.ScriptDocItem docItem = IO.Swagger.config.Models.ScriptDocItem.Builder()
                    .Name(item.Name)
                    .Body(item.Body)
                    .Description(item.Description)
                    .Children(new List<IO.Swagger.config.Models.ScriptDocItem>())
                    .Build();
                FillDocItems(item.Children, docItem);
                target.Children.Add(docItem);
            }
        }

        /// <summary>
        /// The user's template files of the type (the files with the extension in its template
        /// folder), by name.
        /// </summary>
        public List<TemplateFile> GetTemplates(NancyContext context, string templateType, string extension)
        {
            string folder = Valrotia.Wpf.ScriptDocItem.TemplateFolderPath(templateType, false);
            if (!Directory.Exists(folder)) {
                return new List<TemplateFile>();
            }
            return Directory.GetFiles(folder, "*." + extension).OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Select(f => new TemplateFile { FileName = Path.GetFileNameWithoutExtension(f), Body = File.ReadAllText(f) }).ToList();
        }

        public T DeserializeTemplateXml<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
