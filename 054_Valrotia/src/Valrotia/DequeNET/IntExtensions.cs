using System;

namespace Valrotia.DequeNET
{
	internal static class IntExtensions
	{
		/// <summary>
		/// Mod function for int (modulo operator always return postive value if modulo value is postive)
		/// </summary>
		internal static int Mod( this int a, int n )
		{
			if( n == 0 )
				throw new ArgumentOutOfRangeException( "n", "(a mod 0) is undefined." );
			var r = a % n;
			// C# % takes the dividend's sign; -7 mod 3 becomes -1 + 3 = 2.
			return ( ( n > 0 && r < 0 ) || ( n < 0 && r > 0 ) ) ? r + n : r;
		}
	}
}
