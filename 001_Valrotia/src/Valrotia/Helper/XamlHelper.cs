using System;
using System.Reflection;

namespace Valrotia.Helper
{
    /// <summary>
    /// Reads the objects the hub sends as XAML (content, page and control lists). The hub names
    /// the WebView's assemblies (DataHubWebViewApplicationInfrastructure...); here those classes
    /// stand in this assembly, so such names resolve to it.
    /// </summary>
    public static class XamlHelper
    {
        static readonly string[] ProductAssemblyNames = { "DataHubWebViewApplicationInfrastructure" };

        static XamlHelper()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
                Array.IndexOf(ProductAssemblyNames, new AssemblyName(args.Name).Name) >= 0 ? typeof(XamlHelper).Assembly : null;
        }

        /// <summary>
        /// Makes the WebView's assembly names resolve to this assembly.
        /// </summary>
        internal static void ResolveProductAssemblies()
        {
        }

        public static object Load(string xaml)
        {
            ResolveProductAssemblies();
            return System.Windows.Markup.XamlReader.Parse(xaml);
        }
    }

    /// <summary>
    /// Reads plain objects (such as the session handshake answer) from XAML through System.Xaml,
    /// without the WPF presentation framework.
    /// </summary>
    public static class NewXamlHelper
    {
        public static object Load(string xaml)
        {
            XamlHelper.ResolveProductAssemblies();
            return System.Xaml.XamlServices.Parse(xaml);
        }
    }
}
