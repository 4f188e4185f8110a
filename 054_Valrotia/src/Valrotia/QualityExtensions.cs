/*
 * Good requires every QUALITY_MASK bit to be set, and IsBad is anything not good, so uncertain
 * also counts as bad.
 */
namespace Valrotia
{
	public static class QualityExtensions
	{
		public static bool IsGood(this PointQuality quality)
		{
			return quality.HasFlag(PointQuality.QUALITY_MASK);
		}

		public static bool IsUncertain(this PointQuality quality)
		{
			return (quality & PointQuality.QUALITY_MASK) == PointQuality.UNCERTAIN;
		}

		public static bool IsBad(this PointQuality quality)
		{
			return !quality.IsGood();
		}
	}
}
