/*
 * Builds, under a lock, a cache of assemblies and of the public types they export, so that a type
 * can be looked up by its simple or namespace-qualified name. CacheAssembliesAndAllTypes collects
 * assemblies from several sources: deployment parts matched by name prefix, the shared control
 * list, framework and toolkit assemblies reached through one type each, and a map assembly. It
 * drops repeats, then gathers every exported type into AllTypes. FindTypeInAnyAssembly fills the
 * cache when AllTypes is empty and then searches it. Loader exception messages are remembered
 * across calls, so a message already seen is not recorded again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Resources;
using Valrotia.DataHubWebView.Diagnostics;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView
{
    public static class AssemblyHelper
    {
        /// <summary>
        /// Holds the distinct assemblies after caching, minus any whose type loading threw
        /// ReflectionTypeLoadException.
        /// </summary>
        private static List<Assembly> m_AssembliesThatContainTypes;

        /// <summary>
        /// The getter creates the list on first use and returns that same instance every time, so
        /// callers see the Clear and AddRange done during caching.
        /// </summary>
        public static List<Assembly> AssembliesThatContainTypes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get 
            {
                if (m_AssembliesThatContainTypes == null)
                {
                    m_AssembliesThatContainTypes = new List<Assembly>();
                }
                return AssemblyHelper.m_AssembliesThatContainTypes;
            }
        } 

        /// <summary>
        /// Holds the exported types of the cached assemblies; FindTypeInAnyAssembly treats an empty
        /// list as not yet cached.
        /// </summary>
        private static List<Type> m_AllTypes;

        public static List<Type> AllTypes
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get 
            {
                if (m_AllTypes == null)
                {
                    m_AllTypes = new List<Type>();
                }
                return AssemblyHelper.m_AllTypes; 
            }
        }

        /// <summary>
        /// Holds loader exception messages already seen, kept across calls so each distinct message
        /// is added once.
        /// </summary>
        private static IList<string> m_LoaderExceptions = new List<string>();

        /// <summary>
        /// The application version and its build date, e.g. "10.0.2.948 (2023-03-02)", for the trace
        /// log, the branding data and the About box; leadingSpace puts a space before it, for text
        /// that follows a caption.
        /// </summary>
        public static string GetFormattedVersionAndBuildDate(bool leadingSpace)
        {
            // The custom format yyyy-MM-dd writes the date as year-month-day with literal hyphens,
            // whatever the current culture's date pattern.
            return string.Format("{0}{1} ({2:yyyy-MM-dd})", leadingSpace ? " " : string.Empty, VersionHelper.AppVersion, Valrotia.Version.VersionDate);
        }

        /// <summary>
        /// Guards both cache lists; the lock is reentrant, so the caching call made while
        /// FindTypeInAnyAssembly holds it does not block.
        /// </summary>
        private static object cacheLock = new object();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CacheAssembliesAndAllTypes()
        {
            lock (cacheLock)
            {
                // Kept false, so the informational and duplicate-name traces below stay off and
                // only unexpected exceptions are traced.
                const bool verbose = false;

                List<Assembly> list = new List<Assembly>();
                list.AddRange(GetLoadedAssemblies("DataHubWebView"));
                list.AddRange(GetLoadedAssemblies("CircularGauge"));
                list.AddRange(GetControlAssemblies());
                list.AddRange(GetSystemAssemblies());
                list.AddRange(GetThirdPartyAssemblies());
                // Clearing before refilling makes a repeated call rebuild the cache rather than
                // append to it; Distinct drops an assembly reached through more than one source.
                AssembliesThatContainTypes.Clear();
                AssembliesThatContainTypes.AddRange(list.Distinct().ToList());

                AllTypes.Clear();
                // The loop enumerates a copy because the catch block removes assemblies from the
                // live list, and changing a List during its own enumeration would throw.
                foreach (Assembly a in AssembliesThatContainTypes.ToList())
                {
                    try
                    {
                        AllTypes.AddRange(a.GetExportedTypes());
                    }
                    catch (ReflectionTypeLoadException rtle)
                    {
                        // New messages are recorded only when at least one loader message has not
                        // been seen before.
                        if (rtle.LoaderExceptions.Any(x => !m_LoaderExceptions.Contains(x.Message)))
                        {
                            if (verbose) Trace.TraceInformation(string.Format("{0}: {1}. Loader exceptions follow...", rtle.GetType().Name, rtle.Message), true);
                            foreach (Exception x in rtle.LoaderExceptions)
                            {
                                if (!m_LoaderExceptions.Contains(x.Message))
                                {
                                    if (verbose) Trace.TraceInformation(string.Format("{0}: {1}", x.GetType().Name, x.Message), true);
                                    m_LoaderExceptions.Add(x.Message);
                                }
                            }
                        }

                        if (verbose) Trace.TraceWarning(string.Format("Loading Types from assembly {0} produced loader exceptions. The assembly will no longer be checked for Types.",
                            a.FullName), true);
                        // The failing assembly is removed and none of its types are kept; any
                        // other exception, caught below, is traced but leaves the assembly in the
                        // list.
                        AssembliesThatContainTypes.Remove(a);
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(string.Format("{0}: {1}", ex.GetType().Name, ex.Message), true);
                    }
                }

                // Finds types that share a simple name, which a lookup by simple name cannot tell
                // apart; the query is lazy and is only enumerated when verbose is on.
                var grouped = from byName in AllTypes.GroupBy(t => t.Name)
                              where byName.Count() > 1
                              select byName;
                if (verbose)
                {
                    foreach (IGrouping<string, Type> g in grouped.OrderBy(g => g.Key))
                    {
                        foreach (Type type in g)
                        {
                            Trace.TraceWarning(string.Format("Duplicate Type name: {0} ({1}).", g.Key, type.FullName), true);
                        }
                    }
                }
            }
        }

        private static IDictionary<string, Type> m_FoundTypes = new Dictionary<string, Type>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Assembly> GetLoadedAssemblies(string assemblyNameStartsWith)
        {
            // A null prefix becomes empty, and every source starts with the empty string, so all
            // deployment parts are then loaded.
            if (assemblyNameStartsWith == null)
                assemblyNameStartsWith = string.Empty;
            // Each matching part's source serves as a relative resource URI whose stream is loaded
            // as an assembly; for example, the prefix "CircularGauge" matches "circulargauge.dll"
            // under OrdinalIgnoreCase.
            List<Assembly> l =
            (from AssemblyPart assemblyPart in Deployment.Current.Parts
             where assemblyPart.Source.StartsWith(assemblyNameStartsWith, StringComparison.OrdinalIgnoreCase)
             let stream = Application.GetResourceStream(new Uri(assemblyPart.Source, UriKind.Relative))
             select new AssemblyPart().Load(stream.Stream)).ToList();
            return l;
        }

        private static List<Assembly> m_ControlAssemblies;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Assembly> GetControlAssemblies()
        {
            // The same list is returned on every call, so anything added to it is picked up by the
            // next CacheAssembliesAndAllTypes.
            if (m_ControlAssemblies == null)
            {
                m_ControlAssemblies = new List<Assembly>();
            }
            return AssemblyHelper.m_ControlAssemblies;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Assembly> GetSystemAssemblies()
        {
            // One type from each wanted framework or toolkit assembly is enough to reach that
            // assembly. (The Silverlight toolkit's drag-drop and accordion assemblies have no WPF
            // counterpart here.)
            return new List<Assembly>
            {
                typeof(System.Int16).Assembly,
                typeof(Visibility).Assembly,
                typeof(System.Windows.Media.FontFamily).Assembly,
                typeof(FontStyles).Assembly,
                typeof(System.Windows.Controls.Calendar).Assembly,
                typeof(System.Windows.Controls.DataGrid).Assembly,
                typeof(System.Windows.Controls.DataVisualization.Charting.Chart).Assembly,
                typeof(System.Windows.Controls.AutoCompleteBox).Assembly,
                typeof(System.Windows.Controls.Page).Assembly,
                typeof(System.Windows.Controls.DockPanel).Assembly
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Assembly> GetThirdPartyAssemblies()
        {
            // One type from the map assembly is enough to reach that assembly.
            return new List<Assembly>
            {
                typeof(WebView.Stubs.Maps.MapControl.AnimationLevel).Assembly
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Type FindTypeInAnyAssembly(string typeName)
        {
            // A dot marks a namespace-qualified name, compared with FullName; otherwise Name is
            // used, so "DataGrid" and "System.Windows.Controls.DataGrid" both match the same type.
            bool compareFullName = typeName.Contains('.');
            lock (cacheLock)
            {
                while (true)
                {
                    // An empty cache triggers a full build.
                    if (AllTypes.Count == 0)
                    {
                        CacheAssembliesAndAllTypes();
                    }
                    break;
                }
            }

            // The comparison is ordinal and case-sensitive; the first match in cache order wins,
            // and null is returned when nothing matches.
            return AllTypes.FirstOrDefault(t => (compareFullName ? t.FullName : t.Name).Equals(typeName, StringComparison.Ordinal));
        }

    } // end AssemblyHelper
}
