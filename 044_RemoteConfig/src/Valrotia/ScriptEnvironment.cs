/*
 * Hosts a scripting environment on top of the engine's process-wide runtime host. The first
 * instance to initialize installs a custom assembly manager and object binding, registers the
 * types scripts may use, and then closes the host to further assemblies. Types and members are
 * admitted only if they pass name patterns, the excluded file and stream types, parameter-name
 * checks and an owner-thread check. Each instance keeps its own compiled context with DEBUG and
 * setPoint functions, plus a debug log gated by stackable flags. It also has helpers to build and
 * run script expressions, raise script-defined events, check script-call arguments and convert
 * values to and from JSON.
 */
using System;
using System.Collections.Generic;
using Scripting.SSharp;
using Scripting.SSharp.Runtime;
using Scripting.SSharp.Runtime.Promotion;
using System.IO;
using System.Windows;
using System.Linq;
using System.Dynamic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Valrotia.DataHubAPI;
using System.Windows.Media.Animation;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Text;
using Newtonsoft.Json;
using System.Xaml;
using Newtonsoft.Json.Serialization;
namespace Valrotia
{
    public class ScriptEnvironment : IDisposable
    {
        /// <summary>
        /// While set, the assembly manager cancels type and assembly additions that are attempted
        /// from any thread other than this one.
        /// </summary>
        public ThreadClass OwnerThread { get; private set; }

        private ScriptContext _scriptContext;
        /// <summary>
        /// Guards one-time setup of this instance's context; RuntimeHostLockObject is static
        /// because the runtime host is shared by all instances.
        /// </summary>
        private object ContextLockObject = new object();

        /// <summary>
        /// Static, so the runtime host is configured once and shared; later environments reuse the
        /// manager and binding created for the first one.
        /// </summary>
        static private bool IsRuntimeHostInitialized = false;
        static private object RuntimeHostLockObject = new object();

        private bool IsContextInitialized = false;
        private bool disposedValue;
        /// <summary>
        /// When true, the pattern exclusions, the late assembly rejection and the parameter checks
        /// in the object binding are applied.
        /// </summary>
        private bool limitedScripting = true;

        public ScriptEnvironment(ThreadClass ownerThread)
        {
            // Assigned before InitializeEngine because the assembly manager reads OwnerThread
            // while types and assemblies are added during that call.
            OwnerThread = ownerThread;
            InitializeEngine();
        }


        public ScriptMessageCollection DebugMessages { get; private set; }

        public ScriptContext scriptContext
        {
            get
            {
                // Each read passes through InitializeEngine, which does nothing after its first
                // entry, so callers get the context created there.
                InitializeEngine();
                return _scriptContext;
            }
        }
        public void InitializeEngine()
        {
            lock (ContextLockObject)
            {
                if (!IsContextInitialized)
                {
                    // The flag is set before the work, so the scriptContext getter used below
                    // re-enters this method (lock is reentrant on the same thread) and returns at
                    // once. If a later step throws, the instance still counts as initialized and
                    // is not set up again.
                    IsContextInitialized = true;
                    lock (RuntimeHostLockObject)
                    {
                        if (!IsRuntimeHostInitialized)
                        {
                            IsRuntimeHostInitialized = true;
                            var nextId = 0;
                            var assemblyManager = (AssemblyManager)null;
                            if (nextId == 0)
                            {
                                // The manager and binding keep a reference to this instance, so
                                // their thread and limitedScripting checks read the first
                                // initializing environment's settings for every later environment
                                // too.
                                assemblyManager = new ScriptEnvironmentAssemblyManager(this);
                                var objectBinding = new ScriptEnvironmentObjectBinding(this);
                                RuntimeHost.AssemblyManager = assemblyManager;
                                RuntimeHost.Binder = objectBinding;
                            }
                            RuntimeHost.Initialize();
                            assemblyManager = RuntimeHost.AssemblyManager as AssemblyManager;
                            if (nextId == 0)
                                AddTypesToRuntimeHost();
                            // Closing the manager comes after the registrations above, because
                            // once RejectFutureAssemblies runs, every later assembly is cancelled
                            // while limitedScripting is on.
                            if ((object)assemblyManager is ScriptEnvironmentAssemblyManager)
                                (assemblyManager as ScriptEnvironmentAssemblyManager).RejectFutureAssemblies();
                        }
                    }
                    // Starts with compile, run-time and debug messages recorded; this entry stays
                    // on the flag stack until removed with the same value.
                    AddDebugFlags(ScriptMessageType.CompileError | ScriptMessageType.RunTimeError | ScriptMessageType.DebugMessage);
                    DebugMessages = new ScriptMessageCollection();
                    // Compiling a trivial script is how a ready context is obtained from the
                    // engine; the script itself is never run.
                    var compiledScript = Script.Compile("false;");
                    _scriptContext = (ScriptContext)compiledScript.Context;
                    // Makes DEBUG and setPoint callable as functions from scripts run in this
                    // context.
                    scriptContext.SetFunction<ScriptDebug>("DEBUG");
                    scriptContext.SetFunction<PointWriter>("setPoint");
                }
            }
        }

