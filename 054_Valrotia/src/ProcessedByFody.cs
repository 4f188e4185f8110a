/*
 * Sets the assembly's COM GUID and its assembly, file and informational versions, and keeps two
 * internal version strings as compile-time constants.
 */
using System;
using System.Runtime.InteropServices;

[assembly:Guid("a5b1ee82-06ac-4d4e-a1bd-31ee2ae2a2e3")]

[assembly: System.Reflection.AssemblyVersionAttribute("1.0.0.0")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("1.0.0.0")]
[assembly: System.Reflection.AssemblyInformationalVersionAttribute("1.0.0.0")]
internal class ProcessedByFody
{
  internal const string FodyVersion = "2.2.1.0";
  internal const string PropertyChanged = "2.2.4.0";
}
