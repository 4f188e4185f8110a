/*
 * Holds string keys for named settings. Name and the four script keys index the property list of
 * ActionState. The other keys name further settings such as severity, source, category and
 * condition name.
 */
namespace Plugin_Notification
{
    public class Constants
    {
        public static string Name = "Name";
        public static string EntryConditionScript = "EntryConditionScript";
        public static string ExitConditionScript = "ExitConditionScript";
        public static string EnterScript = "EnterScript";
        public static string ExitScript = "ExitScript";

        public static string Severity = "Severity";
        public static string Source = "Source";
        public static string Category = "Category";

        public static string ConditionName = "ConditionName";
        public static string ScriptDefinitionTemplate = "ScriptDefinition";
    }
}