        /// <summary>
        /// Registers the types scripts may name directly, either under their own short name or
        /// under an explicit alias, and adds assemblies through the manager. Runs before
        /// RejectFutureAssemblies, so the AddAssembly calls here are not refused for being late.
        /// </summary>
        void AddTypesToRuntimeHost()
        {
            var assemblyManager = RuntimeHost.AssemblyManager as ScriptEnvironmentAssemblyManager;
            AddType(typeof(Convert));
            // Only the regex decides; each match is registered under its short Name, so a generic
            // type keeps its arity suffix, as in List`1.
            AddNamespace(typeof(CollectionBase).Assembly, @"^System\.Collections\..+");
            AddType(typeof(Math));
            AddWpfAnimation();
            AddType(typeof(TimeSpan));
            AddType(typeof(DateTime));
            // Aliases give scripts the .NET names of primitive types, so Int32 resolves to int and
            // String to string.
            AddType("Double", typeof(double));
            AddType("Int32", typeof(int));
            AddType("Int64", typeof(long));
            AddType("String", typeof(string));
            AddType("LogLevel", typeof(LogLevel));
            AddType("LogFacility", typeof(LogFacility));
            AddType("StringBuilder", typeof(StringBuilder));
            AddType("Regex", typeof(Regex));
            AddType("Json", typeof(Json));
            AddType("CultureInfo", typeof(CultureInfo));
            AddType("PointQuality", typeof(PointQuality));
            assemblyManager.AddAssembly(typeof(System.Xml.XPath.XPathNavigator).Assembly);
            assemblyManager.AddAssembly(typeof(System.Xml.Linq.XDocument).Assembly);
            assemblyManager.RegisterSingleType(typeof(Scripting.SSharp.Runtime.Promotion.Expando));
            assemblyManager.AddAssembly(typeof(System.Linq.Enumerable).Assembly);
            assemblyManager.AddAssembly(typeof(JsonTextWriter).Assembly);
            AddNamespace(typeof(System.Linq.Enumerable).Assembly, @"^System\..Linq\..+$");
        }

        /// <summary>
        /// Offers scripts WPF's animation types; where WPF is missing (Mono) there are none.
        /// </summary>
        void AddWpfAnimation()
        {
            // Only file-not-found and type-load failures are swallowed; any other exception still
            // propagates out of initialization.
            try
            {
                AddWpfAnimationAssemblies();
            }
            catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
            {
            }
        }

        /// <summary>
        /// NoInlining keeps the WPF type references in their own method, so the JIT resolves them
        /// when this method is compiled inside AddWpfAnimation's try block, where a failure can be
        /// caught.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void AddWpfAnimationAssemblies()
        {
            AddAssembly(typeof(DoubleAnimation));
            AddAssembly(typeof(Storyboard));
        }

