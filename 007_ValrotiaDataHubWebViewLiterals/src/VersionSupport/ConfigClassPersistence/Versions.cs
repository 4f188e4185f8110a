/*
 * Lists the config class persistence versions as strings, oldest first, with Current as an alias
 * for V_2_0. Moving to a new version therefore means adding a constant and pointing Current at it,
 * and code comparing against Current follows automatically.
 */
namespace Valrotia.DataHubWebView.Literals.VersionSupport.ConfigClassPersistence
{
    public static class Versions
    {
        // current serializaion version
        public const string Current = V_2_0;

        public const string V_0_8 = "0.8";
        public const string V_0_9 = "0.9";
        public const string V_0_91 = "0.91";
        public const string V_0_92 = "0.92";
        public const string V_1_0 = "1.0";
        public const string V_1_1 = "1.1";
        public const string V_1_2 = "1.2";
        public const string V_1_3 = "1.3";
        public const string V_1_4 = "1.4";
        public const string V_2_0 = "2.0"; // Same version as Current currently
    }
}
