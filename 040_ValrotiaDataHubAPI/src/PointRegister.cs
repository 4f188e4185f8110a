using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
	//////////////////////////////////////////////////////////////////////
	//
	// Flags that are used by the registerPoint (and in some other commands)
	[Flags]
	public enum PointRegister
	{
		/// <summary>
		/// Values match the corresponding DomainFlags bits so the same numbers are used in both
		/// commands.
		/// </summary>
		QUALIFY = 4,
		ONCEONLY = 8,
		SYNC = 32,
		UNREGISTER = 64
	}
	//////////////////////////////////////////////////////////////////////
}