        public void AddType(string alias, Type type)
        {
            // Registers on the static runtime host, so the alias is visible to every environment,
            // not just this one.
            RuntimeHost.AddType(alias, type);
        }
        public void AddType(Type type)
        {
            // Uses the short name, so System.Convert is registered as Convert.
            AddType(type.Name, type);
        }

        public void RegisterType(Type type)
        {
            var assemblyManager = RuntimeHost.AssemblyManager as ScriptEnvironmentAssemblyManager;
            // Takes the static lock because the manager behind RuntimeHost is shared by all
            // environments.
            lock (RuntimeHostLockObject)
            {
                assemblyManager.RegisterSingleType(type);
            }
        }
        void AddAssembly(Type type)
        {
            RuntimeHost.AssemblyManager.AddAssembly(type.Assembly);
        }
        void AddNamespace(Assembly assembly, string namePattern)
        {
            // Scans only public exported types and registers each one whose FullName matches the
            // regex under its short Name.
            var packages = assembly.GetExportedTypes();
            foreach (var type in packages)
            {
                if (Regex.IsMatch(type.FullName, namePattern))
                    RuntimeHost.AssemblyManager.AddType(type.Name, type);
            }
        }

        public bool IsTypeDefined(Type t)
        {
            // Looks the type up by short Name only, so a registered type with the same Name from
            // another namespace also counts; null returns false.
            return t != null && RuntimeHost.HasType(t.Name);
        }

        public void DumpTypes(string filename)
        {
            // Initialization runs first so the host's manager has been created before it is used.
            InitializeEngine();
            var assemblyManager = RuntimeHost.AssemblyManager as ScriptEnvironmentAssemblyManager;
            lock (RuntimeHostLockObject)
            {
                assemblyManager.DumpTypes(filename);
            }
        }

        /// <summary>
        /// Assembly manager that admits types and assemblies only from the owner thread. While
        /// scripting is limited, it also rejects types whose full names match the exclusion
        /// patterns, and refuses every assembly once RejectFutureAssemblies has run.
        /// </summary>
        private class ScriptEnvironmentAssemblyManager : AssemblyManager
        {
            ScriptEnvironment MyEnvironment;
            /// <summary>
            /// Regexes tested against full type names; for example System.IO.File,
            /// System.Xml.XmlReader (contains Reader), System.Xml.XmlWriter (contains Write) and
            /// any name containing DataHubAPI all match.
            /// </summary>
            List<string> ExcludedTypePatterns = new List<string>()
             {
                @"^System\.IO\..*",
                @"^System\.Windows\.(Baml2006|Shell)(\..*|$)",
                @".*(Write|Reader|Exporter|Stream).*",
                @".*DataHubAPI.*",
                @"^Microsoft\.Win32(\..+|$)",
                @"^System\.Windows\.(Resources|Markup|Navigation|Automation|Diagnostics|Interop|Ink|Threading|Clipboard|DataObject)(\..+|$)",
                @"^System\.Windows\.Media\.Media3D\..+",
                @"^System\.Windows\.Documents\.(Serialization|DocumentStructures)(\..+|$)",
                @"^System\.Windows\.Annotations\.Storage(\..+|$)",
                @"^System\.Linq\.Dynamic(\..+|$)",
                 @"^System\.Xml\.(Xsl|Resolvers|XmlConfiguration|Linq)(\..+|$)",
            };
            /// <summary>
            /// A match here would override the exclusions; the list is empty, so Any returns false
            /// and the exclusion patterns alone decide.
            /// </summary>
            List<string> IncludedTypePatterns = new List<string>()
            {
            };
            /// <summary>
            /// Set by RejectFutureAssemblies; from then on the thread check for assemblies is
            /// skipped and only limitedScripting decides.
            /// </summary>
            bool InitializationComplete = false;
            public ScriptEnvironmentAssemblyManager(ScriptEnvironment env)
            {
                MyEnvironment = env;
            }

