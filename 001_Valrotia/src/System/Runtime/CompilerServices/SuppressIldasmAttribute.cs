using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// When applied to an assembly or module, indicates that
    /// the contents should not be disassembled by the standard
    /// Microsoft Intermediate Language Disassembler.
    /// </summary>
    public sealed class SuppressIldasmAttribute : Attribute
    {
        /// <summary>
        /// The attribute carries no data; only its presence matters.
        /// </summary>
        public SuppressIldasmAttribute() {}
    }
}
