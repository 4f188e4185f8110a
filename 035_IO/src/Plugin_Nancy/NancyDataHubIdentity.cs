using System.Collections.Generic;
using System.Linq;
using Nancy.Security;
using Valrotia.DataHub.Security;

namespace Plugin_Nancy
{
    /// <summary>
    /// The user of a request: the DataHub principal that the security manager made from the user
    /// name and password of the request.
    /// </summary>
    public class NancyDataHubIdentity : IUserIdentity
    {
        public NancyDataHubIdentity(IDataHubPrincipal principal)
        {
            Principal = principal;
        }

        public IDataHubPrincipal Principal { get; private set; }

        public string UserName
        {
            get { return Principal?.Identity?.Name; }
        }

        public IEnumerable<string> Claims
        {
            get { return Enumerable.Empty<string>(); }
        }
    }
}
