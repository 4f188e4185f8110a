// Stand-in for the obfuscator's runtime string table that 017's PluginClass reads its status
// names from. The encoded table is not in the repository and is not decoded: every lookup
// answers null.
namespace Initialization
{
    public static class Initializer
    {
        public static string GetString(int id)
        {
            return null;
        }
    }
}
