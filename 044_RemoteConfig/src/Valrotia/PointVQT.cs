/*
 * Re-exposes the hub's point value record in this namespace; both constructors pass name, value,
 * quality, timestamp and optional flags straight to the base.
 */
using TalmeNix = Valrotia.DataHubAPI;

namespace Valrotia
{
	public class PointVQT : TalmeNix.PointVQT
	{
		public PointVQT(string name, object value, TalmeNix.PointQuality quality, double timestamp) : base(name, value, quality, timestamp) { }
		public PointVQT(string name, object value, TalmeNix.PointQuality quality, double timestamp, TalmeNix.PointVQTFlags flags) : base(name, value, quality, timestamp, flags) { }
	}
}
