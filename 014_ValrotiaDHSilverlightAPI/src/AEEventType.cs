/*
 * Event kinds as bit flags: each member is a distinct power of two, so kinds combine, e.g. SIMPLE
 * | CONDITION gives 5.
 */
using System;

namespace Valrotia.DHSilverlightAPI
{
	[Flags]
	public enum AEEventType
	{
		SIMPLE = 1,
		TRACKING = 2,
		CONDITION = 4,
	}
}
