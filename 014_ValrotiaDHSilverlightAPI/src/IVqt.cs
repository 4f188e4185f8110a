/*
 * Read-only view of a point sample: its value, integer quality, numeric timestamp with a local
 * DateTime form, and point name.
 */
using System;

namespace Valrotia.DHSilverlightAPI
{
	public interface IVqt
	{
		object Value { get; }
		int Quality { get; }
		double Timestamp {	get; }
		String PointName { get; }
		DateTime TimestampAsLocalTime { get; }
	}
}
