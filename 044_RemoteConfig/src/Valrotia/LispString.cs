// C# SSharp Scripting API

using System.Windows;

using Valrotia;

namespace Valrotia
{
	public class LispString : Valrotia.DataHubAPI.LispString
	{
		/// <summary>
		/// Passes the string straight to the base type.
		/// </summary>
		public LispString(string s) : base(s) { }

		/// <summary>
		/// The plugins' form of the base's EscapedString: unquoted unless argIsQuoted.
		/// </summary>
		public static string EscapedString(string str, bool argIsQuoted = false)
		{
			return Valrotia.DataHubAPI.LispString.EscapedString(str, argIsQuoted);
		}
	}
}
