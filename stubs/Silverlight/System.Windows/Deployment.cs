// Stand-in for Silverlight's System.Windows.Deployment and AssemblyPart: the application package
// (XAP) and the assemblies it lists. Here the application is not deployed as a package, so the
// current deployment lists no parts; a part loads an assembly from its bytes.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace System.Windows
{
    public sealed class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public List<AssemblyPart> Parts { get; } = new List<AssemblyPart>();
    }

    public sealed class AssemblyPart
    {
        /// <summary>
        /// The part's file name within the package.
        /// </summary>
        public string Source { get; set; }

        public Assembly Load(Stream assemblyStream)
        {
            var bytes = new MemoryStream();
            assemblyStream.CopyTo(bytes);
            return Assembly.Load(bytes.ToArray());
        }
    }
}