            protected override void LoadAssemblies()
            {
                base.LoadAssemblies();
                // Drops whatever the base load put into WorkingAssemblies, so the list holds only
                // assemblies added afterwards.
                WorkingAssemblies.Clear();
            }

            protected override void ScanAssemblies()
            {
                base.ScanAssemblies();
            }
            protected override AssemblyTypeHandlerEventArgs OnBeforeAddType(Assembly assembly, Type type)
            {
                var e = base.OnBeforeAddType(assembly, type);
                // The thread check comes first: while an owner thread is set, a type offered from
                // any other thread is cancelled, whatever its name.
                if (MyEnvironment.OwnerThread != null && Thread.CurrentThread.ManagedThreadId != MyEnvironment.OwnerThread.Thread.ManagedThreadId)
                {
                    e.Cancel = true;
                }
                else if (!IncludedTypePatterns.Any(x => Regex.IsMatch(type.FullName, x)) && ExcludedTypePatterns.Any(x => Regex.IsMatch(type.FullName, x)) && MyEnvironment.limitedScripting)
                {
                    // Cancelled when no inclusion pattern matches, an exclusion pattern does and
                    // scripting is limited; for example System.IO.Path matches ^System\.IO\..* and
                    // is dropped.
                    e.Cancel = true;
                }
                return e;
            }
            protected override AssemblyHandlerEventArgs OnBeforeAddAssembly(Assembly assembly)
            {
                var e = base.OnBeforeAddAssembly(assembly);
                // After initialization every assembly is refused while scripting is limited, no
                // matter which thread asks.
                if (InitializationComplete)
                {
                    if (MyEnvironment.limitedScripting)
                        e.Cancel = true;
                }
                else if (MyEnvironment.OwnerThread != null && Thread.CurrentThread.ManagedThreadId != MyEnvironment.OwnerThread.Thread.ManagedThreadId)
                {
                    e.Cancel = true;
                }
                return e;
            }

            public void RejectFutureAssemblies()
            {
                InitializationComplete = true;
            }

            /// <summary>
            /// Writes the registered types, short types, namespaces (with flagged methods) and
            /// working assemblies as plain text. Nothing is written when the target directory does
            /// not exist, as with a bare file name whose directory part is empty. Write errors are
            /// swallowed and the method always returns true.
            /// </summary>
            public bool DumpTypes(string filename)
            {
                var sb = new StringBuilder();
                sb.Append("Types:\n");
                foreach (var t in Types.Keys)
                {
                    sb.Append(t + " = " + Types[t].FullName + "\n");
                }
                sb.Append("\nShort Types:\n");
                foreach (var t in ShortTypes.Keys)
                {
                    sb.Append(t + " = " + ShortTypes[t].FullName + "\n");
                }
                sb.Append("\nNamespaces:\n");
                foreach (var n in Namespaces.Keys)
                {
                    sb.Append("\nNamespace: " + n + "\n");
                    foreach (var t in Namespaces[n])
                    {
                        sb.Append(t.Name + " = " + t.FullName + "\n");
                        ValidateType(t, sb);
                    }
                }
                sb.Append("\nWorking Assemblies:\n");
                foreach (var a in WorkingAssemblies)
                {
                    sb.Append(a.FullName + "\n");
                }
                try
                {
                    if (Directory.Exists(Path.GetDirectoryName(filename)))
                        File.WriteAllText(filename, sb.ToString());
                }
                catch { }
                return true;
            }

