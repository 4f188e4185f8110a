/*
 * Names config classes for persistence; ParameterCategories is the exception, since its value,
 * ParameterCategory, is singular, unlike its member name.
 */
namespace Valrotia.DataHubWebView.Literals.VersionSupport.ConfigClassPersistence
{
    public static class ClassNames
    {
        public const string InterfaceLayout = "InterfaceLayout";
        public const string EditableObjectConfig = "EditableObjectConfig";
        public const string ParameterCategories = "ParameterCategory";
        public const string Parameter = "Parameter";
    }
}
