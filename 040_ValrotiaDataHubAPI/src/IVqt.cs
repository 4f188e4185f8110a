/*
 * Read-only view of a named point's value, quality and timestamp. The timestamp is a double, and a
 * DateTime form in local time is also offered.
 */
using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
	//////////////////////////////////////////////////////////////////////
	//
	// A common value/quality/timestamp interface implemented by several classes
	public interface IVqt
	{
		object Value { get; }
		int Quality { get; }
		double Timestamp { get; }
		String PointName { get; }
		DateTime TimestampAsLocalTime { get; }
    }
	//////////////////////////////////////////////////////////////////////
}