            /// <summary>
            /// Notes each public method with a parameter whose name contains file in any case, such
            /// as fileName or FILE.
            /// </summary>
            private void ValidateType(Type type, StringBuilder sb)
            {
                foreach (var m in type.GetMethods())
                {
                    var parameters = m.GetParameters();
                    if (sb != null)
                    {
                        foreach (var p in parameters)
                        {
                            if (p.Name.IndexOf("file", StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                sb.Append("    Method " + m.Name + " contains argument: " + p.Name + "\n");
                            }
                        }
                    }
                }
            }
            public void RegisterSingleType(Type type)
            {
                RegisterType(type);
            }
        }


        /// <summary>
        /// Member binding filter applied on top of the base rules. It refuses properties and fields
        /// whose type is, or derives from, File, Directory or Stream. While scripting is limited,
        /// it also refuses methods with such parameter types or with a parameter named like
        /// filename. Results are cached per member.
        /// </summary>
        private class ScriptEnvironmentObjectBinding : DefaultObjectBinding
        {
            public List<Type> ExcludedTypes = new List<Type>()
            {
                typeof(File),
                typeof(Directory),
                typeof(Stream),
            };
            public List<string> ExcludedNames = new List<string>()
            {
                "filename",
            };
            ScriptEnvironment MyEnvironment;

            public ScriptEnvironmentObjectBinding(ScriptEnvironment env)
            {
                MyEnvironment = env;
            }
                
            /// <summary>
            /// Returns the distinct return types of the get_Item methods (indexers), or the type
            /// itself when it has none; List&lt;Stream&gt; gives Stream, FileStream gives
            /// FileStream.
            /// </summary>
            private Type[] GetItemTypes(Type collectionType)
            {
                var items = collectionType.GetMethods().Where(method => method.Name == "get_Item");
                var resultType = items.Select(method => method.ReturnType).Distinct();
                var resultArray = resultType.ToArray();
                if (resultArray.Length == 0)
                    return new Type[] { collectionType };
                return resultArray;
            }
            private bool IsExcludedType(Type[] objectTypes)
            {
                // A type counts when it equals an excluded type or derives from it, so FileStream
                // and MemoryStream are caught through Stream.
                if (ExcludedTypes.Any(excluded => objectTypes.Any(t => (t == excluded) || t.IsSubclassOf(excluded))))
                {
                    return true;

                }
                return false;
            }

            /// <summary>
            /// Keyed by MemberInfo; the first answer for a member is reused on every later call,
            /// even if limitedScripting changes afterwards.
            /// </summary>
            private Dictionary<MemberInfo, bool> CanBindCache = new Dictionary<MemberInfo, bool>();
            public override bool CanBind(MemberInfo member)
            {
                if (CanBindCache.ContainsKey(member))
                    return CanBindCache[member];
                var canBind = base.CanBind(member);
                if (canBind)
                {
                    if (member is MethodInfo)
                    {
                        var methodInfo = (member as MethodInfo).GetParameters();
                        if (MyEnvironment.limitedScripting)
                        {
                            foreach (var parameter in methodInfo)
                            {
                                // Substring match in any case, so parameters named filename,
                                // sourceFileName or FILENAME all block the method.
                                if (ExcludedNames.Any(x => parameter.Name.IndexOf(x, StringComparison.InvariantCultureIgnoreCase) >= 0))
                                {
                                    canBind = false;
                                    break;
                                }
                                // Parameter types are checked through their indexer item types, so
                                // a List<Stream> parameter is caught through its Stream items.
                                var itemTypes = GetItemTypes(parameter.ParameterType);
                                if (IsExcludedType(itemTypes))
                                {
                                    canBind = false;
                                    break;
                                }
                            }
                        }
                    }
                    else if (member is PropertyInfo)
                    {
                        // Properties and fields are checked on their own type only, and regardless
                        // of limitedScripting.
                        var itemTypes = new Type[] { (member as PropertyInfo).PropertyType };
                        if (IsExcludedType(itemTypes))
                        {
                            canBind = false;
                        }
                    }
                    else if (member is FieldInfo)
                    {
                        var itemTypes = new Type[] { (member as FieldInfo).FieldType };
                        if (IsExcludedType(itemTypes))
                        {
                            canBind = false;
                        }
                    }
                }
                // Both refusals and approvals are cached, including members the base binding
                // already refused.
                CanBindCache[member] = canBind;
                return canBind;
            }
        }
 
