/*
 * Declares an empty, sealed attribute type in the System.Runtime.CompilerServices namespace.
 */
using System;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
    public sealed class SuppressIldasmAttribute : Attribute
    {
    }
}
