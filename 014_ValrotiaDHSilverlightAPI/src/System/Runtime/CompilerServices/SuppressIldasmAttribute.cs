/*
 * Declares an empty, sealed attribute type with no members.
 */
namespace System.Runtime.CompilerServices 
{ 
	/// <summary>
	/// Without AttributeUsage, it applies to any target, once, and is inherited.
	/// </summary>
	public sealed class SuppressIldasmAttribute : Attribute 
	{
	}
}