        /// <summary>
        /// Shared through Instance, so Json.NET's per-resolver contract cache is reused across
        /// calls; it routes Expando to the custom converter and drops members marked XmlIgnore.
        /// </summary>
        private class JsonExpandoContractResolver : DefaultContractResolver
        {
            public static readonly JsonExpandoContractResolver Instance = new JsonExpandoContractResolver();

            protected override JsonContract CreateContract(Type objectType)
            {
                var result = base.CreateContract(objectType);
                if (objectType == typeof(Expando))
                {
                    result.Converter = new JsonExpandoConverter();
                }
                return result;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var result = base.CreateProperty(member, memberSerialization);
                // The attribute is read from the member itself, so fields and renamed JSON
                // properties are handled as well.
                if (Attribute.IsDefined(member, typeof(XmlIgnoreAttribute)))
                {
                    // Both directions are turned off, so such a member is neither written nor read
                    // back.
                    result.ShouldDeserialize = (x) => false;
                    result.ShouldSerialize = (x) => false;
                }
                else if (typeof(Valrotia.SettingsProperty).IsAssignableFrom(result.DeclaringType))
                {
                    // Only the Value property of a SettingsProperty is affected: it is omitted
                    // when that instance's Type is password in any case, such as Password or
                    // PASSWORD, while other entries keep their Value.
                    if (result.PropertyName == "Value")
                    {
                        result.ShouldSerialize = (instance) =>
                        {
                            return !(instance as Valrotia.SettingsProperty).Type.Equals("password", StringComparison.InvariantCultureIgnoreCase);
                        };
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Writes an Expando as a JSON object built from its fields; reading one back is refused
        /// with NotSupportedException.
        /// </summary>
        private class JsonExpandoConverter : JsonConverter
        {
            public override bool CanRead
            {
                get
                {
                    return true;
                }
            }
            public override bool CanWrite
            {
                get
                {
                    return true;
                }
            }
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Expando);
            }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                throw new NotSupportedException("Reading Expando values from JSON is not supported.");
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                }
                else
                {
                    var expando = (Expando)value;
                    var resolver = serializer.ContractResolver as DefaultContractResolver;
                    writer.WriteStartObject();
                    // Each field becomes one property, and its value is serialized by the same
                    // serializer, so a nested Expando goes back through the resolver and this
                    // converter.
                    foreach (var p in expando.Fields)
                    {
                        var v = expando[p];
                        // A DefaultContractResolver applies its naming strategy to the field name;
                        // any other resolver leaves the name unchanged.
                        string propertyName = resolver != null ? resolver.GetResolvedPropertyName(p) : p;
                        writer.WritePropertyName(propertyName);
                        serializer.Serialize(writer, v);
                    }
                    writer.WriteEndObject();
                }
            }
        }
        /// <summary>
        /// Throws a user-facing error when args is null or shorter than minimum. With source DEBUG,
        /// minimum 1 and explanation Message text is required., the message reads DEBUG: Missing
        /// argument. At least 1 argument is required. Message text is required. Trim removes the
        /// trailing space left when explanation is null.
        /// </summary>
        public static void CheckMinimumArguments(string source, object[] args, int minimum, string explanation = null)
        {
            if (args == null || args.Length < minimum)
            {
                throw new ScriptHelperUserException((string.Format("{0}: Missing argument{2}. At least {1} argument{2} {3} required. {4}", source, minimum, minimum == 1 ? string.Empty : "s", minimum == 1 ? "is" : "are", explanation)).Trim());
            }
        }
        /// <summary>
        /// Uses the same message style for the upper bound; args longer than maximum is rejected,
        /// and so is a null args array.
        /// </summary>
        public static void CheckMaximumArguments(string source, object[] args, int maximum, string explanation = null)
        {
            if (args == null || args.Length > maximum)
            {
                throw new ScriptHelperUserException((string.Format("{0}: Too many arguments. At most {1} argument{2} {3} expected. {4}", source, maximum, maximum == 1 ? string.Empty : "s", maximum == 1 ? "is" : "are", explanation)).Trim());
            }
        }
        /// <summary>
        /// Index is zero-based and shown that way in messages, and a missing argument throws only
        /// when isRequired. The runtime type must equal one of types exactly, so a derived type
        /// fails. With types Int32 and Double, the message says Argument 1 must be one of
        /// [Int32,Double].
        /// </summary>
        public static void CheckArgument(string source, object[] args, int index, Type[] types, bool isRequired = true, string explanation = null)
        {
            if (args == null || args.Length <= index)
            {
                if (isRequired)
                    throw new ScriptHelperUserException((string.Format("{0}: Missing argument. Argument {1} is required.", source, index)).Trim());
                return;
            }
            var argType = args[index].GetType();
            if (!(types.Contains(argType)))
            {
                var typeList = string.Empty;
                foreach (var type in types)
                {
                    typeList = typeList + (string.IsNullOrEmpty(typeList) ? "" : ",") + type.Name;
                }
                throw new ScriptHelperUserException((string.Format("{0}: Invalid argument type. Argument {1} must be {2} type {3}.", source, index, types.Length == 1 ? "of" : "one of", types.Length == 1 ? typeList : "[" + typeList + "]")).Trim());
            }
        }

