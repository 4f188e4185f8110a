// Stand-in for Nancy.Authentication.Basic 1.x: reads the "Authorization: Basic" header, asks the
// user validator for the identity of the user name and password, sets it as the request's
// CurrentUser, and asks the client for credentials on a 401 answer.
using System;
using System.Text;
using Nancy.Bootstrapper;
using Nancy.Security;

namespace Nancy.Authentication.Basic
{
    public interface IUserValidator
    {
        /// <summary>
        /// The identity of the user, or null when the name and password do not match.
        /// </summary>
        IUserIdentity Validate(string username, string password);
    }

    public class BasicAuthenticationConfiguration
    {
        public BasicAuthenticationConfiguration(IUserValidator userValidator, string realm)
        {
            if (userValidator == null) {
                throw new ArgumentNullException("userValidator");
            }
            UserValidator = userValidator;
            Realm = realm;
        }

        public IUserValidator UserValidator { get; private set; }

        public string Realm { get; private set; }
    }

    public static class BasicAuthentication
    {
        public static void Enable(IPipelines pipelines, BasicAuthenticationConfiguration configuration)
        {
            pipelines.BeforeRequest += context => {
                string header = context.Request.Headers.Authorization;
                if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) {
                    string credentials;
                    try
                    {
                        credentials = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
                    }
                    catch (FormatException)
                    {
                        return null;
                    }
                    int colon = credentials.IndexOf(':');
                    if (colon > 0) {
                        context.CurrentUser = configuration.UserValidator.Validate(credentials.Substring(0, colon), credentials.Substring(colon + 1));
                    }
                }
                return null;
            };
            pipelines.AfterRequest += context => {
                if (context.Response != null && context.Response.StatusCode == HttpStatusCode.Unauthorized) {
                    context.Response.Headers["WWW-Authenticate"] = "Basic realm=\"" + configuration.Realm + "\"";
                }
            };
        }
    }
}
