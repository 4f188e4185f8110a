/*
 * Declares an attribute with only a parameterless constructor. It has no AttributeUsage, so the
 * defaults apply: any target, once per target, inherited.
 */
namespace System.Runtime.CompilerServices
{
	public sealed class SuppressIldasmAttribute : Attribute
	{
		#region Constructors

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SuppressIldasmAttribute()
		{
		}

		#endregion
	}
}