        public ScriptExpression CreateScript(string scriptText, bool isAutoExecute)
        {
            // Convenience form with no context and no label.
            return CreateScript(null, null, scriptText, isAutoExecute);
        }
        public ScriptExpression CreateScript(ScriptContextEx context, string label, string scriptText, bool isAutoExecute)
        {
            return new ScriptExpression(this, context)
            {
                Label = label,
                IsAutoExecute = isAutoExecute,
                ScriptText = scriptText,
            };
        }

        public object RunScript(ScriptExpression expr)
        {
            object result = null;
            // A null expression or empty script text returns null without executing; otherwise the
            // value from StartExecuting is returned.
            if (expr != null && !string.IsNullOrEmpty(expr.ScriptText))
            {
                result = expr.StartExecuting(null);
            }
            return result;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public void FireApplicationEvent(object sender, string eventName, string eventData = null)
        {
            // Does nothing unless a script has defined a function with this name in this
            // environment's context.
            if (scriptContext.HasFunctionDefinition(eventName))
            {
                // Backslashes are escaped before quotes so the quote escapes are not doubled. For
                // example a"b becomes a\"b, giving Evt("a\"b");.
                var code = eventData==null?
                    string.Format("{0}();", eventName):
                    string.Format("{0}(\"{1}\");",eventName, eventData.Replace("\\", "\\\\").Replace("\"", "\\\""));
                var expr = this.CreateScript(code, false);
                // A compile failure skips the call without logging. After running,
                // CompileException is read again, and anything set there is logged as a run-time
                // error against this expression.
                if (expr.CompileException == null)
                {
                    this.RunScript(expr);
                    if (expr.CompileException != null)
                    {
                        var msg = string.Format("Unable to call user-defined application event '{0}' -- run-time error:\n{1}",eventName, expr.CompileException.Message);
                        this.Debug(expr, ScriptMessageType.RunTimeError, msg);
                    }
                }
            }
        }
        /// <summary>
        /// JSON helper that scripts reach under the alias Json; both directions use the shared
        /// Expando-aware resolver.
        /// </summary>
        public class Json
        {
            public static string Serialize(object value)
            {
                var result = JsonConvert.SerializeObject(value, 
                    new JsonSerializerSettings()
                    {
                        ContractResolver = JsonExpandoContractResolver.Instance
                    });
                return result;
            }
            public static object Deserialize(string value)
            {
                // No target type is given, so the result takes whatever shape Json.NET builds for
                // an untyped read.
                var result = JsonConvert.DeserializeObject(value,
                    new JsonSerializerSettings()
                    {
                        ContractResolver = JsonExpandoContractResolver.Instance
                    });
                return result;
            }
        }

