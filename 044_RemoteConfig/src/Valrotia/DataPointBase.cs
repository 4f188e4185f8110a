/*
 * Extends the hub's point type with a change event that reports the point, its previous value
 * record and the change flags.
 */
using TalmeNix = Valrotia.DataHubAPI;

namespace Valrotia
{
	public class DataPointBase : TalmeNix.DataPoint
	{
		public delegate void OnChangeDelegate(DataPointBase point, PointVQT previous, ChangeFlags flags);
		public event OnChangeDelegate OnChanged;
	}
}
