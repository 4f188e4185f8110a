/*
 * Declares an empty sealed attribute with no members of its own and no usage restrictions.
 */
using System;

namespace System.Runtime.CompilerServices
{
    public sealed class SuppressIldasmAttribute : Attribute
    {
    }
}