        /// <summary>
        /// Backs the script function DEBUG. It requires the current expression under __Expression
        /// in the context and exactly one argument. It then logs that argument as a debug message
        /// on the environment stored under __env, if there is one, and returns null.
        /// </summary>
        public class ScriptDebug : IInvokable
        {
            #region IInvokable Members

            public bool CanInvoke()
            {
                return true;
            }

            public object Invoke(IScriptContext context, object[] args)
            {
                const string source = "DEBUG";
                ScriptExpression expr = context.GetItem("__Expression", false) as ScriptExpression;
                if (expr == null)
                {
                    throw new ScriptHelperUserException((string.Format("{0}: Unable to access ScriptExpression. __Expression is not set.", source)));
                }

                CheckMinimumArguments(source, args, 1, "Message text is required.");
                CheckMaximumArguments(source, args, 1);
            
                ScriptEnvironment se = context.GetItemAs<ScriptEnvironment>("__env", false);
                if (se != null)
                    se.Debug(expr, ScriptMessageType.DebugMessage,args[0]);
                
                return null;
            }

            #endregion

            [Promote(false)]
            public void DEBUG(object message)
            {
            }
        }
        #region Debug Support

        public void Debug(ScriptExpression expression, ScriptMessageType type, object message)
        {
            // A message is kept only when its type is among DebugMessageTypes; with CompileError,
            // RunTimeError and DebugMessage enabled, a DebugMessage is recorded.
            if (DebugMessageTypes.HasFlag(type))
                DebugMessages.Add(expression, type, message);
        }

        public void ClearDebugLog()
        {
            DebugMessages.Clear();
        }

        private void Application_PageLoading(object sender, EventArgs e)
        {
            ClearDebugLog();
        }

        /// <summary>
        /// Each Add pushes a flag set and each Remove takes out the first equal entry; the
        /// effective set is the OR of all entries. After adding A|B and then B, removing B still
        /// leaves A|B, so a flag enabled twice stays on until both entries are gone.
        /// </summary>
        private List<ScriptMessageType> DebugFlagStack = new List<ScriptMessageType>();
        public void RemoveDebugFlags(ScriptMessageType flags)
        {
            // None is never stored, and removing a value that is not on the list leaves the set
            // unchanged.
            if (flags != ScriptMessageType.None)
                DebugFlagStack.Remove(flags);
            RecomputeDebugFlags();
        }
        public void AddDebugFlags(ScriptMessageType flags)
        {
            if (flags != ScriptMessageType.None)
                DebugFlagStack.Add(flags);
            RecomputeDebugFlags();
        }
        public void RecomputeDebugFlags()
        {
            var result = ScriptMessageType.None;
            foreach (var flags in DebugFlagStack)
            {
                result = result | flags;
            }
            DebugMessageTypes = result;
        }

        /// <summary>
        /// A direct assignment is replaced the next time flags are added, removed or recomputed.
        /// </summary>
        public ScriptMessageType DebugMessageTypes { get; set; }
        #endregion


        public ScriptContextEx CreateContext()
        {
            var result = new ScriptContextEx();
            // The implicit conversion passes the wrapper's inner context to InitializeScript,
            // which the ScriptContextEx constructor has already done once.
            RuntimeHost.InitializeScript(result);
            return result;
        }
        
        protected virtual void Dispose(bool disposing)
        {
            // Runs once; only a managed dispose releases this instance's context, and the shared
            // runtime host is left as it is.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _scriptContext?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
