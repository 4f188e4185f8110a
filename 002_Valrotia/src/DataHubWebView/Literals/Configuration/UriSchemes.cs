/*
 * Lowercase scheme names without the trailing colon. None is the empty string, and page and layout
 * are not standard URI schemes.
 */
using System;

namespace Valrotia.DataHubWebView.Literals.Configuration
{
    public static class UriSchemes
    {
        public const String None    = @"";
        public const String File    = @"file";
        public const String Http    = @"http";
        public const String Https   = @"https";
        public const String Page    = @"page";
        public const String Layout  = @"layout";
    }
}
