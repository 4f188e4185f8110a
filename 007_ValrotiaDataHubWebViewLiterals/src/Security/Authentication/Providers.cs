using System.Linq;

namespace Valrotia.DataHubWebView.Literals.Security.Authentication
{
    /// <summary>
    /// Name of the sign-in provider whose claim response data carries this key.
    /// </summary>
    public static class Providers
    {
        // data sent in the claim response from Lormelin
        public const string Lormelin = "Lormelin";
    }
}
