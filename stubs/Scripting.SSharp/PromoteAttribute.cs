// Stand-in for the S# script engine (Scripting.SSharp), which no registry serves. It holds only
// the members the project calls.
using System;

namespace Scripting.SSharp.Runtime
{
    /// <summary>
    /// Marks whether a member is offered to scripts: Promote(false) hides it, Promote(true) offers
    /// it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class PromoteAttribute : Attribute
    {
        public PromoteAttribute() : this(true)
        {
        }

        public PromoteAttribute(bool promote)
        {
            Promote = promote;
        }

        public bool Promote { get; private set; }
    }
}
