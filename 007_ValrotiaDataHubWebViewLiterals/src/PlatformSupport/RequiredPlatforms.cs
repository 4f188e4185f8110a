/*
 * Combines client platform names into pipe-separated sets: Default holds Silverlight|WPF and
 * Mobile holds Silverlight|HTML5, while the two Only members each hold a single platform name with
 * no separator.
 */
using System.Linq;

namespace Valrotia.DataHubWebView.Literals.PlatformSupport
{
    /// <summary>
    /// Literals corresponding to combinations of values from AllClientPlatforms.
    /// </summary>
    public static class RequiredPlatforms
    {
        public const string Default = "" + ClientPlatforms.Silverlight + "|" + ClientPlatforms.WPF + "";
        public const string Mobile = "" + ClientPlatforms.Silverlight + "|" + ClientPlatforms.HTML5 + "";
        public const string SilverlightOnly = ClientPlatforms.Silverlight;
        public const string WPFOnly = ClientPlatforms.WPF;

    }
}
