/*
 * Pairs a script file name with a flag saying whether it is enabled.
 */
namespace Valrotia
{
    public class ScriptSpecification
    {
        public string FileName;

        public bool IsEnabled;
    }
}
