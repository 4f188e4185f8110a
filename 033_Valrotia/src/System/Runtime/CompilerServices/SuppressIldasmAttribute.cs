using System;
namespace System.Runtime.CompilerServices
{
    [SuppressIldasm()]
    public sealed class SuppressIldasmAttribute : Attribute
    {
        /// <summary>
        /// NoInlining keeps this constructor a separate method at every call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SuppressIldasmAttribute()
        {
        }
    }
}
