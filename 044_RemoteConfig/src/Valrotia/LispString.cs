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
	}
}
