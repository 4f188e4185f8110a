namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// Suppress ILDASM
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SuppressIldasmAttribute : Attribute
    {
    }
}
