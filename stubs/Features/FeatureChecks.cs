// Stand-in for the obfuscator's runtime class Features.FeatureChecks that 058_PluginQuickTrend
// calls (MyPoint, ChevronButton, ColorPalettes.UsageCounter; 029 calls the same checks under an
// obfuscated name). The runtime and its tables are not in the repository. Its string table is not
// decoded: every GetString answers null, as stubs/Initialization does. FlagIsSet tests the given
// bits against the feature word of the build; the word holds the one bit whose work the project's
// own code describes as done: 1 << 2, history merged into a trend (MyPoint.MergeHistory in both
// copies). 1 << 3 (curve rescaling skipped) is not in it, as ScaleCurveValues describes rescaling.
namespace Features
{
    public static class FeatureChecks
    {
        const int FeatureWord = 1 << 2;

        public static bool FlagIsSet(int flag)
        {
            return (FeatureWord & flag) != 0;
        }

        public static string GetString(int id)
        {
            return null;
        }
    }
}
