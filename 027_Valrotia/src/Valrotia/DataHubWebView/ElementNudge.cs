/*
 * Sixteen nudge values numbered 0 through 15: four plain directions, then small, medium and large
 * steps for each direction.
 */
namespace Valrotia.DataHubWebView
{
    public enum ElementNudge
    {
        NudgeLeft,
        NudgeRight,
        NudgeUp,
        NudgeDown,
        /// <summary>
        /// The sized variants run in groups of three per direction, in the order left, right, up,
        /// down.
        /// </summary>
        NudgeLeftSmall,
        NudgeLeftMedium,
        NudgeLeftLarge,
        NudgeRightSmall,
        NudgeRightMedium,
        NudgeRightLarge,
        NudgeUpSmall,
        NudgeUpMedium,
        NudgeUpLarge,
        NudgeDownSmall,
        NudgeDownMedium,
        NudgeDownLarge
    }
}
