/*
 * Anchored at the start: it matches "/Content/Common/" or "/Content/Organizations/" followed by
 * exactly one segment and a slash.
 */
namespace Valrotia.DataHubWebView.Literals.Deployment
{
    public static class RegExPatterns
    {
        public const string ContentCommonOrContentOrganization = @"^/Content/(Common/|Organizations/[^/]+/)";
    }
}
